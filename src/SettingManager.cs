/*
 * Runs the settings window drawn with Unity's immediate-mode GUI. Start uses the device and
 * PlayerPrefs to decide whether quality can be chosen and at which level, restores the alarm flag,
 * looks up all UI styles and applies the quality. initGUIs must precede showWindow, which loads
 * the style resources that hideWindow releases. Draw, called on each GUI pass, shows the settings
 * window or the credit screen according to two flags. The window's buttons toggle music, effects,
 * Facebook login, quality, language and alarms, or hand off to the help, FAQ, logout and account
 * screens.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SettingManager
{
    #region instance
    public static SettingManager shared = null;

    public void Awake() 
    {
        shared = this;
    }

    #endregion

    #region member

    private UIStyle texWindowBG_;
    private UIStyle texWindowTitle_;
    private UIStyle texRating_;
    private UIStyle texLanguage_;
    private UIStyle gsbHelp_;
    private UIStyle gsbFAQ_;
    private UIStyle gsbBGMOn_;
    private UIStyle gsbBGMOff_;
    private UIStyle gsbSFXOn_;
    private UIStyle gsbSFXOff_;
    private UIStyle gsbFacebookOn_;
    private UIStyle gsbFacebookOff_;
    private UIStyle gsbCredit_;
    private UIStyle gsbCloseSetting_;
    private UIStyle gsbQualityBG_;
    private UIStyle gsbQualityBtn_;
    private UIStyle gsbLanguageKr_;
    private UIStyle gsbLanguageEn_;
    private UIStyle gsbChangeAccount_;
    private UIStyle gsbLogOut_;
    private UIStyle gsbCreditImage_;
    private GUIStyle pCreditBackgrount_;
    public UIStyle pAlarmLOn_;
    public UIStyle pAlarmLOff_;
    public Rect cAlarmRect_;

    /// <summary>
    /// Draw shows the settings window while this is set; the credit button clears it and sets
    /// bIsShowCredit_, and closing the credits reverses that.
    /// </summary>
    public bool bIsShowWindow_ = false;
    public bool bIsShowCredit_ = false;

    /// <summary>
    /// Passed directly to Unity as the quality level index; Start forces 0 when bQualitySetable_ is
    /// false.
    /// </summary>
    public int iQuality_ = 2; // 0 ~2
    /// <summary>
    /// Decided once in Start before initGUIs, and it gates fetching, loading, releasing and drawing
    /// the quality styles, so all four must agree.
    /// </summary>
    private bool bQualitySetable_;

    /// <summary>
    /// Mirrors the all_alarm preference, which is stored as 1 or 0.
    /// </summary>
    public bool bAllAlarm_ = true;
    /// <summary>
    /// Value of UserFirstLogin; 200 makes the window offer the account sync button instead of the
    /// nickname button.
    /// </summary>
    public int iUserLogin_ = 0;

    //ID, Password (참조용)
    public string sID_ = string.Empty;
    public string sPassword_ = string.Empty;

    //ChangeNickname 버튼
    public UIStyle pBtnChangeNick_;

    /// <summary>
    /// pEmpty_ is the window background and also the unselected look of the quality buttons.
    /// </summary>
    public GUIStyle pEmpty_;
    public GUIStyle pEmptyLanguage_;
    #endregion

    public void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a missing value shows the nickname
        // button.
        iUserLogin_ = PlayerPrefs.GetInt("UserFirstLogin");
        string sDeviceName = Plugin.GetDeviceKind();
        // Quality is selectable only on the three named devices or on Android with more than 128
        // MB of graphics memory. For example, an Android device reporting 256 with no saved choice
        // gets level 2, a "New iPad" gets 1, and any other device is pinned to 0.
        if(sDeviceName == "iPhone 4S" || sDeviceName == "iPad 2" || sDeviceName == "New iPad" || (Application.platform == RuntimePlatform.Android && SystemInfo.graphicsMemorySize > 128))
        {
            bQualitySetable_ = true;
            if(PlayerPrefs.HasKey("QualityNPerformance") == true)
            {
                iQuality_ = PlayerPrefs.GetInt("QualityNPerformance");
            }
            else
            {
                if(sDeviceName == "New iPad")
                {
                    iQuality_ = 1;
                }
                else
                {
                    iQuality_ = 2;
                }
            }
        }
        else
        {
            bQualitySetable_ = false;
            iQuality_ = 0;
        }

        // A missing key defaults to on and is written back at once, so the key exists from then
        // on.
        if(PlayerPrefs.HasKey("all_alarm") == true)
        {
            bAllAlarm_ = (PlayerPrefs.GetInt("all_alarm") == 1) ? true : false;
        }
        else
        {
            bAllAlarm_ = true;
            PlayerPrefs.SetInt("all_alarm", (bAllAlarm_ == true) ? 1 : 0);
        }

        // initGUIs reads bQualitySetable_, so it must come after the block above; setQuality then
        // applies and saves the level, which stores 0 on devices that cannot choose.
        initGUIs();
        setQuality();
    }

    public void Update()
    {
    }

    public void Draw()
    {
        GUI.depth = 0;
        if (bIsShowWindow_ == true)
        {
            // Both windows use ID 0 and cover the screen; the close button is drawn after the
            // window call, outside windowSetting, at its own style rect.
            GUI.Window(0, new Rect(0, 0, Screen.width, Screen.height), windowSetting, string.Empty, pEmpty_);
            if (GUI.Button(gsbCloseSetting_.rect, string.Empty, gsbCloseSetting_.guiStyle) == true)
            {
                // Passing true restores the menu and player info, unlike the help and FAQ buttons.
                hideWindow(true);
            }
        }

        if(bIsShowCredit_ == true)
        {
            GUI.Window(0, GUIManager.GetRectAResize(0, 0, 960, 640, Anchor.eUL), creditOpen, string.Empty, pEmpty_);
        }
    }

    #region GUI

    /// <summary>
    /// Looks up styles by name without loading them; loadGUIs does the loading later in showWindow.
    /// The quality styles are fetched only when selectable and stay null otherwise.
    /// </summary>
    public void initGUIs()
    {
        texWindowBG_ = GUIManager.shared.getUIStyle("setting_texWindowBG_");
        texWindowTitle_ = GUIManager.shared.getUIStyle("setting_texWindowTitle_");
        texRating_ = GUIManager.shared.getUIStyle("setting_texRating_");
        gsbHelp_ = GUIManager.shared.getUIStyle("setting_gsbHelp_");
        gsbFAQ_ = GUIManager.shared.getUIStyle("setting_gsbFAQ_");
        gsbBGMOn_ = GUIManager.shared.getUIStyle("setting_gsbBGMOn_");
        gsbBGMOff_ = GUIManager.shared.getUIStyle("setting_gsbBGMOff_");
        gsbSFXOn_ = GUIManager.shared.getUIStyle("setting_gsbSFXOn_");
        gsbSFXOff_ = GUIManager.shared.getUIStyle("setting_gsbSFXOff_");
        gsbFacebookOn_ = GUIManager.shared.getUIStyle("setting_gsbFacebookOn_");
        gsbFacebookOff_ = GUIManager.shared.getUIStyle("setting_gsbFacebookOff_");
        gsbCredit_ = GUIManager.shared.getUIStyle("setting_gsbCredit_");
        gsbCreditImage_ = GUIManager.shared.getUIStyle("setting_gsbCreditImage_");
        gsbCloseSetting_ = GUIManager.shared.getUIStyle("s_btn_pop_close");
        gsbLanguageKr_ = GUIManager.shared.getUIStyle("setting_gsbLanguageKr_");
        gsbLanguageEn_ = GUIManager.shared.getUIStyle("setting_gsbLanguageEn_");
        gsbChangeAccount_ = GUIManager.shared.getUIStyle("setting_gsbChangeAccount_");
        gsbLogOut_ = GUIManager.shared.getUIStyle("setting_gsbLogOut_");

        if (bQualitySetable_ == true)
        {
            gsbQualityBG_ = GUIManager.shared.getUIStyle("setting_gsbQualityBG_");
            gsbQualityBtn_ = GUIManager.shared.getUIStyle("setting_gsbQualityBtn_");
        }

        pAlarmLOn_ = GUIManager.shared.getUIStyle("s_alarmL_on");
        pAlarmLOff_ = GUIManager.shared.getUIStyle("s_alarmL_off");
        // An offset of -130 - 280 = -410 from the middle-centre puts the 194 by 54 alarm toggle in
        // the same column as the logout and nickname buttons, which also use x = -410.
        cAlarmRect_ = GUIManager.GetRectAResize(-130.0f - 280.0f, 135.0f, 194, 54, Anchor.eMC);

        pBtnChangeNick_ = GUIManager.shared.getUIStyle("s_setting_nickname_change");
        
    }
    
    /// <summary>
    /// Called only from showWindow; the set of styles and the quality condition must match initGUIs
    /// and releaseGUIs.
    /// </summary>
    private void loadGUIs()
    {
        texWindowBG_.load();
        texWindowTitle_.load();
        texRating_.load();
        gsbHelp_.load();
        gsbFAQ_.load();
        gsbBGMOn_.load();
        gsbBGMOff_.load();
        gsbSFXOn_.load();
        gsbSFXOff_.load();
        gsbFacebookOn_.load();
        gsbFacebookOff_.load();
        gsbCredit_.load();
        gsbCreditImage_.load();
        gsbCloseSetting_.load();
        gsbLanguageKr_.load();
        gsbLanguageEn_.load();
        gsbChangeAccount_.load();
        gsbLogOut_.load();

        if (bQualitySetable_ == true)
        {
            gsbQualityBG_.load();
            gsbQualityBtn_.load();
        }

        pAlarmLOn_.load();
        pAlarmLOff_.load();
        pBtnChangeNick_.load();
    }

    /// <summary>
    /// Called from hideWindow. The credit button does not call it, so the styles stay loaded while
    /// the credits show and the settings window can reappear without reloading.
    /// </summary>
    private void releaseGUIs()
    {
        texWindowBG_.release();
        texWindowTitle_.release();
        texRating_.release();
        gsbHelp_.release();
        gsbFAQ_.release();
        gsbBGMOn_.release();
        gsbBGMOff_.release();
        gsbSFXOn_.release();
        gsbSFXOff_.release();
        gsbFacebookOn_.release();
        gsbFacebookOff_.release();
        gsbCredit_.release();
        gsbCreditImage_.release();
        gsbCloseSetting_.release();
        gsbLanguageKr_.release();
        gsbLanguageEn_.release();
        gsbChangeAccount_.release();
        gsbLogOut_.release();

        if (bQualitySetable_ == true)
        {
            gsbQualityBG_.release();
            gsbQualityBtn_.release();
        }

        pAlarmLOn_.release();
        pAlarmLOff_.release();
        pBtnChangeNick_.release();
    }

    #endregion

    void creditOpen(int iWindowID)
    {
        // A full-screen invisible button drawn first takes any click, so a tap anywhere closes the
        // credits and reopens the settings window.
        if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, GUIStyle.none))
        {
            bIsShowCredit_ = false;
            bIsShowWindow_ = true;
        }

        GUI.Box( GUIManager.GetRectAResize(-414, -139, 828, 278, Anchor.eMC), string.Empty, gsbCreditImage_.guiStyle );
    }

    /// <summary>
    /// Rereads UserFirstLogin so the nickname/account button choice reflects a value changed after
    /// Start.
    /// </summary>
    public void checkUserLogin()
    {
        iUserLogin_ = PlayerPrefs.GetInt("UserFirstLogin");
    }

    #region Windows

    private void windowSetting(int iWindowID)
    {
        GUI.Box(texWindowBG_.rect, string.Empty, texWindowBG_.guiStyle);
        GUI.Box(texWindowTitle_.rect, string.Empty, texWindowTitle_.guiStyle);

        // Help and FAQ pass false to hideWindow so the menu stays disabled while the next window
        // opens.
        if (GUI.Button(gsbHelp_.rect, string.Empty, gsbHelp_.guiStyle) == true)
        {
            hideWindow(false);
            HelpManager.shared.showWindow();
        }
        if (GUI.Button(gsbFAQ_.rect, string.Empty, gsbFAQ_.guiStyle) == true)
        {
            hideWindow(false); 
            FAQManager.shared.showWindow();
        }

        // The style reflects the current state from BGMManager, and a click inverts that state.
        UIStyle pBGMStyle = null;
        if (BGMManager.shared.isOn() == true)
        {
            pBGMStyle = gsbBGMOn_;
        }
        else
        {
            pBGMStyle = gsbBGMOff_;
        }
        if (GUI.Button(pBGMStyle.rect, string.Empty, pBGMStyle.guiStyle) == true)
        {
            BGMManager.shared.setOn(!BGMManager.shared.isOn());
        }

        UIStyle pSFXStyle = null;
        if (SFXManager.shared.isOn() == true)
        {
            pSFXStyle = gsbSFXOn_;
        }
        else
        {
            pSFXStyle = gsbSFXOff_;
        }
        if (GUI.Button(pSFXStyle.rect, string.Empty, pSFXStyle.guiStyle) == true)
        {
            SFXManager.shared.setOn(!SFXManager.shared.isOn());
        }

        // One rect serves both states: the on style shows while logged out, and a click calls
        // login or logout to match.
        if (GUI.Button(gsbFacebookOn_.rect, string.Empty, (FB.IsLoggedIn == false) ? gsbFacebookOn_.guiStyle : gsbFacebookOff_.guiStyle) == true)
        {
            SFXManager.shared.play(SFXKey.eButtonClick);
            if (FB.IsLoggedIn == false)
            {
                PluginManager.shared.callFBLogin();
            }
            else
            {
                PluginManager.shared.callFBLogout();
            }
        }

        if (bQualitySetable_ == true)
        {
            GUI.Box(gsbQualityBG_.rect, string.Empty, gsbQualityBG_.guiStyle);

            // The three buttons map left to right to levels 2, 1 and 0. The selected one uses
            // gsbQualityBtn_ and the others pEmpty_, and each click applies and saves its level
            // immediately.
            if (GUI.Button(GUIManager.GetRectAResize(-59.0f, -73f, 44f, 44f, Anchor.eMC), string.Empty, (iQuality_ == 2) ? gsbQualityBtn_.guiStyle : pEmpty_) == true)
            {
                iQuality_ = 2;
                setQuality();
            }

            if (GUI.Button(GUIManager.GetRectAResize(54f, -73f, 44f, 44f, Anchor.eMC), string.Empty, (iQuality_ == 1) ? gsbQualityBtn_.guiStyle : pEmpty_) == true)
            {
                iQuality_ = 1;
                setQuality();
            }

            if (GUI.Button(GUIManager.GetRectAResize(164f, -73f, 44f, 44f, Anchor.eMC), string.Empty, (iQuality_ == 0) ? gsbQualityBtn_.guiStyle : pEmpty_) == true)
            {
                iQuality_ = 0;
                setQuality();
            }
        }

        //Language Button.
        if (PlayerManager.pAndroidPublish_ == AndroidPublish.GooglePlay)
        {
            // Shown only in the GooglePlay build; it toggles between Korean and English, updating
            // GUIManager.iLan_ before setLanguage.
            if (GUI.Button(GUIManager.GetRectAResize(-133f, 140f, 512f, 67f, Anchor.eMC), string.Empty,
                (GUIManager.iLan_ == Language.eKr) ? gsbLanguageKr_.guiStyle : gsbLanguageEn_.guiStyle) == true)
            {
                if (GUIManager.iLan_ == Language.eKr)
                {
                    GUIManager.iLan_ = Language.eEn;
                    setLanguage(Language.eEn);
                }
                else
                {
                    GUIManager.iLan_ = Language.eKr;
                    setLanguage(Language.eKr);
                }
            }
        }

        if (GUI.Button(gsbCredit_.rect, string.Empty, gsbCredit_.guiStyle) == true)
        {
            SFXManager.shared.play(SFXKey.eButtonClick);
            bIsShowCredit_ = true;
            bIsShowWindow_ = false;
        }

        // Turning alarms off removes all scheduled notifications and clears each fish's alarm;
        // turning them on only saves the flag.
        if (GUI.Button(cAlarmRect_, string.Empty, (bAllAlarm_ == true) ? pAlarmLOn_.guiStyle : pAlarmLOff_.guiStyle) == true)
        {
            bAllAlarm_ = !bAllAlarm_;
            PlayerPrefs.SetInt("all_alarm", (bAllAlarm_ == true) ? 1 : 0);

            if (bAllAlarm_ == false)
            {
                Plugin.RemoveAllNotifications();

                ArrayList pFishs = FishManager.shared.getFishInfos();
                foreach (FishInfo pFish in pFishs)
                {
                    pFish.changeAlarm(false);
                }
            }
        }

        // Logout hides this window without calling hideWindow, so no click sound plays and the
        // styles stay loaded while ChangeAccountManager's popup shows.
        if (GUI.Button(GUIManager.GetRectAResize(-410, -184, 221, 73, Anchor.eMC), string.Empty, gsbLogOut_.guiStyle) == true)
        {
            bIsShowWindow_ = false;
            ChangeAccountManager.shared.bLogOutPopup_ = true;
        }

        if (iUserLogin_ != 200)
        {
            // GUI.Button is evaluated first in this condition, so the nickname button is drawn
            // even while visiting a friend; a click does nothing then, nor before the tutorial
            // quest is complete.
            if (GUI.Button(GUIManager.GetRectAResize(-410, -90, 221, 73, Anchor.eMC), string.Empty, pBtnChangeNick_.guiStyle) && !PlayerManager.shared.bVisitFriend_ ) 
            {
				if(LoadingManager.bTutorialQuestComplete_ == true)
				{
	                MenuManager.shared.bHeartShopBtn_ = false;
					bIsShowWindow_ = false;
					ChangeAccountManager.shared.bChangeNickname = true;
				}
            }
        }

        else
        {
            // When UserFirstLogin is 200, the same rect shows the account sync button instead.
            if (GUI.Button(GUIManager.GetRectAResize(-410, -90, 221, 73, Anchor.eMC), string.Empty, gsbChangeAccount_.guiStyle))
            {
                bIsShowWindow_ = false;
                ChangeAccountManager.shared.bAccountSyncPopup_ = true;
            }
        }

        //Version Label
        GUI.Label(GUIManager.GetRectAResize(-450, 180, 150, 20, Anchor.eMC),
                ("C:v" + LoadingManager.iMajor_.ToString() + "." + LoadingManager.iMinor_ + "." + LoadingManager.iContent_));
        // With the label above, shows the client version from LoadingManager's three numbers (1, 2
        // and 3 appear as C:v1.2.3), then AquaringManager's version string.
        GUI.Label(GUIManager.GetRectAResize(-450, 197, 150, 20, Anchor.eMC),
            ("D:" + AquaringManager.shared.sVersion_));
    }


    /// <summary>
    /// Draws a fixed box and two text fields anchored upper-left; the returned text is stored back
    /// in sID_ and sPassword_ so typing persists across GUI passes.
    /// </summary>
    public void showAlertChangeID(int iID)
    {
        //BG
        GUI.depth = 0;
        GUI.Box(GUIManager.GetRectAResize(200, 100, 560, 440, Anchor.eUL), "CreateEmailID");

        sID_ = GUIManager.GetTextField(228, 170, 500, 53, Anchor.eUL, sID_, 35, GUIStyle.none);
        sPassword_ = GUIManager.GetTextField(228, 262, 500, 53, Anchor.eUL, sPassword_, 25, GUIStyle.none);


    }

    #endregion

    private void setLanguage(Language iLan)
    {
        GUIManager.shared.setLanauge(iLan);
    }

        

    /// <summary>
    /// Applies the level to Unity, passes it to AquaringManager and saves it under
    /// QualityNPerformance, which Start reads back only on devices that can choose.
    /// </summary>
    private void setQuality()
    {
        QualitySettings.SetQualityLevel(iQuality_);
        AquaringManager.shared.setQuality(iQuality_);
        PlayerPrefs.SetInt("QualityNPerformance", iQuality_);
    }

    #region gui

    //          Window Utilities
    //
    public void showWindow()
    {
        // Hides the fish info and disables the menu before opening; loadGUIs runs last so the
        // styles are ready for the next Draw.
        FishManager.shared.hideMiniInfo();
        MenuManager.shared.setState(MenuState.eDisabled);
        PlayerManager.shared.showPlayerInfo(false);

        bIsShowWindow_ = true;

        loadGUIs();
    }

    public void hideWindow(bool bClose)
    {
        // bClose is false when another window takes over, so the menu stays disabled and the
        // player info stays hidden.
        if(bClose == true)
        {
            MenuManager.shared.setState(MenuState.eStandby);
            PlayerManager.shared.showPlayerInfo(true);
        }
        SFXManager.shared.play(SFXKey.eButtonClick);

        bIsShowWindow_ = false;

        releaseGUIs();
    }

    public bool isOpened()
    {
        // Covers only the settings window, so this is false while the credit screen shows.
        return bIsShowWindow_;
    }

    #endregion
}
