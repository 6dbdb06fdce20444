/*
 * Routes each frame's pointer input to the game's interaction responders and gives the rest of the
 * code one touch API that works the same with a mouse on desktop and with touches on iOS and
 * Android. Update tracks drag distance and a history of pointer samples, then offers the touch to
 * the responders. It does this only when no GUI input lock is active, no popup is open and no
 * UIButton was hit. setState only queues a phase, and the next Update applies it through
 * changeState, which rebuilds the ordered responder list for that phase. Touch releases and fast
 * drags spawn TouchEffect objects, which Update ages and OnGUI draws.
 */
using System.Collections;
using UnityEngine;
public class InteractionManager : UIButton {
    public static InteractionManager shared = null;
    public GamePhase iPhase_;
    /// <summary>
    /// Seconds that responder dispatch stays blocked after setGUIGetInput; Update clears
    /// bGUIGotInput_ once fGUIGotInputTimer_ passes this.
    /// </summary>
    private float fGUIInputInitTime_ = 0.1f;
    private float fGUIGotInputTimer_ = 0.0f;
    private bool bGUIGotInput_ = false;
    public InteractionResponder pFishManager_;
    public InteractionResponder pDecoManager_;
    public InteractionResponder pMiscManager_;
    public InteractionResponder pCameraManager_;
    /// <summary>
    /// Ordered by priority: Update stops at the first responder whose touched() returns true.
    /// changeState rebuilds this list.
    /// </summary>
    public ArrayList pResponders_ = new ArrayList();
    /// <summary>
    /// Filled once in Start, so buttons created later are not checked by didHitGUI.
    /// </summary>
    public UIButton[] pGUIs_;
    public Texture2D pTouchEffectTex_;
    public ArrayList pTouchEffects_ = new ArrayList();
    public bool bBalloonTouched_;
    public static Vector3 vMousePrevPosition_ = Vector3.zero;
    public static Vector3 vMouseDeltaPosition_ = Vector3.zero;
    public static bool bMouseDown_ = false;
    /// <summary>
    /// Times of the last two left-button releases; GetTouchTapCount compares their gap with
    /// fDoubleClickTime_.
    /// </summary>
    public static float fPrevClickTime_ = 0.0f;
    public static float fCurrClickTime_ = 10.0f;
    public static float fDoubleClickTime_ = 0.5f;
    /// <summary>
    /// Pointer samples (position and frame time) for the current press, cleared when a new press
    /// begins; read by GetSwapSpeed.
    /// </summary>
    private static ArrayList vTouchs_ = new ArrayList();
    private static bool bTouchMoved_ = false;
    /// <summary>
    /// Total path length in pixels of the current touch; more than 20 marks the touch as moved.
    /// </summary>
    public static float fDeltaSum_ = 0.0f;
    public static Vector2 vDelta_;
    public static Vector2 vPrev_;
    private void Awake() {
        // Published so static callers such as TouchEffect.draw can reach this instance.
        InteractionManager.shared = this;
        if (InteractionManager.shared == null) { print("failed to initialize interaction manager"); }
    }
    /// <summary>
    /// Queues StandBy while the phase is None, so the first Update's changeState goes past its
    /// same-phase early return and builds the initial responder list.
    /// </summary>
    public virtual void Start() {
        init();
        this.pFishManager_ = GameObject.Find("FishManager").GetComponentInChildren<FishManager>();
        this.pDecoManager_ = GameObject.Find("DecoManager").GetComponentInChildren<DecoManager>();
        this.pMiscManager_ = GameObject.Find("MiscManager").GetComponentInChildren<MiscManager>();
        this.pCameraManager_ = GameObject.Find("Main Camera").GetComponentInChildren<CameraManager>();
        this.iPhase_ = GamePhase.None;
        this.iPhaseToChange_ = GamePhase.StandBy;
        this.bNeedToChangePhase_ = true;
        if (Application.platform != RuntimePlatform.IPhonePlayer &&
            Application.platform != RuntimePlatform.Android) {
            // Seeds the previous mouse position so the first frame's delta is not measured from
            // the origin.
            vMousePrevPosition_ = Input.mousePosition;
            vMouseDeltaPosition_ = Vector3.zero;
        }
        pGUIs_ = (UIButton[])FindObjectsOfType(typeof(UIButton));
    }
    private void Update() {
        // Cleared every frame, so it only reflects touches handled in the current frame.
        bBalloonTouched_ = false;
        if (bGUIGotInput_) {
            fGUIGotInputTimer_ += Time.deltaTime;
            if (fGUIGotInputTimer_ > fGUIInputInitTime_) {
                fGUIGotInputTimer_ = 0.0f;
                bGUIGotInput_ = false;
            }
        }
        // A zero vPrev_ means no earlier sample, so the first frame of a touch has zero delta.
        // Example: moves of 8, 7 and 6 pixels sum to 21, which is over 20.
        if (GetTouchCount() > 0) {
            if (vPrev_ == Vector2.zero) vPrev_ = GetTouchPosition(0);
            Vector2 vNow = GetTouchPosition(0);
            vDelta_ = vNow - vPrev_;
            fDeltaSum_ += vDelta_.magnitude;
            vPrev_ = vNow;
        } else {
            vPrev_ = Vector2.zero;
            vDelta_ = Vector2.zero;
            fDeltaSum_ = 0;
        }
        if (GetTouchCount() > 0) {
            // Once set, bTouchMoved_ stays true until the touch ends, even if the pointer stops.
            if (fDeltaSum_ > 20) bTouchMoved_ = true;
        } else {
            bTouchMoved_ = false;
        }
        if (Application.platform != RuntimePlatform.IPhonePlayer &&
            Application.platform != RuntimePlatform.Android) {
            // The mouse delta is updated every frame, even with no button held.
            vMouseDeltaPosition_ = Input.mousePosition - vMousePrevPosition_;
            vMousePrevPosition_ = Input.mousePosition;
            if (bMouseDown_) {
                // This runs before the press check, so the sample list starts on the frame after
                // the press, and the release frame still adds a final sample.
                vTouchs_.Add(new TouchData(Input.mousePosition, Time.deltaTime));
            }
            if (Input.GetMouseButtonDown(0)) {
                bMouseDown_ = true;
                vTouchs_.Clear();
            }
            if (Input.GetMouseButtonUp(0)) {
                fPrevClickTime_ = fCurrClickTime_;
                fCurrClickTime_ = Time.time;
                bMouseDown_ = false;
            }
        } else {
            // Began clears the history and Moved or Stationary frames append; the Ended frame adds
            // nothing.
            if (Input.touchCount > 0) {
                if (Input.GetTouch(0).phase == TouchPhase.Began) {
                    vTouchs_.Clear();
                } else if (Input.GetTouch(0).phase == TouchPhase.Moved ||
                        Input.GetTouch(0).phase == TouchPhase.Stationary) {
                    vTouchs_.Add(new TouchData(Input.GetTouch(0).position, Time.deltaTime));
                }
            }
        }
        if (!bGUIGotInput_ &&
            GetTouchCount() >= 1 &&
            QuestManager.shared.IsThereNoPopup()) {
            // Any touch accepted here resets MenuManager.shared.fHidingTimer_.
            MenuManager.shared.fHidingTimer_ = 0;
            Vector2 v = GetTouchPosition(0);
            // Input has its origin at the bottom left, but GUI hit tests use the top left.
            v.y = Screen.height - v.y;
            if (didHitGUI(v) == false) {
                foreach (InteractionResponder i in pResponders_) {
                    if (i.touched()) {
                        break;
                    }
                }
            }
        }
        // This runs after dispatch, so a setState called from a responder's touched() takes effect
        // in the same Update.
        if (bNeedToChangePhase_) {
            changeState(iPhaseToChange_);
            bNeedToChangePhase_ = false;
        }
        if (GetTouchCount() == 1 && GetTouchPhase(0) == TouchPhase.Ended) {
            addTouchEffect(GetTouchPosition(0));
        }
        // Drags spawn an effect only when the per-frame delta is over 10 pixels; on desktop that
        // delta is vMouseDeltaPosition_.
        if (GetTouchCount() == 1 && GetTouchPhase(0) == TouchPhase.Moved) {
            Vector2 v = GetTouchDeltaPosition(0);
            if (v.magnitude > 10) {
                addTouchEffect(GetTouchPosition(0));
            }
        }
        // Iterates a copy so finished effects can be removed from pTouchEffects_ during the loop.
        ArrayList deleteArray = new ArrayList(pTouchEffects_);
        foreach (TouchEffect t in deleteArray) {
            if (t.update() == false) {
                pTouchEffects_.Remove(t);
            }
        }
    }
    private void addTouchEffect(Vector2 vTouch) {
        pTouchEffects_.Add(new TouchEffect(vTouch));
    }
    private bool didHitGUI(Vector2 vPos) {
        foreach(UIButton i in pGUIs_) {
            if (i.didHit(vPos)) return true;
        }
        return false;
    }
    private void OnGUI() {
        // The lower depth draws the effects over GUI that has a higher depth.
        GUI.depth = -100;
        foreach (TouchEffect i in pTouchEffects_) {
            i.draw();
        }
    }
    public bool didGUIGetInput() {
        return bGUIGotInput_;
    }
    public void setGUIGetInput() {
        // Restarts the lock, so calling this again extends the block by a full 0.1 s.
        bGUIGotInput_ = true;
        fGUIGotInputTimer_ = 0;
    }
    public GamePhase getPhase() {
        return iPhase_;
    }
    public void showCurrPhaseButton() {
        // hideChildViews comes from the UIButton base class.
        hideChildViews();
        switch (iPhase_) {
            case GamePhase.StandBy:
                break;
            case GamePhase.FeedFish:
                break;
            case GamePhase.FishInfoSelected:
                break;
            case GamePhase.TapFish:
                break;
            case GamePhase.FishInfo:
                break;
            case GamePhase.FishCam:
                break;
            case GamePhase.TryDeco:
                break;
            case GamePhase.EditDeco:
                break;
            case GamePhase.CleanDeco:
                break;
            case GamePhase.SwapTank:
                break;
            case GamePhase.BreedingTank:
                break;
            case GamePhase.Shop:
                break;
            case GamePhase.Social:
                break;
            case GamePhase.Setting:
                break;
        }
    }
    public void hideAllPhaseButton() {
        hideChildViews();
    }
    /// <summary>
    /// A one-slot queue: setState ignores a repeat of the phase already queued, and the last
    /// request before Update wins.
    /// </summary>
    private GamePhase iPhaseToChange_;
    public bool bNeedToChangePhase_;
    public void setState(GamePhase iPhase) {
        if (iPhaseToChange_ != iPhase) {
            iPhaseToChange_ = iPhase;
            bNeedToChangePhase_ = true;
        }
    }
    public void changeState(GamePhase iPhase) {
        // Staying in the same phase keeps the current responders and skips the camera reset.
        if (iPhase_ == iPhase) return;
        iPhase_ = iPhase;
        pResponders_.Clear();
        CameraManager.pCamera.SendMessage("FocusToDefault");
        // Any phase except EditDeco drops the selected decoration.
        if (iPhase_ != GamePhase.EditDeco) { DecoManager.shared.releaseSelectedDeco(); }
        showCurrPhaseButton();
        // The order of the Add calls sets priority: for example, in StandBy MiscManager sees the
        // touch before FishManager and CameraManager. A phase without a case here, such as Gift,
        // leaves the list empty.
        switch (iPhase_) {
            case GamePhase.StandBy:
                pResponders_.Add(pMiscManager_);
                pResponders_.Add(pFishManager_);
                pResponders_.Add(pCameraManager_);
                break;
            case GamePhase.FeedFish:
                pResponders_.Add(pMiscManager_);
                pResponders_.Add(pFishManager_);
                break;
            case GamePhase.FishInfoSelected:
                pResponders_.Add(pMiscManager_);
                break;
            case GamePhase.TapFish:
            case GamePhase.FishInfo:
            case GamePhase.FishCam:
                pResponders_.Add(pMiscManager_);
                pResponders_.Add(pFishManager_);
                pResponders_.Add(pCameraManager_);
                break;
            case GamePhase.TryDeco:
                pResponders_.Add(pDecoManager_);
                pResponders_.Add(pCameraManager_);
                pResponders_.Add(pMiscManager_);
                break;
            case GamePhase.EditDeco:
            case GamePhase.CleanDeco:
                pResponders_.Add(pDecoManager_);
                pResponders_.Add(pCameraManager_);
                pResponders_.Add(pMiscManager_);
                break;
            case GamePhase.SwapTank:
                pResponders_.Add(pMiscManager_);
                break;
            case GamePhase.BreedingTank:
                pResponders_.Add(pMiscManager_);
                break;
            case GamePhase.Shop:
                pResponders_.Add(pMiscManager_);
                break;
            case GamePhase.Social:
                pResponders_.Add(pMiscManager_);
                break;
            case GamePhase.Setting:
                pResponders_.Add(pMiscManager_);
                break;
            case GamePhase.Quest:
                pResponders_.Add(pMiscManager_);
                break;
        }
    }
    public void setStateToStandBy() {
        // The setStateTo methods queue a phase and update its panels right away; the phase itself
        // changes on the next Update.
        setState(GamePhase.StandBy);
        FishManager.shared.hideMiniInfo();
    }
    public void setStateToFeedFish() {
        setState(GamePhase.FeedFish);
        FishManager.shared.hideMiniInfo();
    }
    public void setStateToTapFish() {
        setState(GamePhase.TapFish);
        FishManager.shared.hideMiniInfo();
    }
    public void setStateToFishInfo() {
        setState(GamePhase.FishInfo);
        FishManager.shared.showMiniInfo();
    }
    public void setStateToGiftItem() {
        setState(GamePhase.Gift);
        ShopManager.shared.showGiftShop();
        FishManager.shared.hideMiniInfo();
    }
    public void setStateToFishInfoSelected() {
        setState(GamePhase.FishInfoSelected);
        FishManager.shared.hideMiniInfo();
    }
    public void setStateToFishCam() {
        setState(GamePhase.FishCam);
        FishManager.shared.hideMiniInfo();
    }
    public void setStateToEditDeco() {
        setState(GamePhase.EditDeco);
        FishManager.shared.hideMiniInfo();
    }
    public void setStateToCleanDeco() {
        setState(GamePhase.CleanDeco);
        FishManager.shared.hideMiniInfo();
    }
    public void setStateToSwapTank() {
        setState(GamePhase.SwapTank);
        TankManager.shared.showTankSwapView();
        PlayerManager.shared.showPlayerInfo(false);
        FishManager.shared.hideMiniInfo();
    }
    public void setStateToBreedingTank() {
        setState(GamePhase.BreedingTank);
        BreedingManager.shared.showBreedingMainWindow();
        FishManager.shared.hideMiniInfo();
    }
    public void setStateToSelfMating() {
        // This reuses the BreedingTank phase but opens the self-mating window.
        setState(GamePhase.BreedingTank);
        BreedingManager.shared.showSelfMatingWindow();
        FishManager.shared.hideMiniInfo();
    }
    public void setStateToShop() {
        setState(GamePhase.Shop);
        ShopManager.shared.show();
        FishManager.shared.hideMiniInfo();
    }
    public void setStateToSocial() {
        setState(GamePhase.Social);
        FishManager.shared.hideMiniInfo();
    }
    public void setStateToSetting() {
        setState(GamePhase.Setting);
        FishManager.shared.hideMiniInfo();
    }
    public void setStateToQuest() {
        setState(GamePhase.Quest);
        FishManager.shared.hideMiniInfo();
    }
    public static int GetTouchCount() {
        // On desktop, each mouse button pressed or released this frame counts once. A held left
        // button with no events counts as 1. Example: a left press and a right release in the same
        // frame give 2.
        if (Application.platform != RuntimePlatform.IPhonePlayer &&
            Application.platform != RuntimePlatform.Android) {
            int iCount = 0;
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0)) {
                ++iCount;
            }
            if (Input.GetMouseButtonDown(1) || Input.GetMouseButtonUp(1)) {
                ++iCount;
            }
            if (Input.GetMouseButtonDown(2) || Input.GetMouseButtonUp(2)) {
                ++iCount;
            }
            if (iCount == 0 && bMouseDown_) { iCount = 1; }
            return iCount;
        }
        return Input.touchCount;
    }

    public static Vector3 GetTouchPosition(int i) {
        if (Application.platform != RuntimePlatform.IPhonePlayer &&
            Application.platform != RuntimePlatform.Android) {
            // The mouse is one pointer, so every index returns the same position.
            return Input.mousePosition;
        }
        return Input.GetTouch(i).position;
    }
    public static Vector2 GetTouchScreenPosition(int i) {
        Vector2 v = GetTouchPosition(i);
        // Flips to a top-left origin: with Screen.height 640, y 100 becomes 540.
        v.y = Screen.height - v.y;
        return v;
    }
    public static Vector3 GetCommonDelta() {
        // Frame delta of touch 0 worked out in Update; zero on a touch's first frame and with no
        // touch.
        return vDelta_;
    }
    public static Vector3 GetTouchDeltaPosition(int i) {
        if (Application.platform != RuntimePlatform.IPhonePlayer &&
            Application.platform != RuntimePlatform.Android) {
            return vMouseDeltaPosition_;
        }
        return Input.GetTouch(i).deltaPosition;
    }
    public static Vector3 GetTouchAdjustedDeltaPosition(int i) {
        Vector2 v = GetTouchDeltaPosition(i);
        // Scales to a 960x640 reference: on a 1920-wide screen, a 10-pixel x delta becomes 5.
        return new Vector2(v.x * 960.0f / Screen.width, v.y * 640.0f / Screen.height);
    }
    public static TouchPhase GetTouchPhase(int i) {
        if (Application.platform != RuntimePlatform.IPhonePlayer &&
            Application.platform != RuntimePlatform.Android) {
            if (Input.GetMouseButtonDown(0)) {
                return TouchPhase.Began;
            } else if (Input.GetMouseButtonUp(0)) {
                return TouchPhase.Ended;
            } else if (bMouseDown_) {
                if (vMouseDeltaPosition_ != Vector3.zero) {
                    return TouchPhase.Moved;
                } else {
                    return TouchPhase.Stationary;
                }
            } else {
                // Canceled here just means the mouse is idle, with no button held and no button
                // event.
                return TouchPhase.Canceled;
            }
        }
        return Input.GetTouch(i).phase;
    }
    public static int GetTouchTapCount(int i) {
        if (Application.platform != RuntimePlatform.IPhonePlayer &&
            Application.platform != RuntimePlatform.Android) {
            // Reports 2 when the last two releases were less than 0.5 s apart.
            if (fCurrClickTime_ - fPrevClickTime_ < fDoubleClickTime_) { return 2; }
            return 1;
        }
        return Input.GetTouch(i).tapCount;
    }
    /// <summary>
    /// Walks back from the newest sample, summing displacement and frame time over up to five pairs
    /// (i-1, i) with i down to 2, then returns pixels per second. Example: x at 0, 10 and 30 with
    /// 0.02 s frames uses only the pair (1, 2): 20 / 0.02 = 1000. Fewer than three samples, or a
    /// total time within ±0.01, gives zero.
    /// </summary>
    public static Vector2 GetSwapSpeed() {
        int iCount = vTouchs_.Count;
        if (iCount < 2) return Vector2.zero;
        int iC = 0;
        TouchData vGetData = new TouchData(Vector2.zero, 0);
        for (int i = iCount-1; i > 1; --i) {
            TouchData v1 = (TouchData)vTouchs_[i-1];
            TouchData v = (TouchData)vTouchs_[i];
            vGetData.vPosition_ = vGetData.vPosition_ + (v.vPosition_ - v1.vPosition_);
            vGetData.fDeltaTime_ += v.fDeltaTime_;
            if (++iC == 5) {
                break;
            }
        }
        if (vGetData.fDeltaTime_ < 0.01f && vGetData.fDeltaTime_ > -0.01) {
            return Vector2.zero;
        }
        return vGetData.vPosition_ / vGetData.fDeltaTime_;
    }
    public static bool IsTouchMoved() {
        return bTouchMoved_;
    }
}
