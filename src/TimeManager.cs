/*
 * Keeps a game clock based on server time. Start records the local start time and requests the
 * server date, and Update polls that request, retrying on a transport or parse error until the
 * timestamp is read. getCurrDateTime adds local elapsed time to the server time. The other members
 * convert between yyyyMMddHHmmss strings, seconds and localised day, hour and minute text whose
 * unit words GetText loads.
 */
using UnityEngine;
using System;
using System.Xml;

[System.Serializable]
public class TimeManager
{
    static public TimeManager		shared		= null;

    System.DateTime	cClientStartUpTime_;
	System.DateTime	cServerStartUpTime_;

    public bool bServerTimeLoaded_;
    WWW pServerTimeRequest_;

	string sDay_;
	string sTime_;
	string sMin_;
	string sSec_;	

    public TimeManager ()
	{	}
	
	public void Awake ()
	{	
		shared = this;
	}

	public void Start ()
	{	
		GetText();

        cClientStartUpTime_ = System.DateTime.Now;
        loadServerTime();
	}
	
	public void GetText()
	{
		sDay_ = GUIManager.GetText("time_day");
		sTime_ = GUIManager.GetText("time_time");
		sMin_ = GUIManager.GetText("time_min");
		sSec_ = GUIManager.GetText("time_sec");
	}

    public void loadServerTime()
    {
        pServerTimeRequest_ = new WWW(LoadingManager.sServerURL_+"getserverdate.aspx");
    }

    public void Update()
    {
        if (bServerTimeLoaded_ == false)
        {
            if (pServerTimeRequest_.isDone == true)
            {
                // Any error, in the download or in reading the date, starts a fresh request, so
                // polling continues until a date is parsed.
                if (string.IsNullOrEmpty(pServerTimeRequest_.error) == false)
                {
                    loadServerTime();
                    return;
                }
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(pServerTimeRequest_.text);
                    string sTime = doc["J9Aqua"]["ServerDate"].Attributes["DBDate"].Value;
                    cServerStartUpTime_ = DateTime.ParseExact(sTime, "yyyyMMddHHmmss", null);
                    bServerTimeLoaded_ = true;
                }
                catch (Exception)
                {
                    loadServerTime();
                }
            }
        }
    }

    public System.DateTime getCurrDateTime()
	{
		// Server time plus local time since Start: a server time of 12:00:00 with 90 seconds
		// elapsed gives 12:01:30. Until bServerTimeLoaded_ is true, the base is default(DateTime).
		return cServerStartUpTime_.Add( System.DateTime.Now - cClientStartUpTime_ );
	}

    public float getTimeSpanFromTime(string sTime)
    {
        // Empty and the getNoneTime sentinel give 0 seconds; any other string must match
        // yyyyMMddHHmmss or ParseExact throws.
        if (sTime == string.Empty || sTime == getNoneTime())
        {
            return 0.0f;
        }
        return (float)(getCurrDateTime() - System.DateTime.ParseExact(sTime, "yyyyMMddHHmmss", null)).TotalSeconds;
    }

	public string getCurrTimeString()
	{
		System.DateTime cTime = getCurrDateTime();
		return cTime.ToString("yyyyMMddHHmmss");
	}

    public string getTimeFromTimeSpan( float fTime )
    {
        System.TimeSpan cTimeSpan = System.TimeSpan.FromSeconds( fTime );
        // Turns seconds ago into a timestamp: 3600 gives the current server time minus one hour.
        return (getCurrDateTime()-cTimeSpan).ToString("yyyyMMddHHmmss");
    }

    public string getDateTimeFromTimeSpan( float fTime )
    {
        System.TimeSpan cTimeSpan = System.TimeSpan.FromSeconds( fTime );
        return (getCurrDateTime()-cTimeSpan).ToString();
    }
	

    public string getNoneTime()
    {
        return "20110101000000";
    }

    public string getNoneDateTime()
    {
        return "2011/01/01";
    }
	
	public string getTimeDDHHMM( float fTime )
	{
        // Whole seconds split into days, hours and minutes, with seconds dropped: 90061 gives 1
        // day, 1 hour and 1 minute.
        int iSec = (int)fTime;
		int iMin = iSec / 60;
		int iHour = iMin / 60;
		int iDay = iHour / 24;
		
		iMin = iMin - iHour*60;
		iHour = iHour - iDay*24;

		string sRet = string.Empty;

		if (iDay > 0)
		{
			sRet = sRet + iDay.ToString("##") + sDay_;
		}

		if (iHour > 0)
		{
			sRet = sRet + iHour.ToString("##") + sTime_ + " ";
		}
		
		if (iMin > 0)
		{
			sRet = sRet + iMin.ToString("##") + sMin_;
		}
		else 
		{
			if (iDay < 0 && iHour < 0)
			{
				sRet = sRet + iMin.ToString("##") + sMin_;
			}
		}
		
		return sRet;
	}
	
	public string getTimeToString( float fTime )
	{
        int iSec = (int)fTime;
		
		// Under a minute shows seconds only. From a day upward it shows days and hours; otherwise
		// hours and minutes, so 3720 gives 1 hour and 2 minutes.
		if (iSec < 60)
		{
			return iSec.ToString()+sSec_;
		}

		int iMin = iSec / 60;
		int iHour = iMin / 60;
		int iDay = iHour / 24;
		
		iMin = iMin - iHour*60;
		iHour = iHour - iDay*24;

		string sRet = string.Empty;

		if (iDay > 0)
		{
			if (iDay > 0)
			{
				sRet = sRet + iDay.ToString() + sDay_ + " ";
			}
			
			if (iHour > 0)
			{
				sRet = sRet + iHour.ToString() + sTime_ + " ";
			}
		}
		else
		{	
			if (iHour > 0)
			{
				sRet = sRet + iHour.ToString() + sTime_ + " ";
			}
			
			if (iMin > 0)
			{
				sRet = sRet + iMin.ToString() + sMin_;
			}
		}

		return sRet;
	}
	
	public void multToTimeFlowSpeed( float fMult )
	{
		// Each call multiplies the time scale, and a call made at 64 or more resets it to 1. With
		// a factor of 2 it goes 1, 2, 4 … 64, then back to 1.
		if (Time.timeScale >= 64.0f)
		{
			Time.timeScale = 1.0f;
		}
		else
		{
			Time.timeScale = Time.timeScale*fMult;
		}
	}
}
