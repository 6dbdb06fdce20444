/*
 * Sends a message through a static method of an Android Java class when running on Android; on iOS
 * and other platforms the call does nothing. Each send creates the class handle anew.
 */
using UnityEngine;


public class KakaoPlugin : MonoBehaviour
{
    public static AndroidJavaClass kakaoClass;

    void Awake()
    {
        this.useGUILayout = false;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public static void SendKakaoMessage(string title, string msg, string iosUrl, string andUrl, string exeUrl)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            kakaoClass = new AndroidJavaClass("com.elranor.kakaolink.KakaoLinkActivity");
            // Arguments go to the Java method in this order: message, Android URL, the literal
            // "a", then title.
            kakaoClass.CallStatic("sendMsg", msg, andUrl, "a", title);
        }
    }
}
