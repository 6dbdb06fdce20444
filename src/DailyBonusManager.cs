/*
 * Grants a once-per-day login reward and shows it in a modal window. Update calls getDailyData
 * every frame. That method waits for the player, stat, time and quest managers, then compares the
 * current server date with the stored "date" stat and advances a 30-day "daycount" cycle. It also
 * reads today's and tomorrow's rewards from an XML player pref into DailyBonus objects and applies
 * today's. bIsLoadingCompleted_ limits this to once per activation. showWindow loads the styles,
 * OnGUI draws windowDaily, and the OK button calls hideWindow, which releases styles and images
 * and deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class DailyBonusManager : MonoBehaviour
{
	/// <summary>
	/// Set once today's check has run; getDailyData returns early while it is true, and OnGUI draws
	/// only when it is set.
	/// </summary>
	public bool bIsLoadingCompleted_ = false;
	
	/// <summary>
	/// Five screen rects, one for each bubble in the row of days drawn by windowDaily.
	/// </summary>
	private ArrayList		arrBubbleIconRects_;
	
	private DailyBonus		pCurrDailyBonus_;
	private DailyBonus		pNextDailyBonus_;
	/// <summary>
	/// Zero-based position, 0 to 4, of today's bubble in the row of five.
	/// </summary>
	private int				iBubbleIconIndex_;
	/// <summary>
	/// Day number printed on the first bubble; the row shows this day and the four after it.
	/// </summary>
	private int				iShownFirstDay_;
	
	private UIStyle			texAlpha_;
	private UIStyle			texShade_;
	private UIStyle			texDailyBG_;
	private UIStyle			texBubbleOn_;
	private UIStyle			gsbDailyOK_;
	private UIStyle			gslML20_;
	private UIStyle			gslML40_;
	private UIStyle			gslMC40_;
	private UIStyle			gslMR60_;
	
	private Rect			rFullScreen_;
	private Rect			rDailyBG_;
	private Rect			rBigIconDailyBonus_;
	private Rect			rSmallIconDailyBonus_;

	
	public static DailyBonusManager shared = null;
	
	public bool				bIsShowWindow_ = false;
	
	private void Awake()
	{
		shared = this;
	}
	
	private void Start()
	{
		rFullScreen_		= new Rect(0, 0, Screen.width, Screen.height);
		// The offsets are minus half the panel's 594 by 590 size.
		rDailyBG_			= GUIManager.GetRectAResize(-297, -295, 594, 590, Anchor.eMC);
		rBigIconDailyBonus_ = GUIManager.GetRectAResize(217, 198, 153, 153, Anchor.eUL);
		rSmallIconDailyBonus_ = GUIManager.GetRectAResize(287, 381, 60, 60, Anchor.eUL);

		initDailyRectsData();
		initGUIs();
	}
	
	private void Update()
	{
		getDailyData();
	}
	
	private void OnGUI()
	{
		// Nothing is drawn until getDailyData has finished and showWindow has set the flag.
		if(bIsShowWindow_ && bIsLoadingCompleted_)
			GUI.Window(999, rFullScreen_, windowDaily, string.Empty, texShade_.guiStyle);
	}
	
	private void getXmlData(int iCurrDay, int iNextDay)
	{
		// Expects a DailyBonuss root whose children each carry a day attribute; empty or missing
		// text leaves both bonus fields as they were.
		string xmlText = LoadingManager.GetPlayerPrefString("dailyBonusData");
		
		if (xmlText != null && xmlText != string.Empty)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xmlText);

			XmlNode root  = doc["DailyBonuss"];
			foreach (XmlNode xmlNode in root)
			{
				int iDay = int.Parse(xmlNode.Attributes["day"].Value);
				// Only children whose day equals today's or tomorrow's number are parsed and get
				// their images loaded; if none matches, that field keeps its previous value.
				if(iDay == iCurrDay)
				{
					pCurrDailyBonus_ = new DailyBonus(xmlNode);
					pCurrDailyBonus_.loadIamge();
				}
				else if(iDay == iNextDay)
				{
					pNextDailyBonus_ = new DailyBonus(xmlNode);
					pNextDailyBonus_.loadIamge();
				}
			}
		}
	}
	
	public void showDailyWindow()
	{
		getDailyData();
	}
	
	/// <summary>
	/// Runs every frame from Update, so the guard returns until all managers are ready and again
	/// after the first completed pass.
	/// </summary>
	private void getDailyData()
	{
		if (!PlayerManager.shared.bIsLoadingCompleted_ ||
			!StatManager.shared.bIsLoadingCompleted_ ||
			TimeManager.shared == null ||
			bIsLoadingCompleted_ == true ||
			QuestManager.shared.bTutorialComplete_ == false)
			return;

		System.DateTime datNow = TimeManager.shared.getCurrDateTime();
		System.DateTime datLast;
		
		// The stat holds the last visit as an eight-digit yyyyMMdd integer split by division;
		// values at or below 20000000, such as zero on a first run, are treated as today and give
		// a zero span.
		int lastDateNum = StatManager.shared.getStatValue("date");
		
		if (lastDateNum > 20000000)
		{
			int year = lastDateNum/10000;
			int month = (lastDateNum%10000)/100;
			int day = (lastDateNum%100);
			
			datLast = new System.DateTime(year,month,day);
		}
		else
		{
			datLast = datNow;
		}
		
		System.TimeSpan span = datNow-datLast;

		// Today is stored before the span is examined, so a later pass on the same day takes the
		// zero-day branch.
		StatManager.shared.setStatValue("date", int.Parse(datNow.ToString("yyyyMMdd")));
		
		// Same day: no reward and no window; the object deactivates itself straight away.
		if(span.Days == 0)
		{
			PlayerManager.shared.updatePlayerInfo();
			bIsLoadingCompleted_ = true;
			deactivate();
			return;
		}
		else
		{
			// daycount stores the previous day number minus one. For example, a stored 4 gives 5;
			// a one-day gap makes it 6 and stores 5. From a stored 29, 30 becomes 31, wraps to 1
			// and stores 0. A gap of more than one day restarts at 1.
			int iCurrDay = StatManager.shared.getStatValue("daycount") + 1;
					
			if(span.Days == 1)	{ iCurrDay++; if(iCurrDay == 31) iCurrDay = 1;}
			else if(span.Days > 1)	iCurrDay = 1;

			StatManager.shared.setStatValue("daycount", (iCurrDay - 1));
			
			if(iCurrDay == 31) iCurrDay = 1;			
			// Tomorrow wraps the same way, so day 30 previews day 1.
			int iNextDay = iCurrDay + 1;
			if(iNextDay == 31) iNextDay = 1;	
			
			getXmlData(iCurrDay, iNextDay);
			
			if(pCurrDailyBonus_ != null)
				pCurrDailyBonus_.getBonus();
			else
				print("bonus is nill");

			// For day 7, the index is 6 % 5 = 1 and the first shown day is (6 / 5) * 5 + 1 = 6, so
			// bubbles 6 to 10 appear with the second highlighted.
			iBubbleIconIndex_ = (iCurrDay - 1) % 5;
			iShownFirstDay_ = ((iCurrDay - 1) / 5) * 5 + 1;
				
			bIsLoadingCompleted_ = true;

			showWindow();
		}
	}

	/// <summary>
	/// Bubble positions from left to right; windowDaily pairs the n-th rect with day
	/// iShownFirstDay_ + n.
	/// </summary>
	private void initDailyRectsData()
	{
		arrBubbleIconRects_ = new ArrayList();
		
		arrBubbleIconRects_.Add(GUIManager.GetRectAResize(90, 180, 87, 86, Anchor.eUL));
		arrBubbleIconRects_.Add(GUIManager.GetRectAResize(156, 118, 87, 86, Anchor.eUL));
		arrBubbleIconRects_.Add(GUIManager.GetRectAResize(250, 97, 87, 86, Anchor.eUL));
		arrBubbleIconRects_.Add(GUIManager.GetRectAResize(335, 118, 87, 86, Anchor.eUL));
		arrBubbleIconRects_.Add(GUIManager.GetRectAResize(394, 179, 87, 86, Anchor.eUL));
		
	}
	
	private void initGUIs()
	{
		// Styles are only looked up here; loadGUIs and releaseGUIs load and free their content
		// around each showing of the window.
		texAlpha_ = GUIManager.shared.getUIStyle("daily_texAlpha_");
		texShade_ = GUIManager.shared.getUIStyle("daily_texShade_");
		texDailyBG_ = GUIManager.shared.getUIStyle("daily_texDailyBG_");
		texBubbleOn_ = GUIManager.shared.getUIStyle("daily_texBubbleOn_");
		gsbDailyOK_ = GUIManager.shared.getUIStyle("daily_gsbDailyOK_");
		gslML20_ = GUIManager.shared.getUIStyle("daily_gslML20_");
		gslML40_ = GUIManager.shared.getUIStyle("daily_gslML40_");
		gslMC40_ = GUIManager.shared.getUIStyle("daily_gslMC40_");
		gslMR60_ = GUIManager.shared.getUIStyle("daily_gslMR60_");
	}
	
	private void loadGUIs()
	{
		texAlpha_.load();
		texShade_.load();
		texDailyBG_.load();
		texBubbleOn_.load();
		gsbDailyOK_.load();
		gslML20_.load();
		gslML40_.load();
		gslMC40_.load();
		gslMR60_.load();
	}
	
	private void releaseGUIs()
	{
		texAlpha_.release();
		texShade_.release();
		texDailyBG_.release();
		texBubbleOn_.release();
		gsbDailyOK_.release();
		gslML20_.release();
		gslML40_.release();
		gslMC40_.release();
		gslMR60_.release();
		
		// The next bonus must be non-null here. A missing entry for tomorrow throws when the window closes.
		if(pCurrDailyBonus_ != null)
			pCurrDailyBonus_.releaseImage();
		pCurrDailyBonus_ = null;
		
		pNextDailyBonus_.releaseImage();
		pNextDailyBonus_ = null;
	}	
	
	private void windowDaily(int iWindowID)
	{
		// Inside the group, style rects and icon rects are relative to the panel's corner.
		GUI.BeginGroup(rDailyBG_);
		
		GUI.Box(texDailyBG_.rect, string.Empty, texDailyBG_.guiStyle);
		
		int i = 0;
		foreach (Rect rect in arrBubbleIconRects_)
		{
		    if(i == iBubbleIconIndex_)
				GUI.Box(rect, string.Empty, texBubbleOn_.guiStyle);
	
			int ii = iShownFirstDay_ + i;
			
			Rect rrr = rect;
			// Day numbers sit 4 pixels above their bubble's rect.
			rrr.y -= 4;
			
			GUI.Label(rrr, ii.ToString(), gslMC40_.guiStyle);			

			i++;
		}
		
		if(pCurrDailyBonus_ != null)
		{
			GUI.Label(gslMR60_.rect, pCurrDailyBonus_.sHead_, gslMR60_.guiStyle);
			GUI.Label(gslML40_.rect, pCurrDailyBonus_.sTail_, gslML40_.guiStyle);
			GUI.DrawTexture(rBigIconDailyBonus_, pCurrDailyBonus_.pImage_);
		}
		
		GUI.Label(gslML20_.rect, pNextDailyBonus_.sHead_ + " " + pNextDailyBonus_.sTail_, gslML20_.guiStyle);
		GUI.DrawTexture(rSmallIconDailyBonus_, pNextDailyBonus_.pImage_);

		if(GUI.Button(gsbDailyOK_.rect, string.Empty, gsbDailyOK_.guiStyle))
			hideWindow();
			
		GUI.EndGroup();
		
		// Drawn after the panel and covering the full screen with the alpha style; its click
		// result is not used.
		GUI.Button(rFullScreen_, string.Empty, texAlpha_.guiStyle);
	}
	
    public void showWindow()
    {
        bIsShowWindow_ = true;
		loadGUIs();
    }
    
	public void hideWindow()
	{
		bIsShowWindow_ = false;
		releaseGUIs();
		
		deactivate();
	}
	
    public bool isOpened()
    {
        return bIsShowWindow_;
    }
	
    public void deactivate()
    {
        // After this, Update and OnGUI stop running until activate is called.
        this.gameObject.SetActive(false);	
		
		AquaringManager.UnloadUnusedResources();
    }
    
    public void activate()
    {
    	// Clearing the flag lets the next Update run the daily check again.
    	bIsLoadingCompleted_ = false;
        this.gameObject.SetActive(true);	
    }
}

public class DailyBonus
{
	public int		iQuantity_		= 0;
	
	public string	sKey_			= null;
	public string	sHead_			= null;
	public string	sTail_			= null;
	public string	sImageName_		= null;
	
	public Texture pImage_		= null;
	
	/// <summary>
	/// Reads the quantity and reward attributes. Coin, exp and ring rewards show the quantity and
	/// the reward name. Any other reward is treated as food: "2xSpeedFood" drops its last four
	/// characters to give key "2xSpeed" and image "daily_bonus_gift_food_2xSpeed". The label then
	/// loses "2x", is lowercased to "speed", and is renamed "fast".
	/// </summary>
	public DailyBonus(XmlNode xmlNode)
	{
		iQuantity_ = int.Parse(xmlNode.Attributes["quantity"].Value);

		string sReward = xmlNode.Attributes["reward"].Value;
		
		if(sReward == "coin" || sReward == "exp" || sReward == "ring")
		{
			sHead_ = iQuantity_.ToString();
			sTail_ = sReward;
			sImageName_ = "daily_bonus_gift_" + sTail_;
		}
		else
		{
			sHead_ = sReward.Substring(0, sReward.Length - 4);
			sTail_ = "food";
			sKey_ = sHead_;
			
			sImageName_ = "daily_bonus_gift_" + sTail_ + "_" + sKey_;
			
			sHead_ = sHead_.Replace("2x", string.Empty);
			sHead_ = sHead_.ToLower();
			
			if(sHead_ == "basic")
				sHead_ = "small";
			else if(sHead_ == "speed")
				sHead_ = "fast";
		}
	}
	
	/// <summary>
	/// Food rewards look up the food data by appending "Food" back onto the key, reversing the trim
	/// done in the constructor.
	/// </summary>
	public void getBonus()
	{
		if(sTail_ == "coin")
			PlayerManager.shared.updatePlayerInfosDontUpdate(iQuantity_, 0, 0, 0, 0, false);
		else if(sTail_ == "ring")
			PlayerManager.shared.updatePlayerInfosDontUpdate(0, iQuantity_, 0, 0, 0, false);
		else if(sTail_ == "exp")
			PlayerManager.shared.updatePlayerInfosDontUpdate(0, 0, iQuantity_, 0, 0, false);
		else
		{
			FoodData pFoodData = PlayerManager.GetFoodData(sKey_ + "Food");
			PlayerManager.shared.addFood(pFoodData);
		}
		
		PlayerManager.shared.updatePlayerInfo();
	}
	
	public void loadIamge()
	{
		Debug.Log(sImageName_);
		
		// The path is GUI/daily/ plus the name built in the constructor; DataManager.GetResource
		// checks the asset bundle before Resources.
		pImage_ = (Texture)DataManager.GetResource("GUI/daily/" + sImageName_, typeof(Texture));
	}
	
	public void releaseImage()
	{
		pImage_ = null;
	}
}
