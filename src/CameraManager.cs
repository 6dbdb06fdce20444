/*
 * Moves the camera smoothly toward a goal point, vTarget_, every frame. When the static pTarget_
 * is set, Update follows it quickly. Otherwise the camera drifts slowly toward whatever touched()
 * sets: one-finger drags pan, two-finger pinches change z, and a double tap returns to the start.
 * Start must run before Update because it caches the transform and the origin.
 */
using UnityEngine;

public class CameraManager : InteractionResponder {

    public static CameraManager shared = null;

    public static Camera pCamera;

    Vector3 vOrigin_;
    Vector3 vTarget_;

    public Vector3 vCamPosStart_;
    public Vector3 vCamPosEnd_;

    public GUILayer pGUILayer_;

    public static Transform pTarget_ = null;

    Transform pTransform_;

    /// <summary>
    /// Publishes the instance and camera statically in Awake, so other scripts can use them during
    /// their Start.
    /// </summary>
    void Awake()
    {
        shared = this;

        pCamera = camera;

        useGUILayout = false;
    }

    void Start()
    {
        pTransform_ = transform;
        vOrigin_ = pTransform_.position;
        vTarget_ = vOrigin_;
    }

    void Update()
    {
        if (pTarget_ != null)
        {
            vTarget_ = new Vector3(pTarget_.position.x, pTarget_.position.y,
                Mathf.Max(vCamPosStart_.z, Mathf.Min(vCamPosEnd_.z, pTarget_.position.z - 10)));
            // The margin is tan(30°) times the z distance from the origin. For a distance of 10,
            // that is about 5.77 horizontally and half that, 2.89, vertically. It widens the clamp
            // box as the camera pulls back.
            float fMarg = Mathf.Tan(60f * Mathf.Deg2Rad * 0.5f) * Mathf.Abs(vOrigin_.z - vTarget_.z);
            vTarget_ = Vector3.Max(vCamPosStart_ - new Vector3(fMarg, fMarg * 0.5f, 0f), Vector3.Min(vCamPosEnd_ + new Vector3(fMarg, fMarg * 0.5f, 0f), vTarget_));
            // Following a target eases ten times faster than free drift. At 60 fps, each frame
            // closes about a sixth of the gap.
            pTransform_.position += (vTarget_ - pTransform_.position) * Time.deltaTime * 10;
        }
        else
        {
            pTransform_.position += (vTarget_ - pTransform_.position) * Time.deltaTime;
        }
    }
    public override bool touched()
    { 

        // While the level-up window is open, every touch is consumed so the camera stays still.
        if (PlayerManager.shared.bShowLevelUpWindow_ == true)
            return true;
        if (InteractionManager.GetTouchCount() == 1 && InteractionManager.GetTouchPhase(0) == TouchPhase.Ended)
        {

            if (InteractionManager.GetTouchTapCount(0) == 2)
            {
                FocusToDefault();
                return true;
            }
        }
        else if (InteractionManager.GetTouchCount() == 1 &&
            InteractionManager.GetTouchPhase(0) == TouchPhase.Moved &&
            FishManager.shared.pFastTouched_ == false &&
            FishManager.shared.pFastTouchedBegan_ == false &&
            FishManager.shared.bStationaryTouch_ == false)
        {

            // This margin uses the camera's current z, not vTarget_'s z.
            float fChangeRatio = Mathf.Tan(60f * Mathf.Deg2Rad * 0.5f) * Mathf.Abs(vOrigin_.z - pTransform_.position.z);
            Vector2 vDelta = (Vector2)InteractionManager.GetTouchDeltaPosition(0);

            // Subtracts the finger delta so the view moves against the drag, then clamps the
            // result to the widened bounds.
            vTarget_ = Vector3.Max(vCamPosStart_ - new Vector3(fChangeRatio, fChangeRatio * 0.5f, 0f),
                Vector3.Min(vCamPosEnd_ + new Vector3(fChangeRatio, fChangeRatio * 0.5f, 0f), vTarget_ - new Vector3(vDelta.x, vDelta.y, 0)));  //대략 30도
            return true;
        }
        else if (InteractionManager.GetTouchCount() == 2)
        {
            if (InteractionManager.GetTouchPhase(0) == TouchPhase.Moved || InteractionManager.GetTouchPhase(1) == TouchPhase.Moved)
            {
                var deltaA = (Vector2)InteractionManager.GetTouchDeltaPosition(0);
                var deltaB = (Vector2)InteractionManager.GetTouchDeltaPosition(1);
                var posDirection = (Vector2)(InteractionManager.GetTouchPosition(1) - InteractionManager.GetTouchPosition(0));
                // A negative dot product means the fingers move in opposite directions. A
                // same-direction two-finger move is still consumed but does not zoom.
                if (Vector2.Dot(deltaA, deltaB) < 0)
                {
                    float fChangeRatio = Mathf.Tan(60f * Mathf.Deg2Rad * 0.5f) * Mathf.Abs(vOrigin_.z - pTransform_.position.z);
                    vTarget_ = Vector3.Max(vCamPosStart_ - new Vector3(fChangeRatio, fChangeRatio * 0.5f, 0f),
                       Vector3.Min(vCamPosEnd_ + new Vector3(fChangeRatio, fChangeRatio * 0.5f, 0f), vTarget_));
                    // If finger 0 moves toward finger 1, z drops by 100 units per second, down to
                    // vCamPosStart_.z. Otherwise it rises, up to vCamPosEnd_.z.
                    if (Vector2.Dot(posDirection, deltaA) > 0)
                        vTarget_ = new Vector3(vTarget_.x, vTarget_.y,
                            Mathf.Max(vTarget_.z - Time.deltaTime * 100, vCamPosStart_.z));
                    else if (Vector2.Dot(posDirection, deltaA) < 0)
                        vTarget_ = new Vector3(vTarget_.x, vTarget_.y,
                                            Mathf.Min(vTarget_.z + Time.deltaTime * 100, vCamPosEnd_.z));

                }
                return true;
            }
        }


        // Single-touch taps other than double taps, and other unmatched touches, are left
        // unconsumed.
        return false;
    }

    public void FocusToDefault()
    {
        // Clearing pTarget_ sends Update into the slow branch back to the origin.
        vTarget_ = vOrigin_;
        pTarget_ = null;
    }
}
