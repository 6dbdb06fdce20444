/*
 * Acts as the scene hub. Awake publishes the instance through the static shared field, then
 * forwards Awake, Start and Update to the serialized sub-managers in a fixed order, and OnGUI
 * draws them along with the spinning indicators. Each frame it also animates the spotlight, queues
 * an asset unload every 30 seconds, and polls the news file hourly once loading has ended. App
 * pause and resume drive local notifications, window closing and the return home. Screenshots are
 * captured at end of frame, saved, and held until an FB upload completes. BGMManager cross-fades
 * background tracks and keeps its on/off flag in player prefs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;

public class AquaringManager : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake. The static UnloadUnusedResources falls back to a direct unload while this is
    /// still null.
    /// </summary>
    public static AquaringManager shared = null;

    //light
    public Light pLight_;
    /// <summary>
    /// Applied only once, by UpdateLightIntensity in Start, to both the spotlight and the ambient
    /// light.
    /// </summary>
    private float fLightIntensity_ = 1.0f;
    private Color cLightColor_ = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    /// <summary>
    /// While true, Update cycles pLight_.cookie through pCookies_. setQuality switches it.
    /// </summary>
    public bool bChangeCookie_ = false;
    /// <summary>
    /// Accumulates deltaTime and resets each time it passes 0.054 s, which gives roughly 18 cookie
    /// frames per second.
    /// </summary>
    private float fCookieTimer_ = 0.0f;
    private int iCookieIndex_ = 0;

    public BGMManager pBGMManager;
    public SFXManager pSFXManager;
    public FAQManager pFAQManager;
    public HelpManager pHelpManager;
    public TimeManager pTimeManager;
    public StatManager pStatManager;
    public SettingManager pSettingManager;
    public QuestManager pQuestManager;
    public HistoryManager pHistoryManager;
    /// <summary>
    /// OnGUI checks this flag and the two indicator flags below independently, so more than one
    /// indicator can draw in the same frame.
    /// </summary>
    public bool bShowIndicator_ = false;
    /// <summary>
    /// Holds realtimeSinceStartup when the app pauses. On resume after the tutorial it is replaced
    /// by the pause length in seconds.
    /// </summary>
    public float fPauseTime_ = 0.0f;
    public bool bPaused_ = false;
    public bool bIndicatorDialog_;
    public bool bIndicatorRequest_;
    public Texture2D[] pCookies_;

    /// <summary>
    /// Stays true through the unload and a further 5 s wait, so requests made in that window are
    /// dropped.
    /// </summary>
    private bool bUnloading_ = false;

    public GUIStyle pIndicatorBGStyle_;
    public Texture2D pIndicator_;

    /// <summary>
    /// Spinner step counter in the range 0 to 12, shared by drawIndicator and drawIndicatorDialog.
    /// Each whole step is 30 degrees.
    /// </summary>
    public float angle;
    public float angleRequest;

    public GUIStyle pMessageStyle_;
    private float fMsgAngle_ = 0.0f;

    //version
    public string sVersion_ = "v1.0.0";
    /// <summary>
    /// Starts at 1 so the first unload comes about 1 s after start. Update then resets it to 30 s.
    /// </summary>
    private float pOperationTimer_ = 1.0f;

    public Texture2D pScreenshot_;
    //facebook
    private bool bUploadPhotoAfterLogin_;
    //news
    private float fNewsUpdateTimer_ = 1.0f;
    
    //one server key
    public string sChangeKey_ = string.Empty;

    /// <summary>
    /// Product ids containing "ring" credit cash and ids containing "heart" credit hearts, each
    /// using the amount ShopManager maps to the id. The "ring" test runs first, so an id containing
    /// both words credits cash. Any other id is only logged.
    /// </summary>
    void purchaseSuccessful( string productIdentifier )
    {
        Debug.Log( "purchased product: " + productIdentifier );
        if( productIdentifier.Contains("ring") ) {
            CashData pData = ShopManager.shared.getCashDataForID( productIdentifier );
            PlayerManager.shared.getCash( pData.iAmount_ );
        } else if( productIdentifier.Contains("heart") ) {
            CashData pData = ShopManager.shared.getCashDataForID( productIdentifier );
            PlayerManager.shared.getHeart( pData.iAmount_, true );
        }
    }

    void purchaseFailed( string error )
    {
        Debug.Log( "purchaseFailed: " + error );
    }

    void purchaseCancelled( string error )
    {
        Debug.Log( "purchaseCancelled: " + error );
    }

    /// <summary>
    /// Resumes an upload that startFacebook deferred because the user had to log in first.
    /// </summary>
    public void onLoginSuccess()
    {
        if( bUploadPhotoAfterLogin_ ) {
            uploadPhoto();
        }
    }

    /// <summary>
    /// The static instance is set before forwarding, so each sub-manager's Awake can already reach
    /// AquaringManager.shared. The sub-managers are plain serialized objects, so nothing but these
    /// explicit calls runs their lifecycle methods.
    /// </summary>
    void Awake()
    {        
        shared = this;

        pTimeManager.Awake();
        pBGMManager.Awake();
        pSFXManager.Awake();
        pFAQManager.Awake();
        pHelpManager.Awake();
        pStatManager.Awake();
        pSettingManager.Awake();
        pQuestManager.Awake();
        pHistoryManager.Awake();
    }

    private string sIndicatorMessage_ = string.Empty; 
    /// <summary>
    /// Given in reference coordinates and rescaled by GUIManager.GetRect in Start.
    /// </summary>
    private Rect cRect = new Rect(448, 288, 64, 64);
    /// <summary>
    /// Evaluated at construction from the current screen size. It is a 100x100 box centred on the
    /// screen; for example, 1024x768 gives x 462 and y 334.
    /// </summary>
    private Rect cDialogRect = new Rect((float)(Screen.width * 0.5 - 50.0), (float)(Screen.height * 0.5 - 50.0), 100, 100);
    /// <summary>
    /// Screen centre used as the rotation pivot. It uses integer division, so an odd width loses
    /// half a pixel.
    /// </summary>
    private Vector2 pivot = new Vector2(Screen.width / 2, Screen.height / 2);

    private Rect cMessgaeRect_ = new Rect(50, 70, 200, 20);

    /// <summary>
    /// Rescaled in Start. vMsgPivot_ is then recomputed from the result.
    /// </summary>
    private Rect cMsgRect_ = new Rect(10, 70, 20, 20);
    private Vector2 vMsgPivot_ = new Vector2(25.0f, 85.0f);
    // Use this for initialization
    void Start() 
    {
        sIndicatorMessage_ = GUIManager.GetText("indicator_request_message");

        cMessgaeRect_ = GUIManager.GetRect(cMessgaeRect_);
        cRect = GUIManager.GetRect(cRect);
        // The height is also taken from the scaled width, which keeps the spinner square whatever
        // the vertical scale.
        cMsgRect_ = new Rect(GUIManager.GetX(cMsgRect_.x), GUIManager.GetY(cMsgRect_.y), GUIManager.GetX(cMsgRect_.width), GUIManager.GetX(cMsgRect_.width));

        // Putting the pivot at the rect centre makes the texture spin in place instead of
        // orbiting.
        vMsgPivot_ = new Vector2(cMsgRect_.x + cMsgRect_.width / 2.0f, cMsgRect_.y + cMsgRect_.height / 2.0f);


        pMessageStyle_ = new GUIStyle();
        pMessageStyle_.font = GUIManager.GetFont("Nanum");
        pMessageStyle_.fontSize = GUIManager.GetFontSize(16);
        pMessageStyle_.normal.textColor = Color.white;
        pMessageStyle_.alignment = TextAnchor.MiddleLeft;
    

        Application.targetFrameRate = 200;
        

        
        
        // Must run after pLight_ is assigned, because it writes intensity and colour onto it.
        UpdateLightIntensity();
    
        // Replaces the inspector default with the stored version string.
        sVersion_ = LoadingManager.GetPlayerPrefString("Version");
        
        // Same order as Awake. StatManager gets Start here but is never updated in Update.
        pTimeManager.Start();
        pBGMManager.Start();
        pSFXManager.Start();
        pFAQManager.Start(); 
        pHelpManager.Start();
        pStatManager.Start();
        pSettingManager.Start();
        pQuestManager.Start();
        pHistoryManager.Start();
        
        sChangeKey_ = LoginManager.GetPlayerPrefString("J9Key");
    }

    /// <summary>
    /// ROTATE_SPEED/60 advances the spinner 10 steps per second, so a full 12-step turn takes 1.2
    /// s.
    /// </summary>
    private const float ROTATE_SPEED = 600.0f;

    void Update() 
    {

        // Sub-manager updates run before the light animation. StatManager has no per-frame call.
        pTimeManager.Update();
        pBGMManager.Update();
        pSFXManager.Update();
        pFAQManager.Update();
        pHelpManager.Update();
        pSettingManager.Update();
        pQuestManager.Update();
        pHistoryManager.Update();

        // The light's x position swings between -1 and 1 with a period of 2π seconds; y and z are
        // kept.
        float lightX = Mathf.Cos(Time.time);
        pLight_.transform.position = new Vector3(lightX, pLight_.transform.position.y, pLight_.transform.position.z);

        // The spot angle oscillates between 20 and 40 degrees with a period of about 19 s (2π /
        // 0.33).
        float fAngle = Mathf.Cos(Time.time * 0.33f) * 10.0f;

        pLight_.spotAngle = 30 + fAngle;


        if (bChangeCookie_ == true)
        {
            fCookieTimer_ += Time.deltaTime;
            if (fCookieTimer_ > 0.054f)
            {
                fCookieTimer_ = 0.0f;
                iCookieIndex_++;
                // Wraps back to the first cookie. pCookies_ must be non-empty, or the indexing
                // below fails.
                if (iCookieIndex_ >= pCookies_.Length)
                {
                    iCookieIndex_ = 0;
                }
                pLight_.cookie = pCookies_[iCookieIndex_];
            }
        }

        // The unload itself is guarded, so a request made while one is running is skipped.
        pOperationTimer_ -= Time.deltaTime;
        if (pOperationTimer_ < 0.0f)
        {
            unloadUnusedResources();
            pOperationTimer_ = 30.0f;
        }

        // Low quality only: a small random walk on intensity each frame, clamped to 0.4–0.6, gives
        // a flicker around the 0.5 that setQuality(0) sets.
        if (SettingManager.shared.iQuality_ == 0)
        {
            pLight_.intensity += UnityEngine.Random.Range(-0.01f, 0.01f);
            pLight_.intensity = Mathf.Min(pLight_.intensity, 0.6f);
            pLight_.intensity = Mathf.Max(pLight_.intensity, 0.4f);
        }

        // News polling starts only after loading has ended. The first check comes about 1 s later,
        // then every 3600 s.
        if (LoadingManager.iLoadingState_ == eLoadingState.eLoadingEnd)
        {
            fNewsUpdateTimer_ -= Time.deltaTime;
            if (fNewsUpdateTimer_ < 0.0f)
            {
                fNewsUpdateTimer_ = 3600.0f;
                loadNews();
            }
        }
    }

    /// <summary>
    /// Static entry point. With no instance it unloads directly without the guard; otherwise it
    /// goes through the guarded coroutine.
    /// </summary>
    public static void UnloadUnusedResources()
    {
        if (shared == null)
        {
            Resources.UnloadUnusedAssets();            
        }
        else
        {
            shared.unloadUnusedResources();
        }
    }
    
    private void unloadUnusedResources()
    {
        if( bUnloading_ == true )
        {
            return;
        }
        StartCoroutine( unloadCoroutine() );
    }
    
    /// <summary>
    /// Yields on the unload operation, then waits 5 s before clearing the flag, which limits how
    /// often unloads can run.
    /// </summary>
    private IEnumerator unloadCoroutine()
    {
        bUnloading_ = true;
        
        yield return Resources.UnloadUnusedAssets();
        
        yield return new WaitForSeconds(5.0f);
        
        bUnloading_ = false;
    }

    /// <summary>
    /// Asks for the news image whose file name is stored under "news_backup". The texture comes
    /// back by message to historyManagerGotTexture on this GameObject.
    /// </summary>
    public void updateNews()
    {
        string sData = LoadingManager.GetPlayerPrefString("news_backup");

        if( GUIManager.IsNullString(sData) == false )
        {
            RequestManager.shared.addExternalImageRequest( LoadingManager.sDataServerURL_ + sData , this.gameObject, "historyManagerGotTexture");
        }
    }

    /// <summary>
    /// Response handler for loadNews. It reads versionInfo/news and picks file_eng for English when
    /// that attribute exists, otherwise file. For example, with "a.png" stored and "b.png"
    /// received, it stores b.png, requests the image and notifies HistoryManager; an unchanged name
    /// does nothing.
    /// </summary>
    public void checkNews( string sData )
    {
        print( "check news" );

        string newsName = string.Empty;
        XmlDocument cXML = new XmlDocument();
        // With no resolver, external DTDs and entities in the response are not fetched.
        cXML.XmlResolver = null;
        cXML.LoadXml(sData);

        XmlNode news = cXML["versionInfo"]["news"];
        
        if( GUIManager.iLan_ == Language.eEn )
        {
            if( news.Attributes["file_eng"] != null )
            {
                     
                newsName = news.Attributes["file_eng"].Value;
            }
            else
            {
                     
                newsName = news.Attributes["file"].Value;
            }
        }
        else
        {
             
            newsName = news.Attributes["file"].Value;
        }
        
        string sNewsBackup = LoadingManager.GetPlayerPrefString("news_backup");
        // An empty backup counts as new, so the first successful check always fetches and
        // notifies.
        if( GUIManager.IsNullString(sNewsBackup) == true || newsName != sNewsBackup )
        {
            LoadingManager.SetPlayerPrefString( "news_backup", newsName );
            updateNews();
            HistoryManager.shared.gotNews( HistoryState.eNotice );
        }
    }

    /// <summary>
    /// The version file URL goes through ToHtmlURL, and the reply is routed by method name to
    /// checkNews.
    /// </summary>
    public void loadNews()
    {      
        print( "load news" );
        

        string sIOSRefineServerURL = RequestManager.ToHtmlURL( LoadingManager.sDataServerURL_ + LoadingManager.sVersionFile_ );
        RequestManager.shared.addExternalRequest( sIOSRefineServerURL, this.gameObject, "checkNews" );
    }

    /// <summary>
    /// Later draws appear on top, so the indicators cover every sub-manager window.
    /// </summary>
    void OnGUI()
    {    
        pFAQManager.Draw();
        pHelpManager.Draw();

        pSettingManager.Draw();
        pHistoryManager.Draw();
        pQuestManager.Draw();

        
        if( bShowIndicator_ )
        {
            drawIndicator();
        }


        if( bIndicatorDialog_ )
        {
            drawIndicatorDialog();
        }

        if( bIndicatorRequest_)
        {
            drawIndicatorRequest();
        }
    }

    /// <summary>
    /// An empty full-screen button in the background style swallows clicks so nothing behind it
    /// reacts.
    /// </summary>
    public void drawIndicatorDialog()
    {
        if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, pIndicatorBGStyle_))
        {
        }

        angle += Time.deltaTime * ROTATE_SPEED/60;
        
        if (angle > 12.0f)
        {
            angle -= 12.0f;
        }
        Matrix4x4 matrixBackup = GUI.matrix;
        // Casting to int snaps the rotation to 30-degree steps, which gives a ticking rather than
        // smooth spin.
        GUIUtility.RotateAroundPivot(30 * (int)angle, pivot);
        GUI.DrawTexture(cDialogRect, pIndicator_);
        // Restoring the matrix keeps later GUI drawing unrotated.
        GUI.matrix = matrixBackup;
    }

    /// <summary>
    /// Smaller spinner plus a text label that does not block input. It has its own angle, so it
    /// spins independently of the full-screen indicators; GUI.depth is restored at the end.
    /// </summary>
    public void drawIndicatorRequest()
    {
        int depth = GUI.depth;
        GUI.depth = -1000;

        fMsgAngle_ += Time.deltaTime * ROTATE_SPEED/60;
        
        if (fMsgAngle_ > 12.0f)
        {
            fMsgAngle_ -= 12.0f;
        }
        Matrix4x4 matrixBackup = GUI.matrix;
        GUIUtility.RotateAroundPivot(30 * (int)fMsgAngle_, vMsgPivot_);
        GUI.DrawTexture(cMsgRect_, pIndicator_);
        GUI.matrix = matrixBackup;

        GUI.Label(cMessgaeRect_, sIndicatorMessage_, pMessageStyle_);

        GUI.depth = depth;
    }

    /// <summary>
    /// Same as drawIndicatorDialog, but drawn at depth -1000 into the scaled cRect instead of the
    /// centred box.
    /// </summary>
    public void drawIndicator(){
        int depth = GUI.depth;
        GUI.depth = -1000;

        if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, pIndicatorBGStyle_))
        {
        }

        angle += Time.deltaTime * ROTATE_SPEED/60;
        
        if (angle > 12.0f)
        {
            angle -= 12.0f;
        }
        Matrix4x4 matrixBackup = GUI.matrix;
        GUIUtility.RotateAroundPivot(30 * (int)angle, pivot);
        GUI.DrawTexture(cRect, pIndicator_);
        GUI.matrix = matrixBackup;

        GUI.depth = depth;
    }

    /// <summary>
    /// Ignored during a purchase or an image crop, so those flows come back without a reset. On
    /// pause, and only after the tutorial and outside FB processing, it shows loading, registers
    /// both notifications and removes lost friend fish.
    /// </summary>
    void OnApplicationPause(bool bPause)
    {
        if (IAPManager.shared.isPurchasing()) { return; }
        //facebook 처리시 사용되는 화면
        if (ImageCropManager.shared != null && ImageCropManager.shared.bOnProcess_ == true) { return; }

        Debug.Log("Application Pause : " + bPause.ToString());

        if (bPause)
        {
            bPaused_ = true;
            fPauseTime_ = Time.realtimeSinceStartup;
            if (QuestManager.shared.bTutorialComplete_ && !PluginManager.shared.bFBProcessing_)
            {
                PlayerManager.shared.showLoading();
                DecoManager.shared.registerDecoLocalNotification();
                registerPlayAquaringLocalNotification();
                FishManager.shared.removeLostFriendFishes();
            }

        }

        else if(bPaused_)
        {
            // The resume branch runs only after a recorded pause. The music check that follows
            // runs on every resume, tutorial or not.
            bPaused_ = false;

            //play bgm
            BGMManager.shared.checkPlayerMusicPlaying();

            if (QuestManager.shared.bTutorialComplete_ && !PluginManager.shared.bFBProcessing_)
            {
                PlayerManager.shared.checkPlayerState();

                DecoManager.shared.removeDecoLocalNotification();
                removePlayAquaringLocalNotification();

                // For example, paused at 100.0 and resumed at 160.5 gives 60.5 seconds.
                fPauseTime_ = Time.realtimeSinceStartup - fPauseTime_;

                closeWindows();

                MenuManager.shared.goToHome();
            }
        }
    }

    /// <summary>
    /// Closes each window its manager reports as open. PlayerManager's own windows are closed last.
    /// </summary>
    public void closeWindows()
    {
        if( HistoryManager.shared.bShowHistory_ == true )
        {
            HistoryManager.shared.hideHistroy();       
        }
        
        if( FishManager.shared.bShowFishInfo_ == true ) 
        {
            FishManager.shared.hidefishInfo(false);
        }

        if( FishManager.shared.bShowMiniInfo_ == true )
        {
            FishManager.shared.hideMiniInfo();
        }

        if (FishManager.shared.bShowFollowWindow_)
        {
            FishManager.shared.hideFollowWindow();
        }

        if (FishManager.shared.bShowCongratulation_)
        {
            FishManager.shared.hideCongratulation();
        }

        if( TankManager.shared.bSwapTank_ == true )
        {
            TankManager.shared.closeTankSwapView();
        }

        if( ShopManager.shared.bShowShop_ == true )
        {
            ShopManager.shared.hide();
        }

        if( SettingManager.shared.isOpened() == true )
        {
            SettingManager.shared.hideWindow(false);
        }

        if( FishListManager.shared.isOpened() == true )
        {
            FishListManager.shared.hideWindow();
        }

        if (FAQManager.shared.isOpened())
        {
            FAQManager.shared.hideWindow();
        }

        if (HelpManager.shared.isOpened())
        {
            HelpManager.shared.hideWindow();
        }

        if (BreedingManager.shared.isOpen()) {
            BreedingManager.shared.closeBreedingWindow();
        }

        if( QuestManager.shared.bIsShowingQuestWindow_ == true )
        {
            QuestManager.shared.hideQuestMainWindow();
        }

        PlayerManager.shared.closeWindows();
    }

    /// <summary>
    /// Removing first means repeated pauses leave only one pending reminder, set 46 hours ahead.
    /// </summary>
    public void registerPlayAquaringLocalNotification()
    {
        if( QuestManager.shared.bTutorialComplete_ == true )
        {
            // remove local notification if it is already registered
            Plugin.RemoveNotification(NotificationID.iPlayAquaring);

            // alert body
            var notificationBody = GUIManager.GetText("play_aquaring");

            // 46 hours = 46 * 60 * 60 = 165600 sec
            Plugin.RegisterNotification(NotificationID.iPlayAquaring, 46 * 60 * 60, notificationBody);
        }
    }

    public void removePlayAquaringLocalNotification()
    {
        // remove local notification
        Plugin.RemoveNotification(NotificationID.iPlayAquaring);
    }

    private void UpdateLightIntensity()
    {
        RenderSettings.ambientLight = cLightColor_;
        pLight_.intensity = fLightIntensity_;
        pLight_.color = cLightColor_;
    }

    /// <summary>
    /// The menu is hidden at once so the end-of-frame capture does not include it. The coroutine is
    /// started by name.
    /// </summary>
    public void captureScreenshot()
    {
        //menu는 잠시 숨긴다.
        MenuManager.shared.hideImmediately();
        MenuManager.shared.hideChildViewsImmediately();

        StartCoroutine("shot");
    }

    public IEnumerator shot() {
        // Waiting for the end of the frame ensures ReadPixels copies the finished frame.
        yield return new WaitForEndOfFrame();

        SFXManager.shared.play(SFXKey.eCam);
        // A full-screen RGB24 copy. Apply is required before the texture can be encoded or
        // displayed.
        pScreenshot_ = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false );
        pScreenshot_.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height ), 0, 0 );
        pScreenshot_.Apply();

        savePhotoToLocal();

        // Counts the shot, then moves the menu to the share state.
        StatManager.shared.updateValueWithName("screenshot", 1);

        MenuManager.shared.setState(MenuState.eFacebook);
    }

    private void savePhotoToLocal()
    {
        var localData = pScreenshot_.EncodeToPNG();
        Plugin.SaveToPhotoGallary(localData);
    }

    /// <summary>
    /// Triggers an unload only when a screenshot was actually held. The pending-upload flag is
    /// cleared either way.
    /// </summary>
    public void releaseScreenshot()
    {
        if( pScreenshot_ != null )
        {
            pScreenshot_ = null;
            UnloadUnusedResources();
        }
        bUploadPhotoAfterLogin_ = false;
        pScreenshot_ = null;
    }
    
    /// <summary>
    /// If already logged in, uploads now. Otherwise it sets the flag and starts login, and
    /// onLoginSuccess finishes the upload.
    /// </summary>
    public void startFacebook()
    {
        if( FB.IsLoggedIn == true )
        {
            uploadPhoto();
        }
        else
        {
            bUploadPhotoAfterLogin_ = true;
            PluginManager.shared.callFBLogin();
        }
    }

    /// <summary>
    /// With no screenshot, clears the flag so a later login does not try to upload.
    /// </summary>
    public void uploadPhoto()
    {
        if( pScreenshot_ != null )
        {
            PluginManager.shared.facebookFeedWithScreenshot( GUIManager.GetText( "screenshot_caption" ), pScreenshot_ );
        }
        else
        {
            bUploadPhotoAfterLogin_ = false;
        }
    }

    /// <summary>
    /// Called after the upload finishes; it frees the screenshot texture.
    /// </summary>
    public void didUploadPhoto()
    {
        releaseScreenshot();
        bUploadPhotoAfterLogin_ = false;
    }

    /// <summary>
    /// 0 stops cookie animation and uses vertex lighting at 0.5. Both 1 and 2 restart the cookies
    /// at frame 0 with pixel lighting at 1.0. Any other value leaves the light unchanged but is
    /// still passed to TankManager.
    /// </summary>
    public void setQuality(int iQuality)
    {
        if (iQuality == 0)
        {
            bChangeCookie_ = false;
            pLight_.cookie = null;
            pLight_.intensity = 0.5f;
            pLight_.renderMode = LightRenderMode.ForceVertex;
        }
        else if (iQuality == 1)
        {
            bChangeCookie_ = true;
            pLight_.cookie = pCookies_[0];
            iCookieIndex_ = 0;
            pLight_.intensity = 1.0f;
            pLight_.renderMode = LightRenderMode.ForcePixel;
        }
        else if (iQuality == 2)
        {
            bChangeCookie_ = true;
            pLight_.cookie = pCookies_[0];
            iCookieIndex_ = 0;
            pLight_.intensity = 1.0f;
            pLight_.renderMode = LightRenderMode.ForcePixel;
        }

        TankManager.shared.setQuality(iQuality);
    }

    public void showSetting()
    {
        pSettingManager.showWindow();
    }

    public void showQuest()
    {
        pQuestManager.showQuestMainWindow();
    }

    public void showHistory()
    {
        pHistoryManager.showHistory();
    }

    public void historyManagerGotTexture( Texture2D pTex )
    {
        pHistoryManager.gotTexture( pTex );
    }

    public void historyManagerParseFriends( string sData )
    {
        pHistoryManager.parseFriends( sData );
    }
}

/// <summary>
/// A plain serializable class, so AquaringManager calls Awake, Start and Update on it. A music
/// source and an ambient source play together only for the Play track.
/// </summary>
[Serializable]
public class BGMManager
{
    public static BGMManager shared;
    public AudioClip[] pBGMs_;
    
    /// <summary>
    /// The track to start once the fade ends. eBGMMAX means fade to silence with no new track.
    /// </summary>
    private BGMKey iNeedToPlay_;
    private BGMKey iCurr_;

    /// <summary>
    /// While true, Update lowers the volume of both sources until it reaches the switch point.
    /// </summary>
    private bool bNeedToFadeout_;
    private bool bOn_;

    public AudioSource pAmbient_;

    public AudioSource audio;

    #region main functions

    public void Awake()
    {
        shared = this;
    }

    /// <summary>
    /// A stored value that does not parse resets to true and is rewritten. A missing key means on
    /// but writes nothing. When off, both sources are silenced and stopped.
    /// </summary>
    public void Start()
    {
        if (PlayerPrefs.HasKey("BGMOn"))
        {
            if (bool.TryParse( LoadingManager.GetPlayerPrefString("BGMOn"), out bOn_ ) == false)
            {
                UnityEngine.Debug.Log("failed fo parse BGM ON");
                bOn_ = true;
                LoadingManager.SetPlayerPrefString("BGMOn", bOn_.ToString());
            }
        }
        else
        {
            bOn_ = true;
        }

        if (bOn_ == false)
        {
            audio.volume = 0.0f;
            pAmbient_.volume = 0.0f;
            audio.Stop();
            pAmbient_.Stop();
        }

        initSounds();
    }

    public void initSounds()
    {
        // Array slots must match the BGMKey values, because tracks are looked up with
        // pBGMs_[(int)key].
        pBGMs_ = new AudioClip[3];
        pBGMs_[0] = (AudioClip)DataManager.GetResource("Sounds/BGM_Shop", typeof(AudioClip));
        pBGMs_[1] = (AudioClip)DataManager.GetResource("Sounds/BGM_Play", typeof(AudioClip));
        pBGMs_[2] = (AudioClip)DataManager.GetResource("Sounds/SFX_BreedingList", typeof(AudioClip));
    }

    /// <summary>
    /// Fading at 3 volume per second takes a full-volume track to the 0.1 cutoff in about 0.3 s.
    /// Then both sources stop and any pending track starts at full volume.
    /// </summary>
    public void Update()
    {
        if (bNeedToFadeout_ == true)
        {
            if (audio.volume > 0.1f)
            {
                audio.volume -= Time.deltaTime * 3.0f;
                pAmbient_.volume = audio.volume;
            }
            else
            {
                audio.Stop();
                pAmbient_.Stop();
                if (iNeedToPlay_ != BGMKey.eBGMMAX)
                {
                    audio.clip = pBGMs_[(int)iNeedToPlay_];
                    audio.volume = 1.0f;
                    audio.Play();
                    iCurr_ = iNeedToPlay_;
                    if (iCurr_ == BGMKey.ePlay)
                    {
                        pAmbient_.volume = audio.volume;
                        pAmbient_.Play();
                    }
                }
                bNeedToFadeout_ = false;
            }
        }
    }

    /// <summary>
    /// Does nothing while music is off. Otherwise a playing track is faded out first, and a silent
    /// source starts the new track at once.
    /// </summary>
    public void playBGM(BGMKey iKey)
    {
        if (bOn_ == true)
        {
            if (audio.isPlaying == true)
            {
                bNeedToFadeout_ = true;
                iNeedToPlay_ = iKey;
            }
            else
            {
                audio.clip = pBGMs_[(int)iKey];
                audio.volume = 1.0f;
                audio.Play();
                iCurr_ = iKey;
                if (iCurr_ == BGMKey.ePlay)
                {
                    pAmbient_.volume = audio.volume;
                    pAmbient_.Play();
                }
            }
        }
    }

    /// <summary>
    /// The choice is persisted. Turning on starts the Play track immediately only if nothing is
    /// playing; turning off fades to silence.
    /// </summary>
    public void setOn(bool bOn)
    {
        bOn_ = bOn;
        LoadingManager.SetPlayerPrefString("BGMOn", bOn_.ToString());
        
        if (bOn_ == true)
        {
            if (audio.isPlaying == false)
            {
                audio.clip = pBGMs_[(int)BGMKey.ePlay];
                audio.volume = 1.0f;
                audio.Play();
                bNeedToFadeout_ = false;
                iCurr_ = BGMKey.ePlay;
                // Always true here, since iCurr_ was just set to ePlay.
                if (iCurr_ == BGMKey.ePlay)
                {
                    pAmbient_.volume = audio.volume;
                    pAmbient_.Play();
                }
            }            
        }
        else
        {
            bNeedToFadeout_ = true;
            iNeedToPlay_ = BGMKey.eBGMMAX;
        }
    }

    public bool isOn()
    {
        return bOn_;
    }

    #endregion

    /// <summary>
    /// Run on resume. If the device's own music is playing, in-game music fades out and bOn_
    /// becomes false in memory only. Otherwise the stored preference is reloaded and applied
    /// through setOn, which writes it back.
    /// </summary>
    public void checkPlayerMusicPlaying()
    {
        if (Plugin.IsMusicPlaying())
        {
            bOn_ = false;
            bNeedToFadeout_ = true;
            iNeedToPlay_ = BGMKey.eBGMMAX;
        } else {
            if (PlayerPrefs.HasKey("BGMOn"))
            {
                if (bool.TryParse( LoadingManager.GetPlayerPrefString("BGMOn"), out bOn_ ) == false)
                {
                    UnityEngine.Debug.Log("failed fo parse BGM ON");
                    bOn_ = true;
                    LoadingManager.SetPlayerPrefString("BGMOn", bOn_.ToString());
                }
            }
            else
            {
                bOn_ = true;
            }
            
            setOn(bOn_);
        }
        
    }
}
