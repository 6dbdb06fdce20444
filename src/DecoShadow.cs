/*
 * Keeps a shadow on the ground under its parent after each frame's movement: fixed at height 0.1,
 * fading as the parent rises and growing with its height.
 */
using UnityEngine;

public class DecoShadow : MonoBehaviour {
    private Transform pParent_;
    private Vector3 vScaling_;
    private Transform pTransform_;

    // Use this for initialization
    void Awake() {
        useGUILayout = false;
    }

    void Start() {
        pTransform_ = transform;
        pParent_ = transform.parent;
        vScaling_ = transform.localScale;
    }

    // Update is called once per frame
    void Update() {

    }

    void LateUpdate() {
        // Alpha is 1 at height 0 and reaches its floor of 0.1 at height 27 or above.
        float fYlimit = Mathf.Max(0.1f, (30 - pParent_.position.y) / 30f);
        renderer.material.color = new Vector4(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, fYlimit);
        pTransform_.localScale = vScaling_ * Mathf.Max(pParent_.position.y / 8f, 0.5f);
        pTransform_.position = new Vector3(pParent_.position.x, 0.1f, pParent_.position.z);
    }
}
