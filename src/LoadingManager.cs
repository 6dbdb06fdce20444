/*
 * Runs the loading scene as a per-frame state machine and caches what it downloads for the main
 * scene. setState enters a state: it sets the progress percentage and usually starts one HTTP
 * request in pRequest_. process polls that request each frame and picks the next state. The normal
 * order is network check, version file, login, tank check or creation, game data, gift data,
 * player info, then loading the "Main" scene. isRequestDone retries failed or stalled requests
 * through setState. OnGUI draws popups from flags that these steps set. Downloaded XML is stored
 * in PlayerPrefs as Base64 through SetPlayerPrefString.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;
public class LoadingManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in releaseLoadingManager, so it is null once the main scene starts
    /// loading.
    /// </summary>
    static public LoadingManager shared;
    /// <summary>
    /// Static, so the current state outlives this component. process switches on it every frame.
    /// </summary>
    static public eLoadingState iLoadingState_;
    static public bool bDidCompleteTutorial_;
    /// <summary>
    /// Content version: the third part of the version file's version string. It selects the game
    /// data file and is shown in the version label.
    /// </summary>
    static public int iContent_;
    static public TARGET iTarget;
    /// <summary>
    /// Empty until the eLogin step copies it from LoginManager. Every later tank, player and reset
    /// request sends it.
    /// </summary>
    private string sJ9Key_ = string.Empty;
    /// <summary>
    /// With iMinor_, compared against the version file to decide on a forced update, and used to
    /// build the data folder path.
    /// </summary>
    static public int iMajor_ = 1;
    static public int iMinor_ = 12;
    /// <summary>
    /// setTarget replaces this on start. checkUpdate replaces it again with the server URL read
    /// from the version file.
    /// </summary>
    static public string sServerURL_ = "http://203.0.113.10:10081/j9aquaDev/";
    static public string sDataServerURL_ = "http://fileshare.example:9999/MLF/";
    static public string sVersionFile_ = "mlf_version.xml";
    static public string sDefaultBG_ = "Blue";
    static public string sDefaultSand_ = "BrightSugar";
    
    public LoadingGUI pLoadingGUI_;
    /// <summary>
    /// Only read in eLoadingEnd. The main scene loads only after something outside this class sets
    /// it to true.
    /// </summary>
    public bool bLogoEnd_;

    /// <summary>
    /// Counts re-entries into the same state. setState resets it to zero whenever the state
    /// changes.
    /// </summary>
    private int iTryCount_;
    private WWW pRequest_;
    /// <summary>
    /// Seconds the current request has been pending. process adds to it each frame while pRequest_
    /// exists. isRequestDone treats more than 5 as a timeout.
    /// </summary>
    private float fRequestTime_;
    public bool bReset_;
    public bool bAskReset_;
    private string sAssetFileName_;
    public GUIStyle pWindowStyle_;
    public GUIStyle pVersionTextStyle_;
    public GUIStyle pButtonStyle_;
    public string sCurrState_;

    public GUIStyle pHSPBtnStyle_;
    public Camera pMain_;

    /// <summary>
    /// Set while the eCheckNetwork step sees no connection. OnGUI shows the network popup only
    /// after fNetCheckTimer_ also passes 3 seconds.
    /// </summary>
    public bool bNotReachable_;

    /// <summary>
    /// Grows each frame in eCheckNetwork. Past 3 seconds the reachability check stops until the
    /// popup's reload button sets it back to zero.
    /// </summary>
    public float fNetCheckTimer_;

    /// <summary>
    /// When false, the tutorial is treated as complete without reading the player stats.
    /// </summary>
    public bool bWillCheckTutorialComplete_ = true;
    public int iTankCount_;
    public int iBreedingTankCount_;
    public float fPercentage_;

    public bool bServerAvailable_ = true;
    public string sReason_ = string.Empty;

    /// <summary>
    /// Ensures the "Main" scene load and the release of this manager happen only once, although
    /// eLoadingEnd is processed every frame.
    /// </summary>
    public bool bMainLoadingStart_;

    /// <summary>
    /// Refreshed from LoginManager every frame during eLogin. While true, OnGUI shows a blocking
    /// popup whose only button quits.
    /// </summary>
    private bool bBannedPlayer_;
    public ProgressManager eProgressManager;
    public bool bResetPlayerInfo_;
    public bool bVersionText_;
    static public bool bTutorialQuestComplete_;

    /// <summary>
    /// Awake runs before any Start, so the ratio, language and fonts are ready before iniGUIStyles
    /// asks GUIManager for a font and size.
    /// </summary>
    void Awake()
    {
        GUIManager.InitRatio();
        GUIManager.InitLanguage();
        GUIManager.LoadFonts();
        setTarget();
        shared = this;
        sAppstoreUrl_ = "market://details?id=com.example.mylittlefish";
    }

    /// <summary>
    /// Chooses the server URL and version file name from the static iTarget. A target other than
    /// eLIVE or eDEV keeps the field initializers.
    /// </summary>
    void setTarget()
    {
        if (iTarget == TARGET.eLIVE)
        {
            sServerURL_ = "http://203.0.113.10:10081/J9AquaAndroid/";
            sVersionFile_ = "mlf_version.xml";
        }
        else if (iTarget == TARGET.eDEV)
        {
            sServerURL_ = "http://203.0.113.10:10081/j9aquadev/";
            sVersionFile_ = "mlf_version_dev.xml";
        }
    }

    /// <summary>
    /// The tip lists are created here because checkUpdate appends to them later.
    /// </summary>
    void Start()
    {
        pTipsKR_ = new List<string>();
        pTipsEN_ = new List<string>();
        bServerAvailable_ = true;

        iniGUIStyles();
        LoadingGUI.shared.setState(LoadingSceneState.eElranor);

    }

    public void iniGUIStyles()
    {
        pWindowStyle_ = new GUIStyle();
        pWindowStyle_.normal.background = (Texture2D)Resources.Load("GUI/popup/small_1_bg_442_253");
        pWindowStyle_.normal.textColor = Color.white;
        pWindowStyle_.font = GUIManager.GetFont("Nanum");
        pWindowStyle_.fontSize = GUIManager.GetFontSize(20.0f);

        pWindowStyle_.alignment = TextAnchor.UpperCenter;

        // Top padding scaled through GUIManager.GetY pushes popup text down, leaving space for the
        // button drawn over the lower part of the same box.
        pWindowStyle_.padding = new RectOffset(0, 0, (int)GUIManager.GetY(50.0f), 0);

        pVersionTextStyle_ = new GUIStyle();
        pVersionTextStyle_.font = GUIManager.GetFont("Nanum");
        pVersionTextStyle_.fontSize = GUIManager.GetFontSize(14.0f);

        pVersionTextStyle_.alignment = TextAnchor.MiddleRight;
        pVersionTextStyle_.normal.textColor = Color.white;

        pButtonStyle_ = new GUIStyle();
        pButtonStyle_.normal.background = (Texture2D)Resources.Load("GUI/popup/small_1_bg_442_253");
        pButtonStyle_.normal.textColor = Color.white;
        pButtonStyle_.font = GUIManager.GetFont("Nanum");
        pButtonStyle_.fontSize = GUIManager.GetFontSize(20.0f);

        pButtonStyle_.alignment = TextAnchor.MiddleCenter;
    }

    /// <summary>
    /// Every frame advances the loading state machine through process.
    /// </summary>
    void Update()
    {
        if (!bVersionText_)
        {
            bVersionText_ = true;
        }
        process();

    }

    /// <summary>
    /// Each popup block is tested on its own, so several can be drawn over each other in one pass.
    /// The version label is drawn last.
    /// </summary>
    void OnGUI()
    {
        GUI.depth = 0;
        if (bBannedPlayer_)
        {
            GUI.Label(GUIManager.GetRectAResize(269.0f, 235.0f, 422.0f, 253.0f, Anchor.eUL), ProgressManager.sharde.GetText("block_player"), pWindowStyle_);
            if (GUI.Button(GUIManager.GetRectAResize(405.0f, 400.0f, 150.0f, 50.0f, Anchor.eUL), ProgressManager.sharde.GetText("aqua_exit"), pButtonStyle_))
            {
                Plugin.Quit();
            }
        }

        // The popup waits until the 3-second check window has run out. That is also the moment
        // process stops testing reachability.
        if (bNotReachable_ && (fNetCheckTimer_ > 3.0f))
        {
             GUI.Box (GUIManager.GetRectAResize(269.0f, 235.0f, 422.0f, 253.0f, Anchor.eUL), ProgressManager.sharde.GetText("network_access_fail"), pWindowStyle_) ;
             if (GUI.Button(GUIManager.GetRectAResize(380.0f, 400.0f, 200.0f, 50.0f, Anchor.eUL), ProgressManager.sharde.GetText("popup_reload"), pButtonStyle_))
             {
                 // Setting the timer back to zero hides the popup and makes process test
                 // reachability again for up to 3 more seconds.
                 fNetCheckTimer_ = 0.0f;
             }
        }

        // Set by entering eUpdateAppStore and never cleared here, so the update popup stays up
        // once shown.
        if (bAppStoreOpenURL_)
        {
            GUI.Box(GUIManager.GetRectAResize(269.0f, 235.0f, 422.0f, 253.0f, Anchor.eUL), ProgressManager.sharde.GetText("application_version_update"), pWindowStyle_);
            if (GUI.Button(GUIManager.GetRectAResize(380.0f, 400.0f, 200.0f, 50.0f, Anchor.eUL), ProgressManager.sharde.GetText("go_to_appstore"), pButtonStyle_))
            {
                Application.OpenURL(sAppstoreUrl_);
            }
        }

        // checkUpdate sets this from the version file. The OK button quits the application.
        if (!bServerAvailable_)
        {
            GUI.Label(GUIManager.GetRectAResize(269.0f, 235.0f, 422.0f, 253.0f, Anchor.eUL), sReason_, pWindowStyle_);
            if (GUI.Button(GUIManager.GetRectAResize(380.0f, 400.0f, 200.0f, 50.0f, Anchor.eUL), "OK", pButtonStyle_))
            {
                Application.Quit();
            }
        }

        // releaseLoadingManager nulls this style, which stops the label from being drawn. A
        // typical label reads "v. 1.12.7" once checkUpdate has set the content version to 7.
        if(null != pVersionTextStyle_)
            GUI.Label(GUIManager.GetRectAResize(-200.0f, -20.0f, 200.0f, 20.0f, Anchor.eDR), "v. " + iMajor_ + "." + iMinor_ + "." + iContent_, pVersionTextStyle_);
    }

	/// <summary>
	/// Re-entering the current state re-runs its case, so the same request is issued again. Trace:
	/// the first entry sets the count to 0, and retries raise it to 1, 2, 3 and 4. At 4 the call
	/// returns false without a new request, so a state gets five requests in all.
	/// </summary>
	public bool setState(eLoadingState iState)	// return false when current state == iState and try count over 3
	{
        if (iLoadingState_ == iState)
        {
            if (3 < iTryCount_)
                return false;
            ++iTryCount_;
        }
        else
        {
            // A new state starts with a fresh retry count and request timer.
            iTryCount_ = 0;
            fRequestTime_ = 0.0f;
        }

        sCurrState_ = ProgressManager.sharde.GetText(iState.ToString());
        iLoadingState_ = iState;
        // This compares the enum's underlying values, so it depends on the declaration order of
        // eLoadingState.
        if (iLoadingState_ >= eLoadingState.eGameData)
        {
            audio.Play();
        }
        if (null != pLoadingGUI_)
            pLoadingGUI_.updatePercentage();
        switch ( iLoadingState_ )
        {
            case eLoadingState.eStandby:
                {
                    fPercentage_ = 0.0f;
                    break;
                }
            case eLoadingState.eCheckNetwork:
                {
                    fPercentage_ = 10.0f;
                    break;
                }
            case eLoadingState.eVersionInfo:
                {
                    fPercentage_ = 20.0f;
                    // The version file is read from the data server, not sServerURL_, which is
                    // only known after checkUpdate has parsed this file.
                    string sServerProgramVersionURL = RequestManager.ToHtmlURL(sDataServerURL_ + sVersionFile_);
                    pRequest_ = new WWW( sServerProgramVersionURL );
                    
                    PluginManager.shared.initFB();
                    break;
                }
            case eLoadingState.eAssetDownload:
                {
                    fPercentage_ = 30.0f;
                	pRequest_ = new WWW( RequestManager.ToHtmlURL(sAssetFileName_) );
                    break;
                }
            case eLoadingState.eLogin:
               {
                   fPercentage_ = 40.0f;
                   LoginManager.shared.Login();
                   break;
               }
            case eLoadingState.eCheckDefaultTank:
                {
                    fPercentage_ = 50.0f;
                    // The response is read in process as XML with a Tanks element under the J9Aqua
                    // root.
                    pRequest_ = new WWW( RequestManager.ToHtmlURL(sServerURL_ + "TankInfo.aspx?j9key=" + sJ9Key_) );
                    break;
                }

            case eLoadingState.eCreateDefaultTank:
                {
                    fPercentage_ = 60.0f;
                    
                    // A POST form creates the first normal tank with the default background and
                    // sand. process treats any response containing "OK" as success.
                    WWWForm pPostForm = new WWWForm();
                    pPostForm.AddField("j9key", sJ9Key_);
                    pPostForm.AddField("id", "tank_01");
                    pPostForm.AddField("name", ProgressManager.sharde.GetText("tank_default_name_progress"));
                    pPostForm.AddField("level", "1");
                    pPostForm.AddField("bg", sDefaultBG_);
                    pPostForm.AddField("sand", sDefaultSand_);
                    pPostForm.AddField("breed", "False");
                    pPostForm.AddField("breedtime", "0");
                    pRequest_ = new WWW(sServerURL_ + "AddTank.aspx", pPostForm);
                    break;
                }
            case eLoadingState.eCreateBreedingTank:
                {
                    fPercentage_ = 60.0f;
                    WWWForm pPostForm = new WWWForm();
                    pPostForm.AddField("j9key", sJ9Key_);
                    pPostForm.AddField("id", "breedtank_01");
                    pPostForm.AddField("name", ProgressManager.sharde.GetText("tank_breed_name_progress"));
                    pPostForm.AddField("level", "1");
                    pPostForm.AddField("bg", sDefaultBG_);
                    pPostForm.AddField("sand", sDefaultSand_);
                    pPostForm.AddField("breed", "True");
                    pPostForm.AddField("breedtime", "0");
                    pRequest_ = new WWW(sServerURL_ + "AddTank.aspx", pPostForm);
                    break;
                }
            case eLoadingState.eGameData:
                {
                    fPercentage_ = 70.0f;
                    // Example: iMajor_ 1, iMinor_ 12 and iContent_ 7 give the data server URL plus
                    // "1.12.0/gamedata_1_12_7.xml".
                    pRequest_ = new WWW( RequestManager.ToHtmlURL(sDataServerURL_ + iMajor_.ToString()
                                                                  + "." + iMinor_.ToString()
                                                                  + ".0"
                                                                  + "/gamedata_"
                                                                  + iMajor_.ToString()
                                                                  + "_"
                                                                  + iMinor_.ToString()
                                                                  + "_"
                                                                  + iContent_.ToString()
                                                                  + ".xml") );
                    break;
                }
                case eLoadingState.eGiftItemInfo:
                {
                    fPercentage_ = 75.0f;
                    pRequest_ = new WWW(RequestManager.ToHtmlURL(sDataServerURL_ + iMajor_.ToString()
                        + "." + iMinor_.ToString()
                        + ".0"
                        + "/giftshop.xml"));
           				break;
			    }

            case eLoadingState.ePlayerInfo:
                {
                    fPercentage_ = 80.0f;
                    pRequest_ = new WWW(RequestManager.ToHtmlURL(sServerURL_ + "PlayerInfo2.aspx?j9key=" + sJ9Key_));
                    break;
                }
            case eLoadingState.eResetPlayerInfo:
                {
                    fPercentage_ = 90.0f;
                    // The local asset cache is removed when this request starts, before any answer
                    // arrives.
                    pRequest_ = new WWW(RequestManager.ToHtmlURL(sServerURL_ + "Dev-ResetAccount.aspx?j9key=" + sJ9Key_));
                    removeCache();
                    break;
                }

            case eLoadingState.eLoadingEnd:
                {
                    fPercentage_ = 100.0f;
                    break;
                }

            case eLoadingState.eLoadingFailed:
                {
                    print("Loading Failed");
                    break;
                }
            case eLoadingState.eReset:
                {
                    // All PlayerPrefs are deleted here, including the Base64-stored data, the
                    // "bundle" path and "isLogOut".
                    PlayerPrefs.DeleteAll();

                    WWWForm pPostForm = new WWWForm();
                    pPostForm.AddField("j9key", sJ9Key_);
                    pRequest_ = new WWW(sServerURL_ + "Dev-ResetAccount.aspx", pPostForm);
                    break;
                }
            case eLoadingState.eUpdateAppStore:
                {
                    // Only raises the popup flag. On the next frame process moves to eStandby,
                    // which does nothing, so loading stays stopped.
                    bAppStoreOpenURL_ = true;
                    break;
                }


		}

		return true;
	}

    public void resetComplete()
    {
        print("reset complete");
        Plugin.Quit();
    }

	/// <summary>
	/// Returns true only on the frame where the request has finished with no error. On an error, or
	/// when the request is still pending after 5 seconds, it re-enters the current state to reissue
	/// the request. Once setState refuses a retry, it switches to eLoadingFailed. Callers read
	/// pRequest_ only after a true result.
	/// </summary>
	bool isRequestDone()
	{
        if (null != pRequest_ && pRequest_.isDone)
        {
            if (null == pRequest_.error)
				return true;
            print(pRequest_.url + " error : " + pRequest_.error);
			if ( !setState(iLoadingState_) )
                setState(eLoadingState.eLoadingFailed);
            else
                print("retry request(" + iTryCount_ + ") : " + pRequest_.url);
        }
        else if (null != pRequest_ && !pRequest_.isDone && 5.0f < fRequestTime_)
        {
            // Resetting the timer before the retry stops the new request from counting as timed
            // out at once.
            print("Time out (" + fRequestTime_.ToString() + " sec) : " + pRequest_.url);
            fRequestTime_ = 0.0f;
            if ( !setState(iLoadingState_) )
                setState(eLoadingState.eLoadingFailed);
            else
                print("retry request(" + iTryCount_ + ") : " + pRequest_.url);
        }
        
		return false;
	}

	/// <summary>
	/// Handles one step of the current state per frame. Most cases wait for isRequestDone, then
	/// read pRequest_ and call setState for the next step.
	/// </summary>
	void process()
	{
        // pRequest_ keeps its last request after that request finishes. The timer keeps growing,
        // but only states that call isRequestDone read it.
        if (null != pRequest_)
            fRequestTime_ += Time.deltaTime;

        switch ( iLoadingState_ )
		{
            case eLoadingState.eStandby:
                {

                    break;
                }
            case eLoadingState.eCheckNetwork:
				{
                    fNetCheckTimer_ += Time.deltaTime;
                    // After 3 seconds this state stops checking and waits for the reload button in
                    // OnGUI to set the timer back to zero.
                    if (fNetCheckTimer_ > 3.0f) break;
					if ( Application.internetReachability == NetworkReachability.NotReachable )
					{
                        sCurrState_ = "omg";
                        bNotReachable_ = true;
                    }
					else
					{
						setState(eLoadingState.eVersionInfo);
                        bNotReachable_ = false;
                    }

					break;
				}
                

			case eLoadingState.eVersionInfo:
				{
					if ( isRequestDone() )
					{
						checkUpdate();
					}
					break;
				}

			case eLoadingState.eAssetDownload:
				{
					if ( isRequestDone() )
					{
						fetchAsset();
					}
					break;
				}

			case eLoadingState.eLogin:
				{
					// Polled each frame whether or not login has finished, so the ban popup can
					// appear while this state waits.
					bBannedPlayer_ = LoginManager.shared.CheckbBannedPlayer();
					if ( LoginManager.shared.LoginState() )
					{
						// The key is copied before the next state starts, because
						// eCheckDefaultTank puts it in its request URL.
						sJ9Key_ = LoginManager.shared.GetJ9key();
						setState(eLoadingState.eCheckDefaultTank);
					}
					break;
				}

            case eLoadingState.eCheckDefaultTank:
                {
                    if (isRequestDone())
                    {
                        XmlDocument pDoc = new XmlDocument();
                        pDoc.LoadXml(pRequest_.text);

                        XmlNode pTanks = pDoc["J9Aqua"]["Tanks"];
                        iTankCount_ = 0;
                        iBreedingTankCount_ = 0;
                        foreach (XmlNode pTank in pTanks)
                        {
                            // bool.Parse ignores case, so "True" and "true" both count as a
                            // breeding tank. A tank without the breeding attribute throws here.
                            if (bool.Parse(pTank.Attributes["breeding"].Value))
                                iBreedingTankCount_ += 1;
                            else
                                iTankCount_ += 1;
                        }
                        // Normal tanks are created first. Example: one breeding tank and no normal
                        // tank gives counts 0 and 1, so eCreateDefaultTank runs. After its "OK"
                        // the breeding count is 1, so loading goes on to eGameData.
                        if (0 == iTankCount_)
                            setState(eLoadingState.eCreateDefaultTank);
                        else if (0 == iBreedingTankCount_)
                            setState(eLoadingState.eCreateBreedingTank);
                        else
                            setState(eLoadingState.eGameData);
                    }
                    break;
                }
            case eLoadingState.eCreateDefaultTank:
                {
                    if (isRequestDone())
                    {
                        // A response without "OK" leaves the state unchanged. The finished request
                        // passes isRequestDone again on the next frame and is logged again.
                        if (pRequest_.text.Contains("OK"))
                        {
                            if (0 == iBreedingTankCount_)
                                setState(eLoadingState.eCreateBreedingTank);
                            else
                                setState(eLoadingState.eGameData);
                        }
                        else
                        {
                            print("unknown error");
                            print(pRequest_.text);
                        }
                    }
                    break;
                }
            case eLoadingState.eCreateBreedingTank:
                {
                    if (isRequestDone())
                    {
                        if (pRequest_.text.Contains("OK"))
                        {
                            setState(eLoadingState.eGameData);
                        }
                        else
                        {
                            print("unknown error");
                            print(pRequest_.text);
                        }
                    }
                    break;
                }

			case eLoadingState.eGameData:
				{
					if ( isRequestDone() )
					{
                        // Each named section under J9Aqua must exist, because the indexer returns
                        // null for a missing child and OuterXml then throws.
                        XmlDocument pDoc = new XmlDocument();
                        pDoc.LoadXml(pRequest_.text);

                        SetPlayerPrefString("fishData", pDoc["J9Aqua"]["fishes"].OuterXml);
                        SetPlayerPrefString("decoData", pDoc["J9Aqua"]["decorations"].OuterXml);
                        SetPlayerPrefString("foodData", pDoc["J9Aqua"]["foods"].OuterXml);
                        SetPlayerPrefString("cashData", pDoc["J9Aqua"]["cashes"].OuterXml);
                        SetPlayerPrefString("setData", pDoc["J9Aqua"]["sets"].OuterXml);
                        SetPlayerPrefString("accData", pDoc["J9Aqua"]["accs"].OuterXml);
                        SetPlayerPrefString("expData", pDoc["J9Aqua"]["exps"].OuterXml);
                        SetPlayerPrefString("reputationData", pDoc["J9Aqua"]["reputation"].OuterXml);
                        SetPlayerPrefString("achievementData", pDoc["J9Aqua"]["Achievements"].OuterXml);
                        SetPlayerPrefString("questData", pDoc["J9Aqua"]["Quests"].OuterXml);
                        SetPlayerPrefString("statData", pDoc["J9Aqua"]["Stats"].OuterXml);
                        SetPlayerPrefString("buttonData", pDoc["J9Aqua"]["Buttons"].OuterXml);
                        SetPlayerPrefString("tankPriceData", pDoc["J9Aqua"]["TankPrices"].OuterXml);
                        SetPlayerPrefString("tankUpgradePriceData", pDoc["J9Aqua"]["TankUpgradePrices"].OuterXml);
                        SetPlayerPrefString("breedtankPriceData", pDoc["J9Aqua"]["BreedTankPrices"].OuterXml);
                        SetPlayerPrefString("breedtankUpgradePriceData", pDoc["J9Aqua"]["BreedTankUpgradePrices"].OuterXml);
                        SetPlayerPrefString("fishMoveSpeedData", pDoc["J9Aqua"]["FishSpeeds"].OuterXml);
						SetPlayerPrefString("fishAnimSpeedData", pDoc["J9Aqua"]["FishAnimationSpeeds"].OuterXml);
                        SetPlayerPrefString("faqData", pDoc["J9Aqua"]["FAQs"].OuterXml);
                        SetPlayerPrefString("dailyBonusData", pDoc["J9Aqua"]["DailyBonuss"].OuterXml);
                        setState(eLoadingState.eGiftItemInfo);
					}
					break;
				}
                case eLoadingState.eGiftItemInfo:
                    {
                        if (isRequestDone())
                        {
                            // Parsing before storing means a malformed gift file throws here
                            // instead of being saved.
                            XmlDocument pDoc = new XmlDocument();
                            pDoc.LoadXml(pRequest_.text);
                            SetPlayerPrefString("giftData", pDoc.OuterXml);
                            setState(eLoadingState.ePlayerInfo);
						}
						break;
                    }

			case eLoadingState.ePlayerInfo:
				{
					if ( isRequestDone() )
					{
						if ( pRequest_.text.Contains("OK") )
						{
							// The raw response is stored first because checkTutorialComplete reads
							// it back from PlayerPrefs rather than from pRequest_.
							SetPlayerPrefString("playerInfo", pRequest_.text);

                            if (!bWillCheckTutorialComplete_)
                            {
                                bTutorialQuestComplete_ = true;
                            }
                            else
                            {
                                if (!checkTutorialComplete())
                                {
                                    bTutorialQuestComplete_ = false;
                                }
                                else
                                {
                                    bTutorialQuestComplete_ = true;
                                }
                            }



						    setState(eLoadingState.eLoadingEnd);
						}
                        else
                        {
                            print("unknown error");
                            print(pRequest_.text);
                        }
					}
					break;
				}
            case eLoadingState.eResetPlayerInfo:
                {
                    if (isRequestDone())
                    {
                        if (pRequest_.text.Contains("OK"))
                        {
                            if (bResetPlayerInfo_)
                            {
                                // Only when the flag is set does LoginManager go back to its game
                                // server login step, and the flag is cleared so this happens once.
                                LoginManager.shared.setState(eLoginState.eGameServerLogin);
                                bResetPlayerInfo_ = false;
                            }

                        }
                        else
                        {
                            print("unknown error");
                            print(pRequest_.text);
                        }
                    }
                    break;
                }
			case eLoadingState.eLoadingEnd:
				{
					// The scene load waits for bLogoEnd_ as well as for the data.
					if ( bLogoEnd_ && !bMainLoadingStart_)
					{
                        bMainLoadingStart_ = true;
                        AquaringManager.UnloadUnusedResources();
                        Application.LoadLevel( "Main" );
                        // Called right after LoadLevel: it clears the styles, the LoginManager
                        // data and the shared reference used during loading.
                        releaseLoadingManager();

                        PlayerPrefs.SetInt("isLogOut", 0);
                    }
                        
					break;
				}

            case eLoadingState.eLoadingFailed:
                break;
            case eLoadingState.eReset:
                {
                    if (isRequestDone())
                    {
						if ( pRequest_.text.Contains("OK") )
						{
                            resetComplete();
                        }
                        else
                        {
                            print("unknown error");
                            print(pRequest_.text);
                        }
                    }
                    break;
                }
            case eLoadingState.eUpdateAppStore:
                {
                    // Moving to eStandby stops all request handling while the update popup is
                    // shown.
                    setState(eLoadingState.eStandby);
                    break;
                }
		}
	}
    /// <summary>
    /// Filled in parallel by checkUpdate, one entry per tip node in each list. The lists have the
    /// same length, and an entry is null when its attribute is missing.
    /// </summary>
    static public List<string> pTipsKR_;
    static public List<string> pTipsEN_;
    static public int iCurrTip_;
    /// <summary>
    /// Reads the version file in pRequest_. If the server is marked unavailable it stores the
    /// reason in the current language and stops. Otherwise it takes the server URL, stores the
    /// version, and forces a store update when the remote major or minor number is higher. It then
    /// stores the shop event texts, loads the tips, sets the content version and moves on to login.
    /// </summary>
    public void checkUpdate()
    {
        XmlDocument pTempDoc = new XmlDocument();
        pTempDoc.LoadXml(pRequest_.text);
        
        // A missing "serveravailable" attribute counts as available, through the default true.
        bServerAvailable_ = XMLManager.bGetAttribute(pTempDoc["versionInfo"], "serveravailable", true);

        if (!bServerAvailable_)
        {
            if(Language.eKr == GUIManager.iLan_)
                sReason_ = XMLManager.sGetAttribute(pTempDoc["versionInfo"], "reason_kr", null);
            else
                sReason_ = XMLManager.sGetAttribute(pTempDoc["versionInfo"], "reason_en", null);

            setState(eLoadingState.eServerNotAvailable);
            return;
        }
        XmlNode pServerNode = pTempDoc["versionInfo"]["server"];
        // The request URL for every later step comes from here, replacing the value chosen in
        // setTarget.
        sServerURL_ = XMLManager.sGetAttribute(pServerNode["android"], "url", null);

        XmlNode pVersionNode = pTempDoc["versionInfo"]["version"];

        string sMarketVersion = pVersionNode.Attributes["android"].Value;
        SetPlayerPrefString("Version", "v" + sMarketVersion);
        string[] sTempLocalVersionStr = sMarketVersion.Split('.');


        // Major and minor are compared separately, so either higher remote value forces an update.
        // Example: "1.13.0" against 1.12 forces one, while "1.12.7" passes and sets iContent_ to
        // 7.
        if (iMajor_ < int.Parse(sTempLocalVersionStr[0])
            || iMinor_ < int.Parse(sTempLocalVersionStr[1]))
        {
            XmlNode urls = pTempDoc["versionInfo"]["urls"];

            sAppstoreUrl_ = XMLManager.sGetAttribute(urls["android"], "url", null);
            setState(eLoadingState.eUpdateAppStore);
            return;
        }

        XmlNode events = pTempDoc["versionInfo"]["events"];
        string sTempStr = string.Empty;
        // Only events of type "shop" are kept, joined with a newline after each. With no shop
        // events, an empty string is stored.
        foreach (XmlNode pEvent in events.ChildNodes)
        {
            if (pEvent.Attributes["type"].Value == "shop")
            {
                sTempStr += pEvent.Attributes["text"].Value + "\n";
            }
        }

        SetPlayerPrefString("shop", sTempStr);

        XmlNode pTipsNode = pTempDoc["versionInfo"]["tips"];
        foreach (XmlNode pTips in pTipsNode)
        {
            pTipsKR_.Add(XMLManager.sGetAttribute(pTips, "kr", null));
            pTipsEN_.Add(XMLManager.sGetAttribute(pTips, "en", null));
        }
        SetTipString();

        if (iContent_ < int.Parse(sTempLocalVersionStr[2]))
        {
            iContent_ = int.Parse(sTempLocalVersionStr[2]);
        }
        iContent_ = int.Parse(sTempLocalVersionStr[2]);

        setState(eLoadingState.eLogin);
    }
    static public void SetTipString()
    {
        if (Language.eKr == GUIManager.iLan_)
        {
            iCurrTip_ = UnityEngine.Random.Range(0, pTipsKR_.Count);
        }
        else if (Language.eEn == GUIManager.iLan_)
        {
            iCurrTip_ = UnityEngine.Random.Range(0, pTipsEN_.Count);
        }
        else
        {
            iCurrTip_ = UnityEngine.Random.Range(0, pTipsKR_.Count);
        }
        iCurrTip_ = 21;
    }

    /// <summary>
    /// Returns an empty string for a language other than Korean or English, or when the tip index
    /// is outside the list.
    /// </summary>
    static public string GetTipString()
    {
        if (Language.eKr == GUIManager.iLan_)
        {
            if (pTipsKR_.Count > iCurrTip_)
                return pTipsKR_[iCurrTip_];
        }
        else if (Language.eEn == GUIManager.iLan_)
        {
            if (pTipsEN_.Count > iCurrTip_)
                return pTipsEN_[iCurrTip_];
        }
        return string.Empty;
    }

    /// <summary>
    /// Set only in setState for eUpdateAppStore. OnGUI shows the store popup while it is true.
    /// </summary>
    public bool bAppStoreOpenURL_;

    public string sAppstoreUrl_;


    bool isFileExisting(string sPath)
	{
		return File.Exists(sPath);
	}

	/// <summary>
	/// With a "bundle" key present, the previously loaded bundle is unloaded and replaced by the
	/// download. Without one, the cache folder is cleared, the downloaded bytes are written to it,
	/// and the file path is saved under "bundle" so the next run takes the first path.
	/// </summary>
	void fetchAsset()
	{
        if (PlayerPrefs.HasKey("bundle"))
        {
            if (null != DataManager.pBundle_)
            {
                // Unload(true) also unloads objects that were loaded from the old bundle, not only
                // the bundle itself.
                DataManager.pBundle_.Unload(true);
                DataManager.pBundle_ = null;
            }
            DataManager.pBundle_ = pRequest_.assetBundle;
        }
        else
        {
            removeCache();
            DataManager.pBundle_ = pRequest_.assetBundle;
            // FileMode.Create overwrites a file of the same name. The name is the last path
            // segment of sAssetFileName_.
            FileStream pF = new FileStream(Plugin.GetCachePath() + "/" + Path.GetFileName(sAssetFileName_), FileMode.Create);
            pF.Write(pRequest_.bytes, 0, pRequest_.bytes.Length);
            pF.Close();
            PlayerPrefs.SetString("bundle", Plugin.GetCachePath() + "/" + Path.GetFileName(sAssetFileName_));
        }

		setState(eLoadingState.eLogin);
	}

    /// <summary>
    /// Unloads the current bundle, then deletes every file directly in the cache folder except
    /// those whose path contains "fontset".
    /// </summary>
    public void removeCache()
    {
        if (null != DataManager.pBundle_)
        {
            DataManager.pBundle_.Unload(true);
            DataManager.pBundle_ = null;
        }

        string[] sFiles = Directory.GetFiles(Plugin.GetCachePath());

        foreach (string sFileName in sFiles)
        {
            if (sFileName.Contains("fontset")) continue;

            File.Delete(sFileName);
        }
    }

    /// <summary>
    /// Reads the stored player info back. It reports completion only when the comma-separated
    /// "stats" attribute has at least 266 entries and the entry at index 265 is exactly "1".
    /// </summary>
    public bool checkTutorialComplete()
    {
        bDidCompleteTutorial_ = false;
        XmlDocument pDoc = new XmlDocument();

        string sPlayerInfo = GetPlayerPrefString("playerInfo");
        pDoc.LoadXml(sPlayerInfo);


        string sStats = pDoc["J9Aqua"]["PlayerInfo"].Attributes["stats"].Value;
        if ( GUIManager.IsNullString(sStats) )
            return false;

        string[] sTempArray = sStats.Split(',');

        // Index 265 needs at least 266 entries, so a shorter list counts as not complete instead
        // of throwing.
        if (sTempArray.Length <= 265)
            return false;

        if (sTempArray[265] == "1")
        {
            bDidCompleteTutorial_ = true;
            return true;
        }
        else return false;
    }

    /// <summary>
    /// Stores the value as Base64 of its UTF-8 bytes, so any text, including non-ASCII, is saved as
    /// a plain ASCII string.
    /// </summary>
    static public void SetPlayerPrefString(string sKey, string sValue)
    {
        byte[] sum = new byte[sValue.Length];
        sum = System.Text.Encoding.UTF8.GetBytes(sValue);
        string sEncryptValue = System.Convert.ToBase64String(sum);
        PlayerPrefs.SetString(sKey, sEncryptValue);
    }

    /// <summary>
    /// Reverses SetPlayerPrefString and returns an empty string when the key is missing.
    /// </summary>
    static public string GetPlayerPrefString(string sKey)
    {
        string sReturn  = string.Empty;
        if (PlayerPrefs.HasKey(sKey))
        {
            string sEncripted = PlayerPrefs.GetString(sKey);
            UTF8Encoding u8 = new UTF8Encoding();
            Decoder dec = u8.GetDecoder();
            // Keys written directly with PlayerPrefs.SetString, such as "bundle", are not Base64,
            // and FromBase64String throws if their value is not valid Base64.
            byte[] bHan = System.Convert.FromBase64String(sEncripted);

            int iCharCount = dec.GetCharCount(bHan, 0, bHan.Length);
            char[] charArray = new char[iCharCount];

            dec.GetChars(bHan, 0, bHan.Length, charArray, 0);
            sReturn = new string(charArray);
        }
        return sReturn;
    }

    static public bool HasPlayerPrefString(string sKey)
    {
        return PlayerPrefs.HasKey(sKey);
    }

    /// <summary>
    /// After this runs, the version label stops drawing because its style is null, and
    /// LoadingManager.shared can no longer be used.
    /// </summary>
    public void releaseLoadingManager()
    {
        pLoadingGUI_ = null;

        pWindowStyle_ = null;

        pVersionTextStyle_ =null;
        pButtonStyle_ = null;


        LoginManager.shared.release();
        shared = null;
    }
}
