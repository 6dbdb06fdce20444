using UnityEngine;

public class SelectableObject : MonoBehaviour
{
	protected bool bSelected_ = false;
	
	protected Color cNormalColor_ = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	
	// Use this for initialization
	void Awake () {
		useGUILayout = false;
	}
	
	// Use this for initialization
	void Start () {
		this.init();
	}
	
	public virtual void init()
	{
		// The normal colour is captured from the material at start, so setSelected(false) restores
		// whatever tint the object had when init ran.
		cNormalColor_ = renderer.material.color;
	
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	/// <summary>
	/// Selection only swaps the material colour; deselecting restores the colour saved by init.
	/// </summary>
	public virtual void setSelected( bool bSelected )
	{
		bSelected_ = bSelected;
		if(bSelected_)
			renderer.material.color = new Color(0.9f, 0.6f, 1.0f, 1.0f);
		else
			renderer.material.color = cNormalColor_;
	}
}
