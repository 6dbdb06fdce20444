/*
 * One step of a Quest. It tracks iCurrValue_ toward iGoal_ from one of three sources: a named
 * function that counts game state, a linked Stat, or raw deltas. It also holds an optional list of
 * SubQuestSequence entries that are stepped through one at a time. Stat.updateValue drives
 * updateSubQuest, which caps progress at the goal, sets bAchieved_ and calls back into the owning
 * Quest. checkSubQuest does the same recompute without notifications. A step counts as complete
 * only when it is achieved and its sequence index has reached the last entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class SubQuest
{
	public Quest pQuest_;
	
	public string sTitle_;
	
	public Condition iCondition_;

	public int iGoal_;
	public int iCurrValue_;
	
	public bool bAchieved_;
	
	public Stat pStat_;
	
	public string sFuncName_ = "none";
	
	public List<SubQuestSequence> pSubQuestSequences_ = new List<SubQuestSequence>();
	public int iCurrSequence_;
	
	public SubQuest( XmlNode pNode )
	{
		if(GUIManager.iLan_ == Language.eEn)
		{
			if( pNode.Attributes["title_eng"] != null )
				sTitle_ = pNode.Attributes["title_eng"].Value;
			else
		    	sTitle_ = pNode.Attributes["title"].Value;
		}
		else
			sTitle_ = pNode.Attributes["title"].Value;

		// A missing condition attribute reads as "none".
		iCondition_ = SubQuest.ParseCondition( XMLManager.sGetAttribute( pNode, "condition", "none" ) );
		
		iGoal_ = XMLManager.iGetAttribute( pNode, "value", 0 );
		iCurrValue_ = 0;
		
		bAchieved_ = false;
		
		if( pNode.Attributes["statName"] != null )
		{	
			// Registering with the stat lets later stat updates reach this step; progress starts
			// at the stat's floor.
			pStat_ = StatManager.shared.getStat( XMLManager.sGetAttribute( pNode, "statName", null ) );
			
			if( !Stat.IsNull( pStat_ ) )
			{
				pStat_.addSubQuest( this );
				
				iCurrValue_ = pStat_.iMinValue_;
			}
		}
		
		if( pNode.Attributes["funcName"] != null )
			sFuncName_ = pNode.Attributes["funcName"].Value;
		
		iCurrSequence_ = 0;
		
		foreach( XmlNode pChildNode in pNode.ChildNodes )
		{
			SubQuestSequence pQS = new SubQuestSequence( pChildNode );
			pSubQuestSequences_.Add( pQS );
		}
		
		// A step with neither a function nor a stat gets condition eNONE. If it also has a zero
		// goal and no sequences, it starts achieved.
		if( GUIManager.IsNullString( sFuncName_ ) && Stat.IsNull( pStat_ ) )
		{
			iCondition_ = Condition.eNONE;
			
			if( iGoal_ == 0 && pSubQuestSequences_.Count == 0)
				bAchieved_ = true;
		}
	}
	
	public static bool IsNull( SubQuest pSQ )
	{
		return ( pSQ == null || string.IsNullOrEmpty( pSQ.sTitle_ ) );
	}
	
	public static Condition ParseCondition( string sCondition )
	{
		if(sCondition.ToLower() == "get")
			return Condition.eGET;
		if(sCondition.ToLower() == "update")
			return Condition.eUDT;
		if(sCondition.ToLower() == "none")
			return Condition.eNONE;
		
		return Condition.eNONE;
	}
	
	public bool updateSubQuest( int iValue )
	{
		// Progress is ignored unless the owning quest is activated and not yet achieved; a step
		// already achieved returns true without recomputing.
		if( !pQuest_.isUpdatable() )
			return false;
		
		if(bAchieved_)
			return bAchieved_;

		if(!GUIManager.IsNullString(sFuncName_))
		{
			// Function-driven steps recompute their value and replace the current one with it.
			setValue( getCalculatedValue() );
		}
		else if( iCondition_ == Condition.eGET )
		{
			// An eGET step with a stat copies the stat's total; otherwise the delta is added. E.g.
			// with goal 5, current 3 and delta 4, the result is capped at 5.
			if( !Stat.IsNull( pStat_ ) )
				setValue( pStat_.iValue_ );
			else
				updateValue( iValue );
		}
		else if( iCondition_ == Condition.eUDT )
		{
			updateValue( iValue );
		}
		else
		{
			updateValue( iValue );
		}

		// bCached catches the false-to-true change, so the player-info request is sent only when
		// the step first becomes achieved.
		bool bCached = bAchieved_;
		bAchieved_ = ( iCurrValue_ >= iGoal_ );
		
		pQuest_.updateQuest();
		
		if( !bCached && bAchieved_)
		{
			PlayerManager.shared.sendRequestUpdatePlayerInfo();
		}
		
		return bAchieved_;
	}
	
	/// <summary>
	/// Recomputes from the function or the stat without checking the quest or notifying anyone;
	/// delta-driven steps keep their value, re-capped at the goal.
	/// </summary>
	public void checkSubQuest()
	{
		if(!GUIManager.IsNullString(sFuncName_))
		{
			setValue( getCalculatedValue() );
		}
		else if( iCondition_ == Condition.eGET )
		{
			if( !Stat.IsNull( pStat_ ) )
				setValue( pStat_.iValue_ );
			else
				setValue( iCurrValue_ );
		}
		else if( iCondition_ == Condition.eUDT )
		{
			setValue( iCurrValue_ );
		}
		else
		{
			setValue( iCurrValue_ );
		}
		
		bAchieved_ = ( iCurrValue_ >= iGoal_ );
	}
	
	public void setAchieved()
	{
		iCurrValue_ = iGoal_;
		bAchieved_ = true;
		// Moves the sequence index one past the last entry, so getCurrSubQuestSequence then
		// returns null.
		iCurrSequence_ = pSubQuestSequences_.Count;
	}
	
	public void updateValue( int iValue )
	{
		// Adds the delta and caps the result at the goal; a negative delta lowers progress.
		iCurrValue_ = Mathf.Min( iCurrValue_ + iValue, iGoal_ );
	}
	
	public void setValue( int iValue )
	{
		iCurrValue_ = Mathf.Min( iValue, iGoal_ );
	}
	
	public bool didComplete()
	{
		return ( bAchieved_ && didShowAllSubQuestSequences() );
	}
	
	public bool didShowAllSubQuestSequences()
	{
		// This is true once the index reaches the last entry, and always true when there are none
		// (Count-1 is -1). E.g. with 3 sequences, index 2 is enough.
		return iCurrSequence_ >= pSubQuestSequences_.Count - 1; 
	}
	
	public bool isOnlyTitle()
	{
		return Stat.IsNull( pStat_ ) && GUIManager.IsNullString( sFuncName_ );
	}
	
	public SubQuestSequence getCurrSubQuestSequence()
	{
		if(pSubQuestSequences_.Count == 0)
			return null;
		
		// This returns null when the index is past the end, after setAchieved or after advancing
		// beyond the last entry.
		if( iCurrSequence_>= pSubQuestSequences_.Count )
			return null;
		
		return pSubQuestSequences_[iCurrSequence_];
	}
	
	public void nextSubQuestSequence()
	{
		// The index is capped at Count, one past the last entry.
		iCurrSequence_ = Mathf.Min( iCurrSequence_ + 1, pSubQuestSequences_.Count );
	}
	
	public int getCalculatedValue()
	{
		// "none", empty and null all mean no function and give 0; unknown names also give 0 below.
		if(sFuncName_ == "none" || sFuncName_ == string.Empty || sFuncName_ == null)
			return 0;
		
		int iValue = 0;
		
		if(sFuncName_ == "func1")
		{
			iValue =FishManager.shared.getHappyFishCount();
		}
		else if(sFuncName_ == "func2")
		{
			iValue = FishManager.shared.getSatietyFishCount();
		}
		else if(sFuncName_ == "func3")
		{
			iValue = DecoManager.shared.getNeedCleanDecoCount();
		}
		else if(sFuncName_ == "func4")
		{
			iValue = FishManager.shared.getFullGrowthFishCount();
		}
		else if(sFuncName_ == "func5")
		{
			iValue = FishManager.shared.getTotalFishCount();
		}
		else if(sFuncName_ == "func6")
		{
			iValue = DecoManager.shared.getTotalDecoCount();
		}
		else if(sFuncName_ == "func7")
		{
			iValue = PlayerManager.shared.iLevel_;
		}
		else
		{
			iValue = 0;
		}
		
		return iValue;
	}
	
	public void reset( bool bResetStat )
	{
		// Clears progress and the sequence index; the linked Stat is rewound only when bResetStat
		// is true.
		iCurrValue_ = 0;
		bAchieved_ = false;
		iCurrSequence_ = 0;
		
		if( bResetStat && !Stat.IsNull( pStat_ ) )
			pStat_.reset();
	}
	
	public void skipTutorialSubQuest()
	{
		if( !Stat.IsNull(pStat_))
		{
			// Writes the goal straight into the stat, bypassing updateValue, so eGET steps see it
			// only on their next recompute.
			pStat_.iValue_ = iGoal_;
		}
	}
};
