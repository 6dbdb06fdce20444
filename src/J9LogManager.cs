/*
 * Sends gameplay log events as HTTP form posts and keeps one instance alive across scene loads.
 * Start gathers device details and a player ID once. sendLog builds a form from these and the
 * event values and starts a WWW request, and Update drops requests that have finished.
 */
using System.Collections;
using System;
using System.Security.Cryptography;
using UnityEngine;

    public class J9LogManager : MonoBehaviour {
        public static J9LogManager shared;
        public ArrayList pRequests_ = new ArrayList();
        public ArrayList pRemoves_ = new ArrayList();
        public string sLogURL_ = "http://203.0.113.10:10081/j9adpop/procAppLog.aspx";
        public float fCheckTime_;
        public String iOSGameID;
        public String AndroidGameID;

        public ArrayList pLogArray = new ArrayList();

        public J9LogManager() {

        }
        
        private void Awake() {
            // The first instance survives scene loads; any later one is destroyed at once and
            // returns before other setup.
            if (shared == null) {
                shared = this;
                DontDestroyOnLoad(gameObject);
            } else {
                DestroyImmediate(gameObject);
                return;
            }
            useGUILayout = false;
        }

        public string sPlayerID_;

        public String sUDID_;
        public String sGameID_;
        public String sOS_;
        public String sOSVersion_;
        public String sDeviceName_;

        void Start() {
            // All platforms other than Android use the iOS game ID.
            if(Application.platform == RuntimePlatform.IPhonePlayer) 
                sGameID_ = iOSGameID;
            else if(Application.platform == RuntimePlatform.Android) 
                sGameID_ = AndroidGameID;
            else sGameID_ = iOSGameID;

            sUDID_ = Plugin.GetUDID();
            sOS_ = SystemInfo.operatingSystem;

            // Splits at the first digit: "iOS 6.1" gives version "6.1" and name "iOS", because the
            // character before the digit is dropped.
            char[] cSeps = {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9'};
            int iIndex = sOS_.IndexOfAny(cSeps);
            sOSVersion_ = sOS_.Substring(iIndex);
            sOS_ = sOS_.Substring(0, iIndex-1);
            sDeviceName_ = Plugin.GetDeviceKind();

            sOS_ = sOS_.Replace(" ", string.Empty);
            sOSVersion_ = sOSVersion_.Replace(" ", string.Empty);
            sDeviceName_ = sDeviceName_.Replace(" ", string.Empty);

            // A player ID set beforehand wins; otherwise the login ID is used, then the device
            // UDID.
            if (sPlayerID_ == null || sPlayerID_ == string.Empty) {
                sPlayerID_ = LoginManager.shared.GetID();

                if (sPlayerID_ == null || sPlayerID_ == string.Empty) {
                    sPlayerID_ = Plugin.GetUDID();
                }
            }
        }

        void Update() {
            fCheckTime_ += Time.deltaTime;
            // fCheckTime_ is never reset, so after 10 seconds this sweep runs every frame.
            if (fCheckTime_ > 10) {
                // Removes through a copy so pRequests_ is not changed while it is being
                // enumerated.
                pRemoves_.AddRange(pRequests_);
                foreach (WWW w in pRemoves_) {
                    if (w.isDone) {
                        print("done : " + w.url);
                        pRequests_.Remove(w);
                    }
                }
                pRemoves_.Clear();
            }
        }

        public void sendLog(J9LogType iType, string sContentID, int iVal1, int iVal2, int iVal3, 
            int iVal4 = 0, int iVal5 = 0, String sVal1 = null, String sVal2 = null, String sVal3 = null) {
            WWWForm form = new WWWForm();
            if(Application.platform == RuntimePlatform.IPhonePlayer) {
                // On iPhone, "a_b_c" also adds dep1=a, dep2=b and dep3=c.
                String[] contentids = sContentID.Split('_');
                for (int i = 0; i < contentids.Length; ++i) {
                    form.AddField("dep" + (i+1), contentids[i]);
                }
            }
            form.AddField("contentid", sContentID);
            form.AddField("type", ((int)iType).ToString());
            form.AddField("val1", sGameID_);
            form.AddField("val2", sPlayerID_);
            form.AddField("val3", sUDID_);
            form.AddField("val4", sOS_);
            form.AddField("val5", sOSVersion_);
            form.AddField("val6", sDeviceName_);
            // The integer fields are always sent, 0 by default; the string fields are only sent
            // when they are not empty.
            form.AddField("ival1", iVal1.ToString());
            form.AddField("ival2", iVal2.ToString());
            form.AddField("ival3", iVal3.ToString());
            form.AddField("ival4", iVal4.ToString());
            form.AddField("ival5", iVal5.ToString());
            
            if(!String.IsNullOrEmpty(sVal1))
                form.AddField("sval1", sVal1);
            if(!String.IsNullOrEmpty(sVal2))
                form.AddField("sval2", sVal2);
            if(!String.IsNullOrEmpty(sVal3))
                form.AddField("sval3", sVal3);

            // The WWW request starts when it is built and is kept so Update can drop it when it is
            // done.
            pRequests_.Add(new WWW(sLogURL_, form));
        }

        public void setPlayerID(string sID) {
            // This writes to the shared instance, whichever instance it is called on.
            shared.sPlayerID_ = sID;
        }
}
