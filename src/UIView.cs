/*
 * Base element for an immediate-mode GUI built on the GameObject hierarchy. init collects UIView
 * children and the parent from the transforms and resolves the anchored shown and hidden
 * rectangles through GUIManager. When English is active it swaps in a localised background, then
 * starts at the shown or hidden target. Each frame, update eases the current colour and rectangle
 * toward the active target and works out whether the view takes input from its own flags and its
 * parent's. Draw paints the view and then its children recursively, so calling it on a root paints
 * the whole subtree. The static helpers provide rectangle easing, popup-aware buttons and scroll
 * views with touch-drag momentum.
 */
using System.Collections;
using UnityEngine;

public class UIView : MonoBehaviour
{
    public const int iSize_iPhone = 0;
    public const int iSize_iPad = 1;
    public GUIStyle pStyle_;
    public int iSize;
    public string sBasicImagePath_;
    public bool bAtPad_;
    public bool bAtAndroid_XX_;
    public bool bEnabled_ = true;
    /// <summary>
    /// While true, update eases toward the hidden rect and the transparent colour, and Draw stops
    /// once alpha falls below 0.1.
    /// </summary>
    public bool bHidden_;
    /// <summary>
    /// Has effect only while disabled: update then forces alpha to 0.5 instead of fading the view
    /// out.
    /// </summary>
    public bool bTransparent_;
    /// <summary>
    /// Recomputed every update from the parent's latest value, so a hidden or disabled ancestor
    /// blocks input for the whole subtree.
    /// </summary>
    public bool bTakeInput_ = true;
    public Anchor iAnchor_;
    /// <summary>
    /// The animated rectangle that is drawn and hit-tested; cShownRect_ and cHiddenRect_ are only
    /// its targets.
    /// </summary>
    public Rect cCurrRect_;
    public Rect cShownRect_;
    public Rect cHiddenRect_;

    /// <summary>
    /// Snapshot of the anchored primary rects, restored by setPrimaryRect after switching layouts.
    /// </summary>
    protected Rect cShownRect1_;
    protected Rect cHiddenRect1_;

    /// <summary>
    /// Alternative layouts, anchored in init and made active by setSecondaryRect and setThirdRect.
    /// </summary>
    public Rect cShownRect2_;
    public Rect cHiddenRect2_;

    public Rect cShownRect3_;
    public Rect cHiddenRect3_;
    
    /// <summary>
    /// The hidden target is white with zero alpha, so hiding fades the view out without tinting it.
    /// </summary>
    protected Color cHiddenColor_ = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    protected Color cShownColor_ = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    protected Color cCurrColor_;

    public UIView pParent_;
    /// <summary>
    /// Holds direct children only; deeper descendants are reached through their own parent view's
    /// list.
    /// </summary>
    public ArrayList pChildViews_ = new ArrayList();

    public bool bBlink_;

    /// <summary>
    /// Assigned to GUI.depth just before this view draws.
    /// </summary>
    public int iGUIDepth_;

    void Awake()
    {

    }

    void Start()
    {
        init();
    }

    public virtual void init()
    {
        // Each call appends the children found, so the list is built by the single init call from
        // Start.
        foreach (Transform child in transform)
        {
            UIView pView = child.GetComponent<UIView>();
            if (pView != null)
                pChildViews_.Add(pView);
        }
        if (transform.parent != null)
            pParent_ = transform.parent.GetComponent<UIView>();

        cShownRect_ = GUIManager.GetRect(cShownRect_, iAnchor_);
        cHiddenRect_ = GUIManager.GetRect(cHiddenRect_, iAnchor_);

        cCurrRect_ = cHiddenRect_;
        cCurrColor_ = cHiddenColor_;

        // Taken after anchoring, so restoring the primary layout does not need GUIManager again.
        cShownRect1_ = cShownRect_;
        cHiddenRect1_ = cHiddenRect_;

        cShownRect2_ = GUIManager.GetRect(cShownRect2_, iAnchor_);
        cHiddenRect2_ = GUIManager.GetRect(cHiddenRect2_, iAnchor_);

        cShownRect3_ = GUIManager.GetRect(cShownRect3_, iAnchor_);
        cHiddenRect3_ = GUIManager.GetRect(cHiddenRect3_, iAnchor_);

        // Starting at the target means a view does not animate in on its first frame.
        if (bHidden_)
        {
            cCurrRect_ = cHiddenRect_;
            cCurrColor_ = cHiddenColor_;
        }
        else
        {
            cCurrRect_ = cShownRect_;
            cCurrColor_ = cShownColor_;
        }

        // Looks up Resources/English/eng_<name>; for example, background "btn_ok" loads
        // "English/eng_btn_ok", and the original texture is kept if no such resource is found.
        if (GUIManager.iLan_ == Language.eEn && pStyle_.normal.background != null)
        {
            Texture2D pTexture2D = pStyle_.normal.background;
            if (pTexture2D.name.ToString() != string.Empty && pTexture2D.name.ToString() != null)
            {
                string name = pTexture2D.name.ToString();
                Texture2D newBackground = (Texture2D)Resources.Load("English/eng_" + name);
                if (newBackground != null)
                    pStyle_.normal.background = newBackground;
            }
            pTexture2D = null;
        }

        // Runs after the swap, so the adjustment applies to whichever texture ended up in the
        // style.
        GUIManager.AdjustGUIStyle(ref pStyle_);
    }

    void Update()
    {
        update();
    }

    public virtual void update()
    {
        if (bHidden_ || !bEnabled_)
        {
            // Exponential easing: each frame closes 5×timedelta of the remaining gap, so a
            // timedelta of 0.02 closes 10% per frame.
            cCurrColor_ += (cHiddenColor_ - cCurrColor_) * MenuManager.timedelta * 5;
            cCurrRect_ = TransRect(cCurrRect_, cHiddenRect_, MenuManager.timedelta * 5);

            // Applied after the easing step, which pins a disabled transparent view at half alpha
            // every frame.
            if (!bEnabled_ && bTransparent_)
                cCurrColor_.a = 0.5f;
        }
        else
        {
            if (bBlink_ && QuestManager.shared.bTutorialComplete_)
            {
                // The sine ranges over [-1,1], so pulse swings between 0.4 and 1.4 with a period
                // of about 1.26 s; alpha follows it too.
                float pulse = (Mathf.Sin(Time.realtimeSinceStartup * 5) + 1.8f) / 2;
                cCurrColor_ = new Color(pulse, pulse, pulse, pulse);
            }
            else
                cCurrColor_ += (cShownColor_ - cCurrColor_) * MenuManager.timedelta * 5;
            cCurrRect_ = TransRect(cCurrRect_, cShownRect_, MenuManager.timedelta * 5);
        }

        // Input requires this view to be enabled and visible and, when there is a parent UIView,
        // the parent to take input as well.
        if (pParent_ != null)
            bTakeInput_ = pParent_.bTakeInput_ && bEnabled_ && !bHidden_;
        else
            bTakeInput_ = bEnabled_ && !bHidden_;
    }

    public virtual void Draw()
    {
        // Returning here also skips the children, so a faded-out parent hides its whole subtree.
        if (cCurrColor_.a < 0.1f)
            return;

        GUI.color = cCurrColor_;
        GUI.depth = iGUIDepth_;

        // With empty text, the box draws only the style's background.
        GUI.Box(cCurrRect_, string.Empty, pStyle_);



        foreach (UIView pChildView in pChildViews_)
        {
            pChildView.Draw();
        }
    }

    public virtual void setEnabled()
    {
        bEnabled_ = true;
        bTransparent_ = false;
    }

    public virtual void setDisabled()
    {
        bEnabled_ = false;
        // Unlike setDisabledTransparent, this lets update fade the view fully to the hidden
        // colour.
        bTransparent_ = false;
    }

    public virtual void setDisabledTransparent()
    {
        bEnabled_ = false;
        bTransparent_ = true;
    }

    /// <summary>
    /// Does not cascade; children keep their own hidden state until showChildViews is called.
    /// </summary>
    public virtual void show()
    {
        bEnabled_ = true;
        bHidden_ = false;
        bTransparent_ = false;
    }

    public virtual void hide()
    {
        // Hiding cascades to all child views, while show does not.
        bHidden_ = true;
        bTransparent_ = false;

        hideChildViews();
    }

    /// <summary>
    /// Snaps without animation and leaves bEnabled_ unchanged.
    /// </summary>
    public virtual void showImmediately()
    {
        bHidden_ = false;
        cCurrColor_ = cShownColor_;
        cCurrRect_ = cShownRect_;
    }

    public virtual void hideImmediately()
    {
        bHidden_ = true;
        cCurrColor_ = cHiddenColor_;
        cCurrRect_ = cHiddenRect_;
    }

    public virtual void showChildViews()
    {
        foreach (UIView pChildView in pChildViews_)
        {
            pChildView.show();
        }
    }

    public virtual void showChildView(string sName)
    {
        foreach (UIView pChildView in pChildViews_)
        {
            // Matches on GameObject name, and every direct child with that name is affected.
            if (pChildView.name == sName)
                pChildView.show();
        }
    }

    public virtual void hideChildViews()
    {
        foreach (UIView pChildView in pChildViews_)
        {
            pChildView.hide();
        }
    }

    public virtual void hideChildView(string sName)
    {
        foreach (UIView pChildView in pChildViews_)
        {
            if (pChildView.name == sName)
                pChildView.hide();
        }
    }

    public virtual void disableTransparentChildView(string sName)
    {
        foreach (UIView pChildView in pChildViews_)
        {
            if (pChildView.name == sName)
                pChildView.setDisabledTransparent();
        }
    }

    public virtual void showChildViewsImmediately()
    {
        foreach (UIView pChildView in pChildViews_)
        {
            pChildView.showImmediately();
        }
    }

    public virtual void showChildViewImmediately(string sName)
    {
        foreach (UIView pChildView in pChildViews_)
        {
            if (pChildView.name == sName)
                pChildView.showImmediately();
        }
    }

    public virtual void hideChildViewsImmediately()
    {
        foreach (UIView pChildView in pChildViews_)
        {
            pChildView.hideImmediately();
        }
    }

    public virtual bool didHit(Vector2 vPos)
    {
        // Uses the animated rect, so the hit area moves while the view slides.
        return !bHidden_ && bTakeInput_ && bEnabled_ && cCurrRect_.Contains(vPos);
    }

    public void enableBlink()
    {
        bBlink_ = true;
    }

    public void disableBlink()
    {
        bBlink_ = false;
    }

    public void setPrimaryRect()
    {
        // Only the targets change; update then animates cCurrRect_ to the new layout.
        cShownRect_ = cShownRect1_;
        cHiddenRect_ = cHiddenRect1_;
    }

    public void setSecondaryRect()
    {
        cShownRect_ = cShownRect2_;
        cHiddenRect_ = cHiddenRect2_;
    }

    public void setThirdRect()
    {
        cShownRect_ = cShownRect3_;
        cHiddenRect_ = cHiddenRect3_;
    }

    /// <summary>
    /// Per component, a remaining gap under 1 snaps to the target; otherwise the component moves by
    /// fDeltaTime of the gap. For example, x going 0→100 at 0.1 gives 10, and a gap of 0.5 snaps.
    /// cEnd is reused to hold the gaps, and a fraction above 1 overshoots.
    /// </summary>
    static public Rect TransRect(Rect cStart, Rect cEnd, float fDeltaTime)
    {
        if (cStart == cEnd)
            return cEnd;
        cEnd.x -= cStart.x;
        cEnd.y -= cStart.y;
        cEnd.width -= cStart.width;
        cEnd.height -= cStart.height;

        return new Rect(
            cStart.x + ((Mathf.Abs(cEnd.x) < 1.0f) ? cEnd.x : cEnd.x * fDeltaTime),
            cStart.y + ((Mathf.Abs(cEnd.y) < 1.0f) ? cEnd.y : cEnd.y * fDeltaTime),
            cStart.width + ((Mathf.Abs(cEnd.width) < 1.0f) ? cEnd.width : cEnd.width * fDeltaTime),
            cStart.height + ((Mathf.Abs(cEnd.height) < 1.0f) ? cEnd.height : cEnd.height * fDeltaTime)
        );
    }

    static public Rect AddRect(Rect cA, Rect cB)
    {
        return new Rect(cA.x + cB.x, cA.y + cB.y, cA.width + cB.width, cA.height + cB.height);
    }

    static public bool Button(Rect cRect, string sText, GUIStyle pStyle, bool bIsPopupOn)
    {
        // A click counts only if the touch did not move, so drags over a button do not press it.
        // With a popup on, the button is drawn as a box that looks the same but cannot be clicked.
        if (!bIsPopupOn)
            return GUI.Button(cRect, sText, pStyle) && !InteractionManager.IsTouchMoved();
        else
        {
            GUI.Box(cRect, sText, pStyle);
            return false;
        }
    }

    static public void BeginScrollView(Rect cViewRect, ref Vector2 vScrollPos, Rect cViewArea, bool bIsPopupOn)
    {
        // With a popup on, the scroll position returned by GUI is discarded, so the view cannot be
        // scrolled.
        if (!bIsPopupOn)
            vScrollPos = GUI.BeginScrollView(cViewRect, vScrollPos, cViewArea);
        else
            GUI.BeginScrollView(cViewRect, vScrollPos, cViewArea);

        // Keeps the visible window inside the content; for example, a 500-wide area in a 200-wide
        // view limits x to [area.x, area.x+300].
        vScrollPos.x = Mathf.Clamp(vScrollPos.x, cViewArea.x, cViewArea.x + cViewArea.width - cViewRect.width);
        vScrollPos.y = Mathf.Clamp(vScrollPos.y, cViewArea.y, cViewArea.y + cViewArea.height - cViewRect.height);
    }

    /// <summary>
    /// Momentum lives in the caller's vScrollAccel, so the same variable must be passed on every
    /// frame.
    /// </summary>
    static public void UpdateScroll(Rect cViewRect, ref Vector2 vScrollPos, ref Vector2 vScrollAccel, bool bIsPopupOn)
    {
        if (bIsPopupOn)
            return;

        if (InteractionManager.GetTouchCount() != 0)
        {
            Vector2 pos = InteractionManager.GetTouchScreenPosition(0);
            Vector2 delta = InteractionManager.GetCommonDelta();

            // A new touch stops any momentum left from the previous flick.
            if (InteractionManager.GetTouchPhase(0) == TouchPhase.Began)
                vScrollAccel = Vector2.zero;
            else
            {
                if (InteractionManager.GetTouchPhase(0) == TouchPhase.Moved)
                {
                    if (cViewRect.Contains(pos))
                    {
                        vScrollPos.x -= delta.x;
                        vScrollPos.y += delta.y;
                    }
                    else if (delta != Vector2.zero)
                    {
                        // The drag has just left the view, but its previous position was inside,
                        // so the last delta becomes momentum.
                        Vector2 oldPos = pos;
                        oldPos.x -= delta.x;
                        oldPos.y += delta.y;
                        if (cViewRect.Contains(oldPos))
                            vScrollAccel = delta;
                    }
                }
                else if (InteractionManager.GetTouchPhase(0) == TouchPhase.Ended)
                {
                    // Releasing inside the view with a nonzero delta hands that delta to momentum.
                    if (cViewRect.Contains(pos) && delta != Vector2.zero)
                        vScrollAccel = delta;
                }
            }
        }

        if (vScrollAccel != Vector2.zero)
        {
            // Momentum decays by 10% per frame, and components under 1 are zeroed; a flick of 10
            // moves the view for 21 frames.
            vScrollAccel = vScrollAccel * 0.9f;

            if (Mathf.Abs(vScrollAccel.x) < 1.0f)
                vScrollAccel.x = 0;
            if (Mathf.Abs(vScrollAccel.y) < 1.0f)
                vScrollAccel.y = 0;
            vScrollPos.x -= vScrollAccel.x;
            vScrollPos.y += vScrollAccel.y;
        }
    }
    /// <summary>
    /// Must pair with every BeginScrollView, including when a popup is on, because both of its
    /// branches open a GUI scroll view.
    /// </summary>
    static public void EndScrollView()
    {
        GUI.EndScrollView();
    }
}
