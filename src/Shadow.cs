/*
 * Keeps a flat shadow under its parent. It is pinned just above the ground at the parent's x and
 * z, turned to the parent's yaw, and grows and fades as the parent rises. The work is done in
 * LateUpdate, after the parent has moved for the frame.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
	private Transform pParent_;
	private Vector3 vScaling_;
	private Transform pTransform_;
	// Use this for initialization
	void Awake ()
	{
		useGUILayout = false;
	}
	
	// Use this for initialization
	void Start ()
	{
		pTransform_ = transform;
		pParent_ = transform.parent;
		
		vScaling_ = new Vector3(4, 2, 2);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void LateUpdate()
	{
		// Alpha falls linearly from 1 at y=0 to 0 at y=30 and is floored at 0.1; e.g. y=15 gives
		// 0.5.
		float fAlpha = Mathf.Max(0.1f, (30.0f - pParent_.position.y)/30.0f);
		renderer.material.color = new Vector4(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, fAlpha);
		
		// Scale stays (4,2,2) up to y=2 and then grows linearly; y=6 gives (12,6,6).
		pTransform_.localScale = vScaling_ * Mathf.Max(pParent_.position.y/2, 1.0f);
		Vector3 rot = pParent_.rotation.eulerAngles;
		pTransform_.rotation = Quaternion.AngleAxis(rot.y+90.0f, Vector3.up) * Quaternion.AngleAxis(270, Vector3.right);
		
		
		pTransform_.position = new Vector3(pParent_.position.x, 0.1f, pParent_.position.z);
	}
}
