/*
 * Holds static references to two child cameras, found by name in Start, and switches between them
 * by activating one and deactivating the other; the static switch methods work only after Start
 * has run on this component.
 */
using UnityEngine;

public class CameraContainer : MonoBehaviour {
    public static GameObject pMainCamera_;
    public static GameObject pFishInfoCamera_;

    // Use this for initialization
    void Awake() {
        useGUILayout = false;
    }

    void Start() {
        pMainCamera_ = transform.Find("Main Camera").gameObject;
        pFishInfoCamera_ = transform.Find("FishInfo Camera").gameObject;
    }

    // Update is called once per frame
    void Update() {

    }

    public static void ChangeToFishInfoCamera() {
        pMainCamera_.SetActive(false);
        pFishInfoCamera_.SetActive(true);
    }

    public static void ChangeToMainCamera() {
        pMainCamera_.SetActive(true);
        pFishInfoCamera_.SetActive(false);
    }
}
