using UnityEngine;

public class WindmillWing : MonoBehaviour
{
	private Transform pTransform_;
	// Use this for initialization
	void Awake ()
	{
		this.useGUILayout = false;
	}
	
	// Use this for initialization
	void Start ()
	{
		pTransform_ = this.transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Spins 10 degrees per second about local Z, independent of frame rate.
		pTransform_.localRotation *= Quaternion.AngleAxis(Time.deltaTime * 10.0f, new Vector3(0.0f, 0.0f, 1.0f));
		// Copies the sibling "deco" colour every frame so the wing follows the decoration's tint.
		this.renderer.material.color = pTransform_.parent.FindChild("deco").renderer.material.color;
	}
}
