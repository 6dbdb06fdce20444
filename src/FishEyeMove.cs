using UnityEngine;

public class FishEyeMove : MonoBehaviour {
    private Material pMat_;
    private Vector2 vOffset_ = Vector2.zero;

    // Use this for initialization
    void Awake() {
        useGUILayout = false;
    }

    void Start() {
        // renderer.material gives this renderer its own copy, so the offset does not move other
        // objects.
        pMat_ = renderer.material;
    }

    // Update is called once per frame
    void Update() {
        // x sways between -0.15 and -0.05 about every 3.1 s; y sways ±0.05 about every 9.5 s.
        vOffset_ = new Vector2(Mathf.Cos(Time.time * 2) * 0.05f - 0.1f, Mathf.Cos(Time.time * 0.66f) * 0.05f);
        pMat_.SetTextureOffset("_MainTex", vOffset_);
    }
}
