/*
 * Models one quest loaded from XML: its metadata, its rewards, a named prerequisite and an ordered
 * list of SubQuest steps that point back to it. Progress flows upward. A step's update calls
 * updateQuest, which sets bAchieved_ once every step is complete and tells QuestManager to refresh
 * and blink the quest button. reward then marks the quest rewarded, pays the player and handles
 * tutorial completion; for a repeatable quest it also resets the quest. linkPrevQuest can only
 * resolve the prerequisite once QuestManager.pDicQuests_ holds that quest's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class Quest
{
	public int iID_ = 0;
	public int iLevel_ = 0;
	
	public string sName_;
	public string sTitle_;
	public string sImage_;
	
	public int iRewardCoin_;
	public int iRewardCash_;
	public int iRewardExp_;
	
	public bool bForce_;
	public bool bRepeat_;
	public bool bShowDetail_;
	
	public string sLink_;
	
	public bool bVisible_;
	
	public Quest pPrevQuest_;
	
	/// <summary>
	/// Prerequisite name read from XML; linkPrevQuest resolves it into pPrevQuest_.
	/// </summary>
	private string sPrevQuest_ = string.Empty;
	
	public List<SubQuest> pSubQuests_ = new List<SubQuest>();
	
	public bool bAchieved_;
	public bool bRewarded_;
	
	public Quest( XmlNode pNode , int iID )
	{
		iID_ = iID;
		
		iLevel_ = XMLManager.iGetAttribute(pNode, "level", 0);
		
		sName_ = pNode.Attributes["name"].Value;

		// English prefers title_eng and falls back to title; every other language uses title.
		if(GUIManager.iLan_ == Language.eEn)
		{
			if( pNode.Attributes["title_eng"] != null )
				sTitle_ = pNode.Attributes["title_eng"].Value;
			else
		    	sTitle_ = pNode.Attributes["title"].Value;
		}
		else
			sTitle_ = pNode.Attributes["title"].Value;
		
		sImage_ = pNode.Attributes["image"].Value;
		
		// These reward attributes default to null, so a missing one makes int.Parse throw.
		iRewardCoin_ = int.Parse( XMLManager.sGetAttribute( pNode, "rewardCoin", null ) );
		
		iRewardCash_ = int.Parse( XMLManager.sGetAttribute( pNode, "rewardCash", null ) );
		
		iRewardExp_ = int.Parse( XMLManager.sGetAttribute( pNode, "rewardExp", null ) );
		
		bForce_ = bool.Parse( pNode.Attributes["force"].Value );
		
		sLink_ = pNode.Attributes["link"].Value;
			
		bVisible_ = bool.Parse( pNode.Attributes["visible"].Value );
		
		sPrevQuest_ = pNode.Attributes["prevQuest"].Value;
		
		bRepeat_ = bool.Parse( pNode.Attributes["repeat"].Value );
		
		bAchieved_ = false;
		
		bRewarded_ = false;
		
		bShowDetail_ = false;
		
		// Every child node becomes a step in document order, and getCurrSubQuest walks the steps
		// in that order.
		foreach( XmlNode pChildNode in pNode.ChildNodes )
		{
			SubQuest pSQ = new SubQuest( pChildNode );
			
			pSQ.pQuest_ = this;
			
			pSubQuests_.Add( pSQ );
		}
	}
	
	public static bool IsNull( Quest pQ )
	{
		return ( pQ == null || string.IsNullOrEmpty( pQ.sName_ ) );
	}
	
	public bool didCompletePrevQuest()
	{
		// A quest with no resolved prerequisite counts as unlocked.
		if( Quest.IsNull( pPrevQuest_ ) )
			return true;
		
		return pPrevQuest_.didComplete();
	}
	
	/// <summary>
	/// Complete means achieved and rewarded; canGetReward is the state in between, achieved but not
	/// yet paid.
	/// </summary>
	public bool didComplete()
	{
		return ( bAchieved_ && bRewarded_ );
	}
	
	public bool canGetReward()
	{
		return ( bAchieved_ && !bRewarded_ );
	}
	
	/// <summary>
	/// Sums progress over all steps; e.g. steps at 2 of 3 and 1 of 5 give 3 here and 8 from
	/// getGoalCount.
	/// </summary>
	public int getAchievedCount()
	{
		int iAchievedCount = 0;
		
		foreach( SubQuest pSQ in pSubQuests_ )
		{
			iAchievedCount += pSQ.iCurrValue_;
		}
		
		return iAchievedCount;
	}
	
	public int getGoalCount()
	{
		int iGoalCount = 0;
		
		foreach( SubQuest pSQ in pSubQuests_ )
		{
			iGoalCount += pSQ.iGoal_;
		}
		
		return iGoalCount;
	}
	
	/// <summary>
	/// This can also set bAchieved_ back to false. Only the false-to-true change notifies
	/// QuestManager, so repeated calls while already achieved do not blink again.
	/// </summary>
	public void updateQuest()
	{
		bool bUpdateAchieved = true;
		
		foreach( SubQuest pSQ in pSubQuests_ )
		{
			if( !pSQ.didComplete() )
			{
				bUpdateAchieved = false;
				break;
			}
		}
		
		if( !bAchieved_ && bUpdateAchieved )
		{
			QuestManager.shared.setNeedToUpdate();
			QuestManager.shared.setQuestButtonBlink();
		}
		
		bAchieved_ = bUpdateAchieved;
	}
	
	/// <summary>
	/// Unlike updateQuest, this first recomputes each unfinished step and sends no notifications.
	/// Hidden quests (bVisible_ false) are marked rewarded as soon as they are achieved, so they
	/// never wait for a payout.
	/// </summary>
	public void checkQuest()
	{
		foreach( SubQuest pSQ in pSubQuests_ )
		{
			if( !pSQ.didComplete() )
				pSQ.checkSubQuest();
		}
		
		bool bUpdateAchieved = true;
		
		foreach( SubQuest pSQ in pSubQuests_ )
		{
			if( !pSQ.didComplete() )
			{
				bUpdateAchieved = false;
				break;
			}
		}
		
		bAchieved_ = bUpdateAchieved;

		if( !bVisible_ && bAchieved_ )
		{
			bRewarded_ = true;
		}
	}
	
	/// <summary>
	/// Returns the first unfinished step, or the last step once all are finished; it returns null
	/// only when there are no steps.
	/// </summary>
	public SubQuest getCurrSubQuest()
	{
		foreach( SubQuest pSQ in pSubQuests_ )
		{
			if( !pSQ.didComplete() )
			{
				return pSQ;
			}
		}
	
		if(pSubQuests_.Count > 0)
			return pSubQuests_[pSubQuests_.Count-1];
		
		return null;
	}
	
	/// <summary>
	/// The reset climbs the prerequisite chain only through repeatable prerequisites. bResetStat
	/// also rewinds each step's linked Stat.
	/// </summary>
	public void reset( bool bResetStat )
	{
		bAchieved_ = false;
		bRewarded_ = false;
		bShowDetail_ = false;
		
		foreach( SubQuest pSQ in pSubQuests_ )
		{
			pSQ.reset( bResetStat );
		}
		
		if( !Quest.IsNull( pPrevQuest_ ) && pPrevQuest_.bRepeat_)
			pPrevQuest_.reset( bResetStat );
	}
	
	public void reward()
	{
		// setRewarded also forces every step to achieved, so rewarding works even when progress
		// was not complete.
		setRewarded();
		
		// 튜토리얼을 완료하지 않았고, 해당 퀘스트가 튜토리얼에 포함돼 있다면 튜토리얼 완료가능 표시.
		if( !LoadingManager.bDidCompleteTutorial_ && QuestManager.shared.pTutorials_.Contains( this ) )
			LoadingManager.bTutorialQuestComplete_ = true;
		
		// 마지막 튜토리얼이라면 튜토리얼 완료 처리.
		if( sName_ == QuestManager.shared.sLastTutoID_ )
		{
			StatManager.shared.setStatValue("tutorial", 1);
			QuestManager.shared.setTutorialComplete();
			
			InteractionManager.shared.setStateToStandBy();
		}
		
		// A repeatable quest is reset before the payout with stats kept (false), so it can be
		// taken again right away.
		if( bRepeat_)
			reset( false );
		
		QuestManager.shared.setNeedToUpdate();
		PlayerManager.shared.updatePlayerInfos(iRewardCoin_, iRewardCash_, iRewardExp_, 0, 0, false);
		SFXManager.shared.play(SFXKey.eCheerQuest);
		
		// Builds a log key from the name; e.g. "q_12" gives "5_2_12". Any name containing 't' uses
		// the second form, which strips "t_", so "t_3" gives "5_2_3".
		string sSendKey = "5_2_" + sName_.Replace("q_", string.Empty);
		if(sName_.Contains("t"))
			sSendKey = "5_2_" + sName_.Replace("t_", string.Empty);
		
		J9LogManager.shared.sendLog(J9LogType.eJ9LogClear, sSendKey, PlayerManager.shared.iLevel_, 
			FishManager.shared.getTotalFishCount(), DecoManager.shared.getTotalDecoCount(), 
			FriendManager.shared.getFriendCount(), 0, null, null, null);
		
	}
	
	/// <summary>
	/// Forces every step to achieved as well, filling its value to the goal.
	/// </summary>
	public void setAchieved()
	{
		bAchieved_ = true;
		
		foreach(SubQuest pSQ in pSubQuests_)
		{
			pSQ.setAchieved();
		}
	}
	
	public void setRewarded()
	{
		setAchieved();
		
		bRewarded_ = true;
	}

	/// <summary>
	/// Only quests in QuestManager's activated list that are not yet achieved accept progress;
	/// SubQuest.updateSubQuest checks this first.
	/// </summary>
	public bool isUpdatable()
	{
		return ( QuestManager.shared.pActivatedQuests_.Contains( this ) && !bAchieved_ );
	}
	
	/// <summary>
	/// pPrevQuest_ stays null when the name is empty or unknown, and didCompletePrevQuest treats
	/// that as satisfied.
	/// </summary>
	public void linkPrevQuest()
	{
		if( !GUIManager.IsNullString( sPrevQuest_ ) && QuestManager.shared.pDicQuests_.ContainsKey( sPrevQuest_ ) )
			pPrevQuest_ = QuestManager.shared.pDicQuests_[ sPrevQuest_ ];
		else
			pPrevQuest_ = null;
	}
};
