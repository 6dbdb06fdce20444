/*
 * A named counter loaded from XML that feeds quest progress. updateValue changes the value by
 * adding or replacing, clamped below at the starting value. It then forwards the raw input to
 * every linked SubQuest. Finally it passes the input to the parent stat through StatManager, or
 * refreshes the player info when there is no parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class Stat
{
	public string sName_;
	
	public int iValue_;
	public int iMinValue_;
	public StatMethod iMethod_;
	
	public string sParent_;

	public List<SubQuest> arrSubQuests_;
	
	public Stat( XmlNode pNode )
	{
		sName_ = pNode.Attributes["name"].Value;
		
		// The XML value is both the starting value and the floor; reset returns to it.
		iMinValue_ = iValue_ = int.Parse( pNode.Attributes["value"].Value );
		
		iMethod_ = Stat.ParseMethod( XMLManager.sGetAttribute( pNode, "method", null ) );
		
		sParent_ = pNode.Attributes["parent"].Value;
		
		arrSubQuests_ = new List<SubQuest>();
	}
	
	public static bool IsNull( Stat pS )
	{
		return ( pS == null || string.IsNullOrEmpty( pS.sName_ ) );
	}
	
	public static StatMethod ParseMethod( string sMethod )
	{
		// A missing or unknown method string defaults to summing.
		if(sMethod == null)
			return StatMethod.eSum;
		if(sMethod.ToLower() == "sum")
			return StatMethod.eSum;
		if(sMethod.ToLower() == "replace")
			return StatMethod.eReplace;
		
		return StatMethod.eSum;
	}
	
	public void updateValue( int iValue )
	{
		// With a floor of 0 and a value of 5, summing -8 gives 0, and replacing with 3 gives 3.
		if(iMethod_ == StatMethod.eSum)
			iValue_ = Mathf.Max( iMinValue_, iValue_ + iValue );
		else if(iMethod_ == StatMethod.eReplace)
			iValue_ = Mathf.Max( iMinValue_, iValue );
		
		foreach( SubQuest pSQ in arrSubQuests_ )
		{
			// Linked steps receive the raw input, not the clamped result.
			pSQ.updateSubQuest( iValue );
		}
		
		if( !GUIManager.IsNullString( sParent_ ) )
			StatManager.shared.updateValueWithNameToParent( sParent_, iValue );
		else
			PlayerManager.shared.updatePlayerInfo();
	}
	
	/// <summary>
	/// Sets the value without the clamp or parent propagation; linked steps are re-checked with a
	/// zero delta.
	/// </summary>
	public void setValue( int iValue )
	{
		iValue_ = iValue;
		
		foreach( SubQuest pSQ in arrSubQuests_ )
		{
			pSQ.updateSubQuest( 0 );
		}
	}
	
	public string getStringValue()
	{
		return iValue_.ToString();
	}
	
	public void reset()
	{
		iValue_ = iMinValue_;
	}
	
	public void addSubQuest( SubQuest pSubQuest )
	{
		if( !arrSubQuests_.Contains( pSubQuest ) )
			arrSubQuests_.Add( pSubQuest );
	}
};
