/*
 * Loads quest and tutorial-button definitions from XML strings kept in player prefs, then restores
 * sub-quest progress and reward/achieved flags from two positional strings held by PlayerManager;
 * getQuestString and getRewardString write them back in the same layout. Update does nothing until
 * the Stat, Player and Data managers report loading done, then runs loadQuests once, rebuilds the
 * active-quest list whenever setNeedToUpdate has raised the dirty flag, and advances reward star
 * effects and scrolling. Draw shows the current tutorial step if there is one, otherwise the quest
 * list window or a single reward popup. While a tutorial step is active, other UI asks actableGUI
 * before acting, and only the control named by the current sequence is let through and advances
 * the tutorial. Awake must set shared and Start must fetch the styles before drawing, and
 * showQuestMainWindow builds the list rects the window draws with.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

[System.Serializable]
public class QuestManager
{
	/// <summary>
	/// Set only by loadQuests, so Update loads the quest data a single time.
	/// </summary>
	public bool bIsLoadingCompleted_ = false;
	
	/// <summary>
	/// Chooses in Draw between the quest list window and the reward popup, and is one of the checks
	/// in IsThereNoPopup.
	/// </summary>
	public bool bIsShowingQuestWindow_ = false;
	
	/// <summary>
	/// Quests keyed by sName_; pQuests_ holds the same quests in XML order, and that order defines
	/// the positions in both saved progress strings.
	/// </summary>
	public Dictionary<string, Quest> pDicQuests_ = new Dictionary<string, Quest>();
	public List<Quest> pQuests_ = new List<Quest>();
	/// <summary>
	/// Tutorial pointer targets keyed by sID_, looked up with the current sequence's sButton_ when
	/// drawing the finger.
	/// </summary>
	public Dictionary<string, QButton> pDicButtons_ = new Dictionary<string, QButton>();
	public List<QButton> pListButtons_ = new List<QButton>();
	
	/// <summary>
	/// Quests whose bForce_ is set, in XML order; checkTutorial walks them to find the first
	/// unfinished one.
	/// </summary>
	public List<Quest> pTutorials_ = new List<Quest>();
	
	public QuestWindowPhase iPhase_ = QuestWindowPhase.eHideQuestMainWindow;				
	/// <summary>
	/// Cap on pActivatedQuests_, replaced by the Quests element's maxactive attribute when quest
	/// data loads.
	/// </summary>
	public int				iMaxActiveQuests_	= 5;
		
	/// <summary>
	/// Rebuilt by updateActivatedQuests in pQuests_ order; its names form the second token of
	/// getQuestString and its first entry becomes the tutorial while the tutorial is unfinished.
	/// </summary>
	public List<Quest> 		pActivatedQuests_	= new List<Quest>();
	
	/// <summary>
	/// One-entry cache used by getTutorialImage; its name field holds the requested key.
	/// </summary>
	private Texture2D pTutorialImg_ = null;
	public WWW pTutorialImgRequest_ = null; 
	private AssetBundle pTutorialAsset_ = null;
	
	/// <summary>
	/// Object whose material shows text-style tutorial images; enableTextBoard and disableTextBoard
	/// require it to be assigned.
	/// </summary>
	public GameObject pTextBoard_ = null;
	
	/// <summary>
	/// Sized from Screen at construction time and not recomputed afterwards.
	/// </summary>
	private Rect rFullScreen_ = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
	public Vector2 vScrollPos_ = new Vector2(0.0f, 0.0f);
	
	private UIStyle texWindowBG_;
	private UIStyle texWindowBGTitle_;	
	
	private UIStyle texWindowSubURect_;
	private UIStyle texWindowSubMRect_;
	private UIStyle texWindowSubLRect_;
	private UIStyle texNoneQuest_;
		
	private UIStyle texMainIconFish_;
	private UIStyle texMainIconBreed_;
	private UIStyle texMainIconDeco_;
	private UIStyle texMainIconEtc_;
	private UIStyle texMainIconSocial_;
	
	private UIStyle texIconCoin_;
	private UIStyle texIconCash_;
	private UIStyle texIconExp_;
	private UIStyle texIconReward_;
		
	private UIStyle gsbClose_;
	private UIStyle gsbReward_;
	private UIStyle gsbLink_;
	
	private Rect rScrollView_;
	private Rect rScrollQuestList_;
	private Rect rShowAndHideRight_;
	
	public UIStyle gsfQuestScript_;
	public UIStyle pQuestRewardBG_;
	public UIStyle pQuestRewardText_;
	
	private Rect rQuestTitleLabel_;
	private Rect rQuestInfoLabel_;
	private Rect rSubQuestTitleLabel_;
	private Rect rRewardIconLabel_;
	
	private Rect pMainBtnRect_;
	
	public Rect pSelfRewardBtnRect_;
	public Rect rTutoRewardIconLabel_;
	
	public UIStyle gslTutoHead_;
	public UIStyle texTutoHeadBG_;
	public UIStyle pNext_;
	public UIStyle pCenterText_;
	public UIStyle pBackground_;
	/// <summary>
	/// Reference rectangle used to place the finger when a QButton has bUseRefRect_ set.
	/// </summary>
	public Rect rArrowRectRef_;
	
	public float fTempPos_;
	public bool bIsAccelOn_;
	
	/// <summary>
	/// When non-null, Draw renders the tutorial instead of the quest UI and actableGUI starts
	/// filtering input.
	/// </summary>
	public Quest pCurrTutorial_ = null;
	/// <summary>
	/// Replaced in checkTutorial by the name of the last tutorial quest.
	/// </summary>
	public string sLastTutoID_ = "t_8";
	public bool bTutorialComplete_ = false;
	/// <summary>
	/// Last button the tutorial finger pointed at; isCurrentQuestButton compares against it.
	/// </summary>
	public QButton pQButton_ = null;
	
	private Texture	texFinger_ = null;
	
	/// <summary>
	/// Replaced in initGUIs with a position scaled by GetX2/GetY2; the 166x153 size stays unscaled.
	/// </summary>
	private Rect cFishRect_ = new Rect(178.0f, 331.0f, 166.0f, 153.0f);	
	private Texture	texFish_ = null;
	
	public Texture2D pEffectStarL_ = null;
	public Texture2D pEffectStarS_ = null;
	
	/// <summary>
	/// Holds EffectStar objects added by showRewardEffect and removed once their update returns
	/// false.
	/// </summary>
	public ArrayList pEffectStars_ = new ArrayList();
	
	public static QuestManager shared = null;
	
	/// <summary>
	/// Scroll velocity passed by reference to UIView with vScrollPos_; both are zeroed by
	/// initScroll.
	/// </summary>
	private Vector2 vQuestScrollAccel_ = Vector2.zero;
		
	/// <summary>
	/// Publishes this instance as shared; the class itself calls shared.actableGUI, so this must
	/// run before any drawing.
	/// </summary>
	public void Awake()
	{
		shared = this;	
	}
	
	public void Start()
	{
		initGUIs();		
	}		
	
	/// <summary>
	/// Fetches every style by key and loads at once those the reward popup and tutorial overlay
	/// need; the quest-window styles are loaded later by loadGUIs when the window opens.
	/// </summary>
	public void initGUIs()
	{
		texWindowBG_ = GUIManager.shared.getUIStyle("s_pop_bg");
		texWindowBGTitle_ = GUIManager.shared.getUIStyle("quest_texWindowBGTitle_");	
		
		texWindowSubURect_ = GUIManager.shared.getUIStyle("quest_texWindowSubURect_");
		texWindowSubMRect_ = GUIManager.shared.getUIStyle("quest_texWindowSubMRect_");
		texWindowSubLRect_ = GUIManager.shared.getUIStyle("quest_texWindowSubLRect_");
		texNoneQuest_ = GUIManager.shared.getUIStyle("quest_texNoneQuest_");
		
		texMainIconFish_ = GUIManager.shared.getUIStyle("quest_texMainIconFish_");
		texMainIconBreed_ = GUIManager.shared.getUIStyle("quest_texMainIconBreed_");
		texMainIconDeco_ = GUIManager.shared.getUIStyle("quest_texMainIconDeco_");
		texMainIconEtc_ = GUIManager.shared.getUIStyle("quest_texMainIconEtc_");
		texMainIconSocial_ = GUIManager.shared.getUIStyle("quest_texMainIconSocial_");
		
		texIconCoin_ = GUIManager.shared.getUIStyle("quest_texIconCoin_");
		texIconCash_ = GUIManager.shared.getUIStyle("quest_texIconCash_");
		texIconExp_ = GUIManager.shared.getUIStyle("quest_texIconExp_");
		texIconReward_ = GUIManager.shared.getUIStyle("quest_texIconReward_");	
			
		gsbClose_ = GUIManager.shared.getUIStyle("s_btn_pop_close");
		gsbReward_ = GUIManager.shared.getUIStyle("quest_gsbReward_");
		gsbLink_ = GUIManager.shared.getUIStyle("quest_gsbLink_");
		
		gsfQuestScript_ = GUIManager.shared.getUIStyle("quest_gsfQuestScript_");
		
		texTutoHeadBG_ = GUIManager.shared.getUIStyle("quest_texTutoHeadBG_");
		gslTutoHead_ = GUIManager.shared.getUIStyle("quest_gslTutoHead_");
		pNext_ = GUIManager.shared.getUIStyle("s_tutorial_next");
		pCenterText_ = GUIManager.shared.getUIStyle("quest_centertext");
		pBackground_ = GUIManager.shared.getUIStyle("s_background");	
		
		// Reward button and icon label rectangles are resized for the screen from
		// upper-left-anchored base coordinates.
		pSelfRewardBtnRect_ = GUIManager.GetRectAResize(638.0f, 355.0f, 171.0f, 84.0f, Anchor.eUL);
		rTutoRewardIconLabel_ = GUIManager.GetRectAResize(0.0f, 0.0f, 100.0f, 42.0f, Anchor.eUL);
		pQuestRewardBG_ = GUIManager.shared.getUIStyle("s_quest_reward_bg");
		pQuestRewardText_ = GUIManager.shared.getUIStyle("s_quest_reward_text");
		
		pQuestRewardBG_.load();
		pQuestRewardText_.load();
		texIconCoin_.load();
		texIconCash_.load();
		texIconExp_.load();
		gsfQuestScript_.load();
		texTutoHeadBG_.load();
		gslTutoHead_.load();
		pNext_.load();
		pCenterText_.load();
		gsbReward_.load();
		pBackground_.load();
			
		texFinger_ = (Texture)DataManager.GetResource("GUI/common/finger2_94x102_10motion", typeof(Texture2D));	
		texFish_ = (Texture)DataManager.GetResource("GUI/common/nemo_normal_166x153_5frame", typeof(Texture2D));
			
		pEffectStarL_ = (Texture2D)DataManager.GetResource("GUI/effect/eff_star_L_124x124", typeof(Texture2D));
		pEffectStarS_ = (Texture2D)DataManager.GetResource("GUI/effect/eff_star_S_78x78", typeof(Texture2D));
		
		// Only the position is rescaled; width and height stay at the sprite frame size.
		cFishRect_ = new Rect(GUIManager.GetX2(178.0f), GUIManager.GetY2(275.0f), 
			166.0f, 153.0f);
		
		// Lets long tutorial text wrap inside the head label instead of running past it.
		gslTutoHead_.guiStyle.wordWrap = true;
	}
	
	/// <summary>
	/// Called from showQuestMainWindow; hideQuestMainWindow calls releaseGUIs to undo it.
	/// </summary>
	public void loadGUIs()
	{	
		texWindowBG_.load();
		texWindowBGTitle_.load();	
			
		texWindowSubURect_.load();
		texWindowSubMRect_.load();
		texWindowSubLRect_.load();
		texNoneQuest_.load();
		
		texMainIconFish_.load();
		texMainIconBreed_.load();
		texMainIconDeco_.load();
		texMainIconEtc_.load();
		texMainIconSocial_.load();
		
		texIconCoin_.load();
		texIconCash_.load();
		texIconExp_.load();
		texIconReward_.load();
		
		gsbClose_.load();
		gsbReward_.load();	
		gsbLink_.load();
	
		gsfQuestScript_.load();
	}
	
	public void releaseGUIs()
	{
		texWindowBG_.release();
		texWindowBGTitle_.release();	
			
		texWindowSubURect_.release();
		texWindowSubMRect_.release();
		texWindowSubLRect_.release();
		texNoneQuest_.release();
		
		texMainIconFish_.release();
		texMainIconBreed_.release();
		texMainIconDeco_.release();
		texMainIconEtc_.release();
		texMainIconSocial_.release();
		
		texIconCoin_.release();
		texIconCash_.release();
		texIconExp_.release();
		texIconReward_.release();
		
		gsbClose_.release();
		gsbReward_.release();
		gsbLink_.release();
	
		gsfQuestScript_.release();
	}
	
	/// <summary>
	/// Builds the saved progress string: each sub-quest's iCurrValue_ plus a comma, in pQuests_
	/// then pSubQuests_ order, then a space and each active quest's sName_ plus a comma. Two quests
	/// with sub-values 3 and 0,1 and only q1 active give "3,0,1, q1,". With no quests loaded,
	/// PlayerManager's stored string is returned as is, so saving before load keeps it.
	/// </summary>
	public string getQuestString()
	{
		if (pQuests_.Count == 0)
		{
			return PlayerManager.shared.sQuest_;	
		}
		
		string sList = string.Empty;
		foreach (Quest pQuest in pQuests_)
		{
			foreach (SubQuest pSubQuest in pQuest.pSubQuests_)
			{
				sList += pSubQuest.iCurrValue_.ToString() + ",";	
			}
		}
		
		string sActivated = " ";
		foreach (Quest pQuest in pActivatedQuests_)
		{
			sActivated += pQuest.sName_ + ",";	
		}
		
		string sQuest = sList + sActivated;
		return sQuest;
	}
	
	/// <summary>
	/// Marks every tutorial quest rewarded and its sub-quests skipped, and stores the "tutorial"
	/// stat as 1, which initQuestData checks on a later load to call this again with bUpdate false.
	/// With bUpdate true it also refreshes player info and empties the active list; the dirty flag
	/// makes the next Update rebuild it.
	/// </summary>
	private void skipTutorial(bool bUpdate)
	{
		foreach (Quest pQuest in pTutorials_)
		{
			pQuest.setRewarded();
			foreach (SubQuest pSubQuest in pQuest.pSubQuests_)
			{
				pSubQuest.skipTutorialSubQuest();
			}
		}
		
		StatManager.shared.setStatValue("tutorial", 1);
		pCurrTutorial_ = null;
		bTutorialComplete_ = true;
		
		if (bUpdate)
		{
			PlayerManager.shared.updatePlayerInfo();	
			
			pActivatedQuests_.Clear();
		}
		
		setNeedToUpdate();		
	}
	
	/// <summary>
	/// Two strings of one character per quest in pQuests_ order, rewarded flags then achieved
	/// flags, separated by a space. Three quests where the first is rewarded and achieved and the
	/// second only achieved give "100 110". Before quests load, the stored PlayerManager string is
	/// returned unchanged.
	/// </summary>
	public string getRewardString()
	{
		if (pDicQuests_ == null || pDicQuests_.Count == 0)
		{
			return PlayerManager.shared.sReward_;	
		}
		
		string sReward = string.Empty;
		foreach (Quest pQuest in pQuests_)
		{
			if (pQuest.bRewarded_)
                {
				sReward += "1";	
			}
			else
			{
				sReward += "0";	
			}
		}
		sReward += " ";
		
		foreach (Quest pQuest in pQuests_)
		{
			if (pQuest.bAchieved_)
			{
				sReward += "1";	
			}
			else
			{
				sReward += "0";	
			}
		}
		return sReward;	
	}
	
	/// <summary>
	/// True only when Plugin.GetDeviceKind returns one of the seven model strings listed.
	/// </summary>
	private bool isDeviceCheck()
	{
		string sModel = Plugin.GetDeviceKind();
		if (sModel == "iPhone 1G" || sModel == "iPhone 3G" || sModel == "iPhone 3GS" || 
			sModel == "iPod Touch 1G" || sModel == "iPod Touch 2G" || 
			sModel == "iPod Touch 3G" || sModel == "iPod Touch 4G")
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Parses the "questData" pref; with it missing or empty, the quest collections stay empty.
	/// Each child of Quests becomes a Quest with a 1-based index, and bForce_ quests also enter
	/// pTutorials_.
	/// </summary>
	private void initQuests()
	{
		string sQuestDataXML = LoadingManager.GetPlayerPrefString("questData");
		if (sQuestDataXML != null && sQuestDataXML != string.Empty)
		{
			XmlDocument pXMLDocument = new XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities.
			pXMLDocument.XmlResolver = null;
			pXMLDocument.LoadXml(sQuestDataXML);
			XmlNode pQuestsNode = pXMLDocument["Quests"];
			
			iMaxActiveQuests_ = XMLManager.iGetAttribute(pQuestsNode, "maxactive", 0);
			
			int num = 1;
			
			foreach (XmlNode node in pQuestsNode)
			{
				Quest pQuest = new Quest(node, num);
				if (pDicQuests_.ContainsKey(pQuest.sName_))
				{
					Debug.Log("already exist : " + pQuest.sName_ + " !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");	
				}
				
				pDicQuests_.Add(pQuest.sName_, pQuest);
				if (pQuest.bForce_)
				{
					pTutorials_.Add(pQuest);	
				}
				pQuests_.Add(pQuest);
				
				++num;
			}
		}
		
		// Prerequisite linking runs as a second pass, after every quest has been created and
		// added.
		foreach (Quest pQuest in pQuests_)
		{
			pQuest.linkPrevQuest();	
		}	
	}
	
	/// <summary>
	/// Parses the "buttonData" pref into pointer targets indexed both by sID_ and in list order.
	/// </summary>
	private void initQButtons()
	{
		string sButtonDataXML = LoadingManager.GetPlayerPrefString("buttonData");
		if (sButtonDataXML != null && sButtonDataXML != string.Empty)
		{
			XmlDocument pXMLDocument = new XmlDocument();
			pXMLDocument.XmlResolver = null;
			pXMLDocument.LoadXml(sButtonDataXML);
			XmlNode pQuestsNode = pXMLDocument["Buttons"];
			foreach (XmlNode node in pQuestsNode)
			{
				QButton pButton = new QButton(node);
				pDicButtons_.Add(pButton.sID_, pButton);			
				pListButtons_.Add(pButton);
			}
		}
	}
	
	/// <summary>
	/// Restores progress saved by getQuestString and getRewardString. Every "-1" substring becomes
	/// "0", then only the text before the first space is used, so the active-quest names are
	/// ignored here. "3,-1,2, q1," yields tokens 3,0,2 and a trailing empty one: three sub-quests
	/// get 3, 0 and 2, and a fourth would receive the empty token, fail to parse and be logged.
	/// </summary>
	private void initQuestData()
	{
		string sQuest = PlayerManager.shared.sQuest_;
		if (!GUIManager.IsNullString(sQuest))
		{
			sQuest = sQuest.Replace("-1", "0");
			
			string[] sTokensQuest = sQuest.Split(' ');
			
			string sList = string.Empty;
			if (sTokensQuest.Length > 0)
			{
				sList = sTokensQuest[0];
			}
			
			// A list without any comma is skipped entirely.
			if (!GUIManager.IsNullString(sList) && sList.Contains(","))
			{
				string[] sValues = sList.Split(',');
				int i = 0;
				int iValue = 0;
				foreach (Quest pQuest in pQuests_)
				{
					foreach (SubQuest pSubQuest in pQuest.pSubQuests_)
					{
						if (int.TryParse(sValues[i], out iValue))
						{
							pSubQuest.updateValue(iValue);	
						}
						else
						{
							Debug.Log("failed to parse sub quest value : " + pSubQuest.sTitle_ + " , " + sValues[i]);
						}			
						++i;
						// Both loops stop once the tokens run out, so sub-quests past the saved
						// count keep their current values.
						if (i == sValues.Length)
						{
							break;
						}
					}
					if (i == sValues.Length)
					{
						break;
					}
				}		
			}
		}
		
		string sReward = PlayerManager.shared.sReward_;
		if (!GUIManager.IsNullString(sReward))
		{
			string[] sTokensReward = sReward.Split(' ');
			
			string sListReward = string.Empty;
			string sListAchieved = string.Empty;
			if (sTokensReward.Length > 0)
			{
				sListReward = sTokensReward[0];
			}
			if (sTokensReward.Length > 1)
			{
				sListAchieved = sTokensReward[1];
			}
			
			// Positional flags; only '1' sets a flag, and quests past the end of a shorter string
			// are left untouched.
			if (!GUIManager.IsNullString(sListAchieved))
			{
				int i = 0;
				foreach (Quest pQuest in pQuests_)
				{
					if (i < sListAchieved.Length)
					{
						if (sListAchieved[i] == '1')
						{
							pQuest.setAchieved();	
						}
					}
					++i;
				}
			}
			
			if (!GUIManager.IsNullString(sListReward))
			{
				int i = 0;
				foreach (Quest pQuest in pQuests_)
				{
					if (i < sListReward.Length)
					{
						if (sListReward[i] == '1')
						{
							pQuest.setRewarded();	
						}
					}
					++i;
				}
			}
		}
		
		// A stored "tutorial" stat of 1 marks all tutorials done without touching player info or
		// the active list.
		if (StatManager.shared.getStatValue("tutorial") == 1)
		{
			skipTutorial(false);	
		}
		
		// The active list is rebuilt on the same Update call that ran the load.
		setNeedToUpdate();
	}
	
	/// <summary>
	/// Points pCurrTutorial_ at the first tutorial quest not yet complete and resets it; reaching
	/// "t_0" also clears all fish, food and decorations so the tutorial starts from an empty tank.
	/// If all are complete, setTutorialComplete clears the tutorial state; otherwise every tutorial
	/// quest is reset again.
	/// </summary>
	public void checkTutorial()
	{
		if (pTutorials_.Count > 0)
		{
			pCurrTutorial_ = pTutorials_[0];
			sLastTutoID_ = pTutorials_[pTutorials_.Count - 1].sName_;
		}

		bTutorialComplete_ = true;
		
		foreach (Quest pQuest in pTutorials_)
		{
			if (pQuest.didComplete())
			{
				continue;	
			}
			
			Debug.Log(pQuest.sName_);
			
			if (pQuest.sName_ == "t_0")
			{
				FishManager.shared.tutoReleaseAllFish();
				PlayerManager.shared.tutoReleaseAllFood();
				DecoManager.shared.tutoReleaseAllDeco();
			}
									
			pCurrTutorial_ = pQuest;
			pQuest.reset(true);							
			
			bTutorialComplete_ = false;
			
			Debug.Log("reset quest : " + pQuest.sName_);
				
			break;
		}
		
		if (bTutorialComplete_)
		{
			setTutorialComplete();	
		}
		else
		{
			foreach (Quest pQuest in pTutorials_)
			{
				pQuest.reset(true);
			}
		}
	}
	
	/// <summary>
	/// Order matters: definitions and buttons first, saved values next because they are matched by
	/// position in pQuests_, and the tutorial check last because it reads the restored completion
	/// state.
	/// </summary>
	private void loadQuests()
	{
		initQuests();
		initQButtons();
		initQuestData();
		checkTutorial();
		
		bIsLoadingCompleted_ = true;
	}
	
	/// <summary>
	/// Quest loading waits on these three managers because restore reads player strings, stats and
	/// data resources.
	/// </summary>
	private bool didPreprocessComplete()
	{
		return StatManager.shared.bIsLoadingCompleted_ && 
			PlayerManager.shared.bIsLoadingCompleted_ && 
				DataManager.shared.bIsLoadingCompleted_;
	}
	
	/// <summary>
	/// Each call waits for the prerequisite managers, loads once, handles a pending rebuild, then
	/// advances stars and scrolling.
	/// </summary>
	public void Update()
	{
		if (!didPreprocessComplete())
		{
			return;	
		}
		
		if (!bIsLoadingCompleted_)
		{
			loadQuests();	
		}
		
		if (bNeedToUpdate_)
		{
			updateActivatedQuests();
		}
		
		updateEffectStars();
		
		// Runs even while the window is hidden; rScrollView_ stays a zero rect until
		// showQuestMainWindow first sets it.
		UIView.UpdateScroll(rScrollView_, ref vScrollPos_, ref vQuestScrollAccel_, false);
	}
	
	private void initScroll()
	{
		vScrollPos_ = Vector2.zero;
		vQuestScrollAccel_ = Vector2.zero;
	}
	
	/// <summary>
	/// Finished stars are gathered first and removed afterwards, because removing from an ArrayList
	/// during foreach throws InvalidOperationException.
	/// </summary>
	private void updateEffectStars()
	{
		ArrayList removeList = new ArrayList();
		foreach (EffectStar pStar in pEffectStars_)
		{
			if (!pStar.update())
			{
				removeList.Add(pStar);	
			}
		}
		foreach (EffectStar pStar in removeList)
		{
			pEffectStars_.Remove(pStar);	
		}	
	}
	
	/// <summary>
	/// First runs checkQuest on every unlocked, unfinished quest within the player's level, visible
	/// or not; then rebuilds the active list from visible ones only, stopping once the cap is
	/// reached.
	/// </summary>
	public void updateActivatedQuests()
	{
		Debug.Log("updateActivatedQuests");
		
		foreach (Quest pQuest in pQuests_)
		{
			if (pQuest.didCompletePrevQuest() && !pQuest.didComplete() && pQuest.iLevel_ <= PlayerManager.shared.iLevel_)
			{
				pQuest.checkQuest();
			}
		}
		
		List<Quest> pOldActivatedQuests = new List<Quest>(pActivatedQuests_);
		
		pActivatedQuests_.Clear();		
		foreach (Quest pQuest in pQuests_)
		{
			if (pQuest.didCompletePrevQuest() && !pQuest.didComplete() && pQuest.bVisible_)
			{
				if (!pActivatedQuests_.Contains(pQuest) && pQuest.iLevel_ <= PlayerManager.shared.iLevel_)
				{
					pActivatedQuests_.Add(pQuest);	
				}
			}
			
			if (pActivatedQuests_.Count >= iMaxActiveQuests_)
			{
				break;
			}
		}
		
		// The notice blinks when the count changes or any quest is new: old [A,B] and new [A,C]
		// have equal counts, but C is new.
		if (pOldActivatedQuests.Count != pActivatedQuests_.Count)
		{
			setQuestButtonBlink();	
		}
		else
		{
			foreach (Quest pQuest in pActivatedQuests_)
			{
				if (!pOldActivatedQuests.Contains(pQuest))
				{
					setQuestButtonBlink();		
					break;
				}
			}
		}
		
		// While the tutorial is unfinished, the first active quest drives the tutorial overlay;
		// otherwise none does.
		if (!bTutorialComplete_ && pActivatedQuests_.Count > 0)
		{
			pCurrTutorial_ = pActivatedQuests_[0];	
		}
		else
		{
			pCurrTutorial_ = null;
		}
		bNeedToUpdate_ = false;
	}
	
	public void setQuestButtonBlink()
	{
		MenuManager.shared.enableQuestNotice();
	}
	
	/// <summary>
	/// Dirty flag raised by setNeedToUpdate and cleared at the end of updateActivatedQuests.
	/// </summary>
	public bool bNeedToUpdate_ = false;
	
	public void setNeedToUpdate()
	{
		bNeedToUpdate_ = true;
	}
	
	/// <summary>
	/// A current tutorial takes precedence over both the quest window and the reward popup; stars
	/// are drawn afterwards in every case.
	/// </summary>
	public void Draw()
	{	
		if (!Quest.IsNull(pCurrTutorial_))
		{
			drawTutorial();
		}
		else
		{
			GUI.skin = GUIManager.shared.pSkin_;
			
			if (bIsShowingQuestWindow_)
			{
				// Full-screen window with no style of its own; QuestMainWindowShowMode draws its
				// content.
				GUI.Window(WindowID.eQuestWindow, new Rect(0.0f, 0.0f,
		    		Screen.width, Screen.height), QuestMainWindowShowMode, "", GUIStyle.none);	
			}
			else
			{
				showQuestReward();
			}
		}  
		
		foreach (EffectStar pStar in pEffectStars_)
		{
			pStar.Draw();	
		}
	}
	
	/// <summary>
	/// True only when none of the listed windows or panels, this quest window included, is open.
	/// </summary>
	public bool IsThereNoPopup()
	{		
		return !bIsShowingQuestWindow_
				&& !HistoryManager.shared.bShowHistory_
				&& !FishManager.shared.bShowFishInfo_
				&& !BreedingManager.shared.bShowBreedTank_
				&& !TankManager.shared.bSwapTank_
				&& !ShopManager.shared.bShowShop_			
				&& !SettingManager.shared.isOpened()
				&& !FishListManager.shared.isOpened()
				&& !FAQManager.shared.isOpened()
				&& !HelpManager.shared.isOpened();			
	}
	
	/// <summary>
	/// Draws the dimmed background with the "now_loading_tutorial" text.
	/// </summary>
	private void loadingTutorialWindow(int iID)
	{	
		GUI.Box(pBackground_.rect, "", pBackground_.guiStyle);	
		GUI.Label(pCenterText_.rect, GUIManager.GetText("now_loading_tutorial"), pCenterText_.guiStyle);
	}
	
	/// <summary>
	/// Clears pRewardQuest_ every draw and opens the popup for the first active quest that can
	/// collect its reward, so at most one popup appears at a time.
	/// </summary>
	public void showQuestReward()
	{			
		pRewardQuest_ = null;
		foreach (Quest pQuest in pActivatedQuests_)
		{
			if (pQuest.canGetReward())
			{
				pRewardQuest_ = pQuest;
				GUI.Window(WindowID.eQuestRewardWindow, new Rect(0.0f, 0.0f,
			    	Screen.width, Screen.height), questRewardWindow, "", pBackground_.guiStyle);	
				break;
			}
		}		
	}
	
	private Quest pRewardQuest_ = null;
	/// <summary>
	/// Lays out reward icons left to right from scaled x 345, skipping zero rewards without leaving
	/// a gap. With coin 0, cash 5 and exp 10, cash sits at 345 and exp at 465, both scaled.
	/// </summary>
	private void questRewardWindow(int iID)
	{
		if (Quest.IsNull(pRewardQuest_))
			return;
		
		GUI.Box(pQuestRewardBG_.rect, "", pQuestRewardBG_.guiStyle);
		
		GUI.Label(GUIManager.GetRectAResize(325.0f, 237.0f, 492.0f, 150.0f, Anchor.eUL), 
			pRewardQuest_.sTitle_, pQuestRewardText_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(325.0f, 287.0f, 492.0f, 150.0f, Anchor.eUL), 
			GUIManager.GetText("get_reward"), pQuestRewardText_.guiStyle);			
		
		UISprite.Draw(cFishRect_, 10, 5, 2, 3, texFish_);
		
		int iX = (int)GUIManager.GetX2(345.0f);
		int iY = (int)GUIManager.GetY2(347.0f);
		if (pRewardQuest_.iRewardCoin_ != 0)
		{
			texIconCoin_.rect.x = iX;
			texIconCoin_.rect.y = iY + GUIManager.GetY2(6.0f);
			GUI.Box(texIconCoin_.rect, "", texIconCoin_.guiStyle);
			
			rTutoRewardIconLabel_.x = iX + GUIManager.GetX2(35.0f);
			rTutoRewardIconLabel_.y = iY;
			GUI.Label(rTutoRewardIconLabel_, "x" + pRewardQuest_.iRewardCoin_.ToString(), gsfQuestScript_.guiStyle);
			
			iX += (int)GUIManager.GetX2(120.0f);								
		}
		if (pRewardQuest_.iRewardCash_ != 0)
		{
			texIconCash_.rect.x = iX;
			texIconCash_.rect.y = iY + GUIManager.GetY2(6.0f);
			GUI.Box(texIconCash_.rect, "", texIconCash_.guiStyle);
			
			rTutoRewardIconLabel_.x = iX + GUIManager.GetX2(35.0f);
			rTutoRewardIconLabel_.y = iY;
			GUI.Label(rTutoRewardIconLabel_, "x" + pRewardQuest_.iRewardCash_.ToString(), gsfQuestScript_.guiStyle);
			
			iX += (int)GUIManager.GetX2(120.0f);									
		}
		if (pRewardQuest_.iRewardExp_ != 0)
		{
			texIconExp_.rect.x = iX;
			texIconExp_.rect.y = iY + GUIManager.GetY2(6.0f);
			GUI.Box(texIconExp_.rect, "", texIconExp_.guiStyle);
			
			rTutoRewardIconLabel_.x = iX + GUIManager.GetX2(35.0f);
			rTutoRewardIconLabel_.y = iY;
			GUI.Label(rTutoRewardIconLabel_, "x" + pRewardQuest_.iRewardExp_.ToString(), gsfQuestScript_.guiStyle);
		}
	
		// Collecting grants the quest's reward and starts the star burst.
		if (GUI.Button(pSelfRewardBtnRect_, 
			"", gsbReward_.guiStyle))		
		{
			pRewardQuest_.reward();
			showRewardEffect();
		}
	}
	
	/// <summary>
	/// Draws the active quest list inside a scroll view; each row can expand to show sub-quest
	/// progress, rewards and a link button.
	/// </summary>
	private void QuestMainWindowShowMode(int iID)
	{	
		GUI.Box(texWindowBG_.rect, "", texWindowBG_.guiStyle);
		GUI.Box(texWindowBGTitle_.rect, "", texWindowBGTitle_.guiStyle);
		
		// actableGUI is evaluated only after a real click because of the && order, so the tutorial
		// advances only when the button is pressed.
		if (GUI.Button(GUIManager.GetRectAResize(395.0f, -303.0f, 84.0f, 88.0f, Anchor.eMC), 
			"", gsbClose_.guiStyle) && shared.actableGUI("quest_close"))
		{
			hideQuestMainWindow();	
			MenuManager.shared.disableQuestNotice();
		}
		
		// Accumulates content height as rows are drawn and ends up as the scroll content height.
		int iPosY = 0;		
		{
			UIView.BeginScrollView(rScrollView_, ref vScrollPos_, rScrollQuestList_, true);
			foreach (Quest pQuest in pActivatedQuests_)
			{
				string sACT = "quest_";
				
				// The seven sImage_ keys map to five icons: "level" and "tank" reuse the etc icon.
				UIStyle texMainIcon = null;
				if (pQuest.sImage_ == "fish")
				{
					texMainIcon = texMainIconFish_;	
				}
				else if (pQuest.sImage_ == "breed")
				{
					texMainIcon = texMainIconBreed_;	
				}
				else if (pQuest.sImage_ == "etc")
				{
					texMainIcon = texMainIconEtc_;	
				}
				else if (pQuest.sImage_ == "social")
				{
					texMainIcon = texMainIconSocial_;
				}
				else if (pQuest.sImage_ == "level")
				{
					texMainIcon = texMainIconEtc_;	
				}	
				else if(pQuest.sImage_ == "deco")
				{
					texMainIcon = texMainIconDeco_;	
				}
				else if(pQuest.sImage_ == "tank")
				{
					texMainIcon = texMainIconEtc_;	
				}			
				
				texMainIcon.rect.y = iPosY;
				pMainBtnRect_.y = iPosY;
				
				GUI.Box(texMainIcon.rect, "", texMainIcon.guiStyle);

				// A touch that moved, such as a scroll drag, does not toggle the detail panel.
				if (GUI.Button(pMainBtnRect_, "", GUIStyle.none)
					 && !InteractionManager.IsTouchMoved())
				{
					if(shared.actableGUI(sACT + "detail"))
						pQuest.bShowDetail_ = !pQuest.bShowDetail_;	
				}			
				
				rQuestTitleLabel_.y = iPosY + GUIManager.GetY2(23.0f);
				GUI.Label(rQuestTitleLabel_, pQuest.sTitle_, gsfQuestScript_.guiStyle);					
				
				rQuestInfoLabel_.y = iPosY + GUIManager.GetY2(72.0f);
				
				string sText = GUIManager.GetText("quest") + 
					pQuest.getAchievedCount().ToString() + "/" + pQuest.getGoalCount().ToString(); 
					
				if (pQuest.bAchieved_)
				{
					sText += GUIManager.GetText("quest_state_complete");	
				}
				else
				{
					sText += GUIManager.GetText("quest_state_playing");	
				}
				GUI.Label(rQuestInfoLabel_, sText, gsfQuestScript_.guiStyle);				
				
				if (pQuest.canGetReward())
				{
					rShowAndHideRight_.y = iPosY + 16;
					if (GUI.Button(rShowAndHideRight_,
						"", gsbReward_.guiStyle) && shared.actableGUI(sACT + "reward"))
					{
						pQuest.reward();
						showRewardEffect();
					}
				}

				// Each row takes a scaled 118, plus 5 more when collapsed.
				iPosY += (int)GUIManager.GetY2(118.0f);
				
				if (!pQuest.bShowDetail_)
				{
					iPosY += (int)GUIManager.GetY2(5.0f);
					continue;
				}
				
				// The detail panel height is 42 plus 25 per sub-quest, at least 64, then scaled: 3
				// sub-quests give 117, none give 64.
				int iHeight = 42 + (pQuest.pSubQuests_.Count * 25);
				
				iHeight = (int)GUIManager.GetY2(Mathf.Max(iHeight, 64));
				
				texWindowSubURect_.rect.y = iPosY;
				GUI.Box(texWindowSubURect_.rect, "", texWindowSubURect_.guiStyle);
				
				// Three-slice panel: fixed top, middle stretched to iHeight, fixed bottom.
				texWindowSubMRect_.rect.y = texWindowSubURect_.rect.y + texWindowSubURect_.rect.height;
				texWindowSubMRect_.rect.height = iHeight;
				GUI.Box(texWindowSubMRect_.rect, "", texWindowSubMRect_.guiStyle);
				
				texWindowSubLRect_.rect.y = texWindowSubMRect_.rect.y + iHeight;
				GUI.Box(texWindowSubLRect_.rect, "", texWindowSubLRect_.guiStyle);
				
				iPosY += (int)texWindowSubURect_.rect.height;
				texIconReward_.rect.y = iPosY;
				GUI.Box(texIconReward_.rect, "", texIconReward_.guiStyle);
				
				int iX = (int)GUIManager.GetX2(123.0f);
				if (pQuest.iRewardCoin_ != 0)
				{
					texIconCoin_.rect.x = iX;
					texIconCoin_.rect.y = iPosY + GUIManager.GetY2(6.0f);
					GUI.Box(texIconCoin_.rect, "", texIconCoin_.guiStyle);
					
					rRewardIconLabel_.x = iX + GUIManager.GetX2(35.0f);
					rRewardIconLabel_.y = iPosY;
					GUI.Label(rRewardIconLabel_, "x" + pQuest.iRewardCoin_.ToString(), gsfQuestScript_.guiStyle);
					
					iX += (int)GUIManager.GetX2(120.0f);								
				}
				if (pQuest.iRewardCash_ != 0)
				{
					texIconCash_.rect.x = iX;
					texIconCash_.rect.y = iPosY + GUIManager.GetY2(6.0f);
					GUI.Box(texIconCash_.rect, "", texIconCash_.guiStyle);
					
					rRewardIconLabel_.x = iX + GUIManager.GetX2(35.0f);
					rRewardIconLabel_.y = iPosY;
					GUI.Label(rRewardIconLabel_, "x" + pQuest.iRewardCash_.ToString(), gsfQuestScript_.guiStyle);
					
					iX += (int)GUIManager.GetX2(120.0f);								
				}
				if (pQuest.iRewardExp_ != 0)
				{
					texIconExp_.rect.x = iX;
					texIconExp_.rect.y = iPosY + GUIManager.GetY2(6.0f);
					GUI.Box(texIconExp_.rect, "", texIconExp_.guiStyle);
					
					rRewardIconLabel_.x = iX + GUIManager.GetX2(35.0f);
					rRewardIconLabel_.y = iPosY;
					GUI.Label(rRewardIconLabel_, "x" + pQuest.iRewardExp_.ToString(), gsfQuestScript_.guiStyle);
				}
				
				// The link button appears unless sLink_ is null, empty or "none".
				if (pQuest.sLink_ != null && pQuest.sLink_ != "none" && pQuest.sLink_ != string.Empty)
				{
					gsbLink_.rect.y = iPosY;
					if (GUI.Button(gsbLink_.rect, "", gsbLink_.guiStyle) 
						&& shared.actableGUI(sACT + "link"))
					{
						gotoOtherWindow(pQuest.sLink_);
					}
				}
				
				
				int iSQ = 0;
				foreach (SubQuest pSubQuest in pQuest.pSubQuests_)
				{
					string sSubQuestTitle = pSubQuest.sTitle_;
					
					if (!pSubQuest.isOnlyTitle())
					{
						sSubQuestTitle += "(" + pSubQuest.iCurrValue_.ToString() 
							+ "/" + pSubQuest.iGoal_.ToString() + ")";
					}
					
					// Sub-quest lines start a scaled 42 below the panel top and sit 25 apart.
					rSubQuestTitleLabel_.y = iPosY + GUIManager.GetY2(42.0f) + GUIManager.GetY2(25.0f) * iSQ;
					GUI.Label(rSubQuestTitleLabel_, sSubQuestTitle, gsfQuestScript_.guiStyle);
					
					iSQ++;
				}
			
				// Steps past the middle and bottom slices plus a scaled 10 gap before the next
				// row.
				iPosY += iHeight + (int)texWindowSubLRect_.rect.height + (int)GUIManager.GetY2(10.0f);
			}
			
			// BeginScrollView has already taken this frame's rect by value, so the new height
			// takes effect on the next draw.
			rScrollQuestList_.height = iPosY;	
		}
		
		
		GUI.EndScrollView();


		if (pActivatedQuests_.Count == 0)
		{
			GUI.Box(texNoneQuest_.rect, "", texNoneQuest_.guiStyle);
		}
				
		// Its result is ignored; it only covers the full screen behind the controls drawn earlier.
		GUI.Button(rFullScreen_, "", gsfQuestScript_.guiStyle);	
	}
	
	/// <summary>
	/// Stops early after logout, player change or login elsewhere, or when the tutorial, sub-quest
	/// or sequence is missing. Otherwise the sequence's sImage_ picks the style: "dark" dims the
	/// screen and then draws like "none"/"center", and "text" draws a centred label only when no
	/// image name is set.
	/// </summary>
	private void drawTutorial()
	{
		if (PlayerManager.shared.bLogoutQuit_ || PlayerManager.shared.bPlayerChangedQuit_ || PlayerManager.shared.bLoggedInOnOtherDevice_)
        {
            return;
        }


		
		if (Quest.IsNull(pCurrTutorial_))
		{
			return;	
		}
		
		SubQuest pCurrSubQuest = pCurrTutorial_.getCurrSubQuest();
		
		if (SubQuest.IsNull(pCurrSubQuest))
		{
			return;	
		}
		
		SubQuestSequence pSQS = pCurrSubQuest.getCurrSubQuestSequence();
		
		if (SubQuestSequence.IsNull(pSQS))
		{
			return;	
		}				
		
		GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		
		// Unity draws lower GUI.depth on top, so the tutorial falls behind the level-up window
		// while it is shown.
		if (PlayerManager.shared.bShowLevelUpWindow_)
		{
			GUI.depth = 3;
		}
		else
		{
			GUI.depth = 0;
		}
		
		if (pSQS.sImage_ == "dark")
		{
			GUI.Box(pBackground_.rect, "", pBackground_.guiStyle);
		}
		
		if (pSQS.sLabel_ != string.Empty)
		{
			if (pSQS.sImage_ == "none" || pSQS.sImage_ == "center" || pSQS.sImage_ == "dark")
			{			
				// With "self" the whole text box is a button, and it advances the sequence just
				// like the Next button below.
				if (pSQS.sButton_ == "self")	
				{
					if (GUI.Button(new Rect(texTutoHeadBG_.rect.x + pSQS.vOffset_.x, 
						texTutoHeadBG_.rect.y + pSQS.vOffset_.y, texTutoHeadBG_.rect.width, texTutoHeadBG_.rect.height), 
							"", texTutoHeadBG_.guiStyle))
					{
						nextSubQuestSequence();
					}
				}
				else
				{
					GUI.Box(new Rect(texTutoHeadBG_.rect.x + pSQS.vOffset_.x, 
						texTutoHeadBG_.rect.y + pSQS.vOffset_.y, texTutoHeadBG_.rect.width, texTutoHeadBG_.rect.height), 
							"", texTutoHeadBG_.guiStyle);	
				}
				
				if (!GUIManager.IsNullString(pSQS.sImageName_))
				{
					// Image-based steps draw the cached tutorial image in place of the text label,
					// at a fixed scaled 492x150 size.
					Texture2D pImg = getTutorialImage(pSQS.sImageName_);
							
					GUI.DrawTexture(new Rect(gslTutoHead_.rect.x + pSQS.vOffset_.x, 
						gslTutoHead_.rect.y + pSQS.vOffset_.y,
							GUIManager.GetX2(492.0f), GUIManager.GetY2(150.0f)), pImg);
				}
				else
				{
					GUI.Label(new Rect(gslTutoHead_.rect.x + pSQS.vOffset_.x, 
						gslTutoHead_.rect.y + pSQS.vOffset_.y,
							gslTutoHead_.rect.width, gslTutoHead_.rect.height), 
								pSQS.sLabel_,
									gslTutoHead_.guiStyle);
				}
				
				if (pSQS.sButton_ == "self")
				{
					// Alpha pulses between 0.5 and 1.0 with a period of about 0.63 seconds, then
					// is reset so later controls stay opaque.
					GUI.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Cos(Time.time * 10.0f) * 0.25f + 0.75f);	
					if (GUI.Button(new Rect(pNext_.rect.x + pSQS.vOffset_.x, pNext_.rect.y + pSQS.vOffset_.y, pNext_.rect.width, pNext_.rect.height),
						"", pNext_.guiStyle))
					{
						nextSubQuestSequence();	
					}	
					GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}	
				
				UISprite.Draw(new Rect(cFishRect_.x + pSQS.vOffset_.x, cFishRect_.y + pSQS.vOffset_.y, 
						cFishRect_.width, cFishRect_.height),
							10, 5, 2, 3, 
								texFish_);
			}
			else if (pSQS.sImage_ == "text")
			{
				if (GUIManager.IsNullString(pSQS.sImageName_))
				{
					GUI.Label(new Rect(pCenterText_.rect.x + pSQS.vOffset_.x, 
						pCenterText_.rect.y + pSQS.vOffset_.y, pCenterText_.rect.width, pCenterText_.rect.height),
							pSQS.sLabel_, pCenterText_.guiStyle);	
				}
			}
			
			// Reward step: shows the current tutorial's rewards laid out as in the reward popup,
			// and the button advances the sequence before granting the reward.
			if (pSQS.sButton_ == "self_reward")
			{
				int iX = (int)GUIManager.GetX2(345.0f);
				int iY = (int)GUIManager.GetY2(347.0f);
				if (pCurrTutorial_.iRewardCoin_ != 0)
				{
					texIconCoin_.rect.x = iX;
					texIconCoin_.rect.y = iY + GUIManager.GetY2(6.0f);
					GUI.Box(texIconCoin_.rect, "", texIconCoin_.guiStyle);
					
					rTutoRewardIconLabel_.x = iX + GUIManager.GetX2(35.0f);
					rTutoRewardIconLabel_.y = iY;
					GUI.Label(rTutoRewardIconLabel_, "x" + pCurrTutorial_.iRewardCoin_.ToString(), gsfQuestScript_.guiStyle);
					
					iX += (int)GUIManager.GetX2(120.0f);
				}
				if (pCurrTutorial_.iRewardCash_ != 0)
				{
					texIconCash_.rect.x = iX;
					texIconCash_.rect.y = iY + GUIManager.GetY2(6.0f);
					GUI.Box(texIconCash_.rect, "", texIconCash_.guiStyle);
					
					rTutoRewardIconLabel_.x = iX + GUIManager.GetX2(35.0f);
					rTutoRewardIconLabel_.y = iY;
					GUI.Label(rTutoRewardIconLabel_, "x" + pCurrTutorial_.iRewardCash_.ToString(), gsfQuestScript_.guiStyle);

					iX += (int)GUIManager.GetX2(120.0f);
				}
				if (pCurrTutorial_.iRewardExp_ != 0)
				{
					texIconExp_.rect.x = iX;
					texIconExp_.rect.y = iY + GUIManager.GetY2(6.0f);
					GUI.Box(texIconExp_.rect, "", texIconExp_.guiStyle);
					
					rTutoRewardIconLabel_.x = iX + GUIManager.GetX2(35.0f);
					rTutoRewardIconLabel_.y = iY;
					GUI.Label(rTutoRewardIconLabel_, "x" + pCurrTutorial_.iRewardExp_.ToString(), gsfQuestScript_.guiStyle);
				}
				
				if (GUI.Button(pSelfRewardBtnRect_, 
					"", gsbReward_.guiStyle))
				{
					nextSubQuestSequence();
					pCurrTutorial_.reward();
					showRewardEffect();
				}
			}
		}
		
		// For any sButton_ other than "self", including "self_reward", a finger sprite marks the
		// matching QButton if one exists; it is skipped once texFinger_ has been cleared.
		if (pSQS.sButton_ != "self")
		{
			if (texFinger_ != null)
			{
				if (pDicButtons_.ContainsKey(pSQS.sButton_))
				{
					pQButton_ = pDicButtons_[pSQS.sButton_];
					
					if (pQButton_.bUseRefRect_)
					{
						// Centres the sprite horizontally on the reference rect and vertically on
						// its top edge.
						Rect rArrowRect = new Rect(
							rArrowRectRef_.x + rArrowRectRef_.width / 2.0f - pQButton_.rRect_.width / 2.0f,
							rArrowRectRef_.y - pQButton_.rRect_.height / 2.0f,
								pQButton_.rRect_.width, pQButton_.rRect_.height);	
						
						UISprite.Draw(rArrowRect, 20, 10, 1, 10, 
							texFinger_);					
					}
					else
					{
						UISprite.Draw(GUIManager.GetRectAResize(pQButton_.rOriginalRect_, pQButton_.iAnchor_), 20, 10, 1, 10,
							texFinger_);					
					}					
				}
			}
		}
	}
	
	/// <summary>
	/// Unloads the tutorial asset bundle with its loaded objects and drops the cached image.
	/// </summary>
	public void releaseTutorialImages()
	{
		if (pTutorialAsset_ != null)
		{
			pTutorialAsset_.Unload(true);
			pTutorialAsset_ = null;
		}
		
		pTutorialImg_ = null;	
	}
	
	/// <summary>
	/// Advances the current sub-quest's sequence and refreshes the text board; after the last
	/// sequence, the dirty flag makes the quest state get rechecked. With no current sub-quest the
	/// board is hidden.
	/// </summary>
	public void nextSubQuestSequence()
	{
		if (Quest.IsNull(pCurrTutorial_))
		{
			return;	
		}
		
		SubQuest pCurrSubQuest = pCurrTutorial_.getCurrSubQuest();
		
		if (!SubQuest.IsNull(pCurrSubQuest))
		{
			pCurrSubQuest.nextSubQuestSequence();
			checkTextBoard(pCurrSubQuest);
			
			if (pCurrSubQuest.didShowAllSubQuestSequences())
			{
				setNeedToUpdate();
			}					
		}
		else
		{
			disableTextBoard();	
		}			
	}
	
	/// <summary>
	/// Shows the board only for a "text" step that names an image; any other step hides it.
	/// </summary>
	public void checkTextBoard(SubQuest pSQ)
	{
		SubQuestSequence pSQS = pSQ.getCurrSubQuestSequence();
		if (!SubQuestSequence.IsNull(pSQS) && pSQS.sImage_ == "text" && !GUIManager.IsNullString(pSQS.sImageName_))
		{
			Texture2D pImg = getTutorialImage(pSQS.sImageName_);
			
			enableTextBoard(pImg);
		}
		else
		{
			disableTextBoard();	
		}
	}
	
	public void enableTextBoard(Texture2D pTex)
	{
		pTextBoard_.renderer.material.mainTexture = pTex;
		pTextBoard_.SetActive(true);
	}
	
	public void disableTextBoard()
	{
		pTextBoard_.renderer.material.mainTexture = null;
		pTextBoard_.SetActive(false);	
	}
	
	/// <summary>
	/// Returns true whenever no tutorial step is active. Otherwise only the name equal to the
	/// current sequence's sButton_ passes, and that call also advances the tutorial, so callers
	/// should ask only once the control has actually been used. With sButton_ "quest_close", the
	/// close click passes and advances while every other gated control is refused.
	/// </summary>
	public bool actableGUI(string sGUIName)
	{
		if (Quest.IsNull(pCurrTutorial_))
		{
			return true;	
		}
		
		SubQuest pCurrSubQuest = pCurrTutorial_.getCurrSubQuest();
		
		if (SubQuest.IsNull(pCurrSubQuest))
		{
			return true;	
		}
		
		SubQuestSequence pSQS = pCurrSubQuest.getCurrSubQuestSequence();
		
		if (SubQuestSequence.IsNull(pSQS))
		{
			return true;	
		}				
		
		if (pSQS.sButton_ == sGUIName)
		{
			nextSubQuestSequence();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Always closes the quest window; only "shop" opens another window.
	/// </summary>
	public void gotoOtherWindow(string sName)
	{
		hideQuestMainWindow();
		
		if (sName == "shop")
		{
			MenuManager.shared.showShop();	
		}
	}
	
	/// <summary>
	/// Int Random.Range excludes its upper bound, so steps are 20 to 29 degrees and a burst holds
	/// 13 to 18 stars.
	/// </summary>
	public void showRewardEffect()
	{
		for (int i = 0; i < 360; i += Random.Range(20, 30))
		{
			EffectStar pStar = new EffectStar(i);			
			pEffectStars_.Add(pStar);	
		}
	}
	
	/// <summary>
	/// Linear search of the active list by sName_.
	/// </summary>
	public bool isActivatedQuest(string sQuest)
	{
		foreach (Quest pQuest in pActivatedQuests_)
		{
			if (pQuest.sName_ == sQuest)
			{
				return true;	
			}	
		}
		return false;
	}
	
	public bool isCurrentQuestButton(string sButtonName)
	{
		return !QButton.IsNull(pQButton_) && pQButton_.sID_ == sButtonName;
	}

	/// <summary>
	/// Rebuilds the list rects on each open so they match current scaling, then hides player info
	/// and mini info, disables the menu and loads the window styles.
	/// </summary>
	public void showQuestMainWindow()
	{
		rScrollView_ = GUIManager.GetRectAResize(-438.0f, -190.0f, 880.0f, 399.0f, Anchor.eMC);
		rScrollQuestList_ = GUIManager.GetRectAResize(0.0f, 0.0f, 870.0f, 0.0f, Anchor.eUL);
		rShowAndHideRight_ = GUIManager.GetRectAResize(677.0f, 49.0f, 181.0f, 94.0f, Anchor.eUL);
		
		rQuestTitleLabel_ = GUIManager.GetRectAResize(126.0f, 23.0f, 550.0f, 25.0f, Anchor.eUL);
		rQuestInfoLabel_ = GUIManager.GetRectAResize(284.0f, 0.0f, 403.0f, 25.0f, Anchor.eUL);
		rSubQuestTitleLabel_ = GUIManager.GetRectAResize(20.0f, 0.0f, 620.0f, 25.0f, Anchor.eUL);
		rRewardIconLabel_ = GUIManager.GetRectAResize(0.0f, 0.0f, 100.0f, 42.0f, Anchor.eUL);
		
		pMainBtnRect_ = GUIManager.GetRectAResize(0.0f, 0.0f, 660.0f, 113.0f, Anchor.eUL);
		
		bIsShowingQuestWindow_ = true;
		
        PlayerManager.shared.showPlayerInfo(false);
		
		FishManager.shared.hideMiniInfo();
		
		MenuManager.shared.setState(MenuState.eDisabled);
		
		loadGUIs();
	}
	
	/// <summary>
	/// Reverses showQuestMainWindow, plays the click sound, releases the window styles and unloads
	/// unused resources.
	/// </summary>
	public void hideQuestMainWindow()
	{
		bIsShowingQuestWindow_ = false;
		
        PlayerManager.shared.showPlayerInfo(true);
		
		MenuManager.shared.setState(MenuState.eStandby);
		
		SFXManager.shared.play(SFXKey.eButtonClick);
		
		releaseGUIs();
		
		AquaringManager.UnloadUnusedResources();
	}
	
	/// <summary>
	/// Hides only when the window is open, so its styles are not released twice.
	/// </summary>
	public void forceClose()
	{
		if (bIsShowingQuestWindow_)
		{
			hideQuestMainWindow();	
		}
	}
	
	/// <summary>
	/// Sets the global completion flag, ends tutorial drawing and input filtering, frees
	/// tutorial-only UI and raises the quest notice.
	/// </summary>
	public void setTutorialComplete()
	{
		LoadingManager.bDidCompleteTutorial_ = true;
		
		bTutorialComplete_ = true;
		
		pCurrTutorial_ = null;
		
		releaseTutorialUI();
		MenuManager.shared.enableQuestNotice();	
	}
	
	private void releaseTutorialUI()
	{
		texTutoHeadBG_.release();
		gslTutoHead_.release();
		pNext_.release();
		pCenterText_.release();
			
		// Once cleared, drawTutorial stops drawing the finger.
		texFinger_ = null;				
		
		disableTextBoard();
		releaseTutorialImages();		
	}
	
	/// <summary>
	/// Reloads only when the requested key differs from the cached texture's name, which is
	/// overwritten with the key so the next comparison matches. English loads from "tutorial_eng/",
	/// every other language from "tutorial/"; a failed load returns null and is retried on the next
	/// call.
	/// </summary>
	private Texture2D getTutorialImage(string sImage)
	{
		if (pTutorialImg_ == null || pTutorialImg_.name != sImage)
		{
			pTutorialImg_ = null;
			
			
			string dirName="tutorial/";
			switch(GUIManager.iLan_)
			{
			case Language.eEn:
				dirName="tutorial_eng/";
				break;
			}
			
			pTutorialImg_ = (Texture2D) DataManager.GetResource(
				dirName + sImage, typeof(Texture2D));
			
			if (pTutorialImg_ != null)
			{
				pTutorialImg_.name = sImage;	
			}
		}
		
		return pTutorialImg_;
	}
}
