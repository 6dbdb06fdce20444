/*
 * Wraps native platform services behind static methods that branch on Application.platform. On
 * iPhone players they call exported native functions through DllImport. On Android they call
 * static methods of Java classes via AndroidJavaClass. Elsewhere most return defaults or set
 * in-game flags. The Android indicator class is cached in pAndroidIndicator_, created in Start and
 * recreated on demand by the callers that use it if it is still null. Local notifications go
 * through PluginManager and are gated by the player's alarm setting.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

public class Plugin : MonoBehaviour
{
    /// <summary>
    /// Shared handle to the Java indicator dialog class; it stays null until Start or the first
    /// Android call that needs it creates it.
    /// </summary>
    public static AndroidJavaClass pAndroidIndicator_ = null;

	/// <summary>
	/// The "__Internal" entry points are resolved from the app's own executable; the wrappers below
	/// call them only when Application.platform is IPhonePlayer.
	/// </summary>
	[DllImport("__Internal", EntryPoint="_ShowRestartAlert")]
	static extern void _ShowRestartAlert( string sMessage );
	[DllImport("__Internal", EntryPoint="_AddIndicatorView")]
	static extern void _AddIndicatorView();
	[DllImport("__Internal", EntryPoint="_RemoveIndicatorView")]
	static extern void _RemoveIndicatorView();
	[DllImport("__Internal", EntryPoint="_GetDeviceKind")]
	static extern string _GetDeviceKind();
	[DllImport("__Internal", EntryPoint="_GetUDID")]
	static extern string _GetUDID();
	[DllImport("__Internal", EntryPoint="_Quit")]
	static extern void _Quit();
	
	[DllImport("__Internal", EntryPoint="_IsMusicPlaying")]
	static extern bool _IsMusicPlaying();
	
	[DllImport("__Internal", EntryPoint="_OpenPhotoLibrary")]
	static extern void _OpenPhotoLibrary();

	[DllImport("__Internal", EntryPoint="_OpenCamera")]
	static extern void _OpenCamera();
	
	[DllImport("__Internal", EntryPoint="_IsPhotoLibraryAvailable")]
	static extern bool _IsPhotoLibraryAvailable();
	
	[DllImport("__Internal", EntryPoint="_IsCameraAvailable")]
	static extern bool _IsCameraAvailable();

	/// <summary>
	/// This one is public and has no wrapper, so callers invoke it directly with no platform check
	/// in this class.
	/// </summary>
	[DllImport("__Internal", EntryPoint="SavePhotoToGallery")]
	public static extern void SavePhotoToGallery( string sFileName, byte[] pPhotoData, int iLength );

	public static bool bLaunchingAppstore_ = false;

    // Use this for initialization
    void Awake()
    {
        // Turns off Unity's GUILayout pass for this component's OnGUI calls.
        this.useGUILayout = false;
    }

    // Use this for initialization
    void Start()
    {
        // Caches the class for the Android branches below, which still null-check it in case they
        // run before Start.
        pAndroidIndicator_ = new AndroidJavaClass("com.elranor.indicatordialog.IndicatorDialogActivity");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static void SaveToPhotoGallary(byte[] pPhotoData)
    {
        // The "u" format gives a sortable UTC-style date-time containing spaces and colons, so
        // names look like "mlf_YYYY-MM-DD hh:mm:ssZ.png".
        string sDateTime = "mlf_" + System.DateTime.Now.ToString("u") + ".png";
        string sPath = Application.persistentDataPath + "/" + sDateTime;
        // Only Android saves; on every other platform the bytes are dropped and the path goes
        // unused.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass pUnity = new AndroidJavaClass("com.elranor.saveongallery.SaveOnGalleryActiviry");
            // Hands the full persistent-data path and the raw PNG bytes to the Java side's static
            // Save method.
            pUnity.CallStatic("Save", sPath, pPhotoData);
        }
    }


    public static string GetCachePath()
    {
        return Application.temporaryCachePath;
    }

    /// <summary>
    /// Returns the same temporary cache directory as GetCachePath.
    /// </summary>
    public static string GetDataPath()
    {
        return Application.temporaryCachePath;
    }

    public static string GetDocPath()
    {
        return Application.persistentDataPath;
    }

    /// <summary>
    /// Uses Unity's device identifier on every platform.
    /// </summary>
    public static string GetUDID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// iPhone shows a native alert and Android shows a Java network-error dialog; any other
    /// platform does nothing.
    /// </summary>
    public static void ShowRestartAlert(string sMessage)
    {
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			 _ShowRestartAlert( sMessage );
		else if (Application.platform == RuntimePlatform.Android)
        {
            if (pAndroidIndicator_ == null)
            {
                pAndroidIndicator_ = new AndroidJavaClass("com.elranor.indicatordialog.IndicatorDialogActivity");
            }
            pAndroidIndicator_.CallStatic("showNetworkErrorDialog", sMessage);
        }
    }

    /// <summary>
    /// Unlike the other wrappers, this has no platform check and always goes through the Java
    /// class.
    /// </summary>
    public static void ExitAlert()
    {
        if (pAndroidIndicator_ == null)
        {
            pAndroidIndicator_ = new AndroidJavaClass("com.elranor.indicatordialog.IndicatorDialogActivity");
        }

        string sContents = GUIManager.GetText("android_exit_alert");
        // GUIManager.GetText marks a missing key with text containing "no text for key", so a
        // fixed English prompt replaces it.
        if (sContents.Contains("no text for key"))
        {
            sContents = "Quit My Little Fish?";
        }

        pAndroidIndicator_.CallStatic("showPopupDialog", sContents);
    }

    /// <summary>
    /// The Android branch and the fallback branch also hide the friend view through FriendManager;
    /// the iPhone branch does not.
    /// </summary>
    public static void AddIndicatorView()
    {
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			 _AddIndicatorView();
		else if (Application.platform == RuntimePlatform.Android)
        {
            if (pAndroidIndicator_ == null)
            {
                pAndroidIndicator_ = new AndroidJavaClass("com.elranor.indicatordialog.IndicatorDialogActivity");
            }
            pAndroidIndicator_.CallStatic("showIndicatorDialog");
            FriendManager.shared.hide();
        }
        else
        {
            // Platforms other than iPhone and Android have no native view, so the indicator is
            // only a flag in AquaringManager.
            AquaringManager.shared.bIndicatorDialog_ = true;
            FriendManager.shared.hide();
        }
    }

    /// <summary>
    /// Mirrors AddIndicatorView, but it does not bring the friend view back.
    /// </summary>
    public static void RemoveIndicatorView()
    {
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			_RemoveIndicatorView();
		else if (Application.platform == RuntimePlatform.Android)
        {
            if (pAndroidIndicator_ == null)
            {
                pAndroidIndicator_ = new AndroidJavaClass("com.elranor.indicatordialog.IndicatorDialogActivity");
            }
            pAndroidIndicator_.CallStatic("closeIndicatorDialog");
        }
        else
        {
            AquaringManager.shared.bIndicatorDialog_ = false;
        }
    }

    public static string GetDeviceKind()
    {
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			return _GetDeviceKind();
		if (Application.platform == RuntimePlatform.Android)
			return SystemInfo.deviceModel;
        // Any other platform reports a fixed device name, so callers always get a non-null string.
        return "iPhone 4S";
    }

    /// <summary>
    /// Outside iPhone, unused resources are unloaded first and then Application.Quit runs.
    /// </summary>
    public static void Quit()
    {
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			 _Quit();
		else
		{
	        AquaringManager.UnloadUnusedResources();
	        Application.Quit();
		}
    }

    public static void LocalNotiTest()
    {
        // Schedules notification ID 0 to fire after 10 seconds with the tap_fish_noti text, still
        // subject to the alarm setting.
        RegisterNotification(0, 10, GUIManager.GetText("tap_fish_noti"));
    }

    public static void InitLocalNoti()
    {
        PluginManager.InitLocalNotification();
    }

    public static void SendPushNotification(string sTarget, string sMessage)
    {
    }

    /// <summary>
    /// Returns at once when the player has turned off all alarms; only the Android branch actually
    /// schedules, because the iPhone branch is empty.
    /// </summary>
    public static void RegisterNotification(int iID, int iSecond, string sMessage)
    {
        if (!SettingManager.shared.bAllAlarm_)
            return;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            PluginManager.ScheduleLocalNotification(iID, iSecond, sMessage, 0);
        }
    }

    /// <summary>
    /// Cancels notifications by ID, one per object: each fish, each decoration and each breeding
    /// tank in turn.
    /// </summary>
    public static void RemoveAllNotifications()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else
        {
            // The else branch covers every non-iPhone platform. Any exception is logged and ends
            // the loops early, so IDs later in the lists stay scheduled.
            try
            {
                ArrayList pFishInfs = FishManager.shared.getFishInfos();
                foreach (FishInfo pFish in pFishInfs)
                {
                    PluginManager.CancelLocalNotification(pFish.getIntID());
                }

                ArrayList pDecoInfs = DecoManager.shared.getDecoInfos();
                foreach (DecoInfo pDeco in pDecoInfs)
                {
                    PluginManager.CancelLocalNotification(pDeco.getIntID());
                }

                ArrayList pBreedTanks = TankManager.shared.getBreedTanks();
                foreach (TankInfo pTank in pBreedTanks)
                {
                    PluginManager.CancelLocalNotification(pTank.getIntID());
                }
            }
            catch (Exception pEX)
            {
                Debug.Log(pEX);
            }
        }
    }

    /// <summary>
    /// Only Android cancels anything; the iPhone branch is empty.
    /// </summary>
    public static void RemoveNotification(int iID)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            PluginManager.CancelLocalNotification(iID);
        }
    }

    // Music

    public static bool IsMusicPlaying()
    {
		// Reports false on every platform other than iPhone.
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			return _IsMusicPlaying();
        return false;
    }

    /// <summary>
    /// On platforms other than iPhone this and OpenCamera do nothing.
    /// </summary>
    public static void OpenPhotoLibrary()
    {
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			 _OpenPhotoLibrary();
    }

    public static void OpenCamera()
    {
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			 _OpenCamera();
    }

    public static bool IsPhotoLibraryAvailable()
    {
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			return _IsPhotoLibraryAvailable();
        // Off iPhone the photo library, and the camera in IsCameraAvailable, always report as
        // unavailable.
        return false;
    }

    public static bool IsCameraAvailable()
    {
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			return _IsCameraAvailable();
        return false;
    }
};
