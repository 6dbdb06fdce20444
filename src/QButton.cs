/*
 * Holds one on-screen button definition read from an XML node: an id, an arrow direction, a placed
 * screen rectangle and an anchor. The posRect attribute holds space-separated numbers. GUIManager
 * converts them into the placed rRect_, while rOriginalRect_ keeps the raw values.
 */
using System;
using UnityEngine;
using System.Xml;

[System.Serializable]
public class QButton
{
	public string sID_;
	
	public string sArrowDirection_;
	
	public Rect rRect_;

	public bool bUseRefRect_;
	public Rect rOriginalRect_;
	public Anchor iAnchor_;
	
	public QButton( XmlNode pNode )
	{
		sID_ = pNode.Attributes["id"].Value;
		
		sArrowDirection_ = pNode.Attributes["arrowDir"].Value;
		
		// With exactly four tokens, e.g. "10 20 100 40", the unanchored branch runs and iAnchor_
		// stays at its default, eUL. Any other count takes the anchored branch, which reads a
		// fifth token and so throws on fewer than five.
		string[] sRect = pNode.Attributes["posRect"].Value.Split(' ');
		
		if(sRect.Length == 4)
		{
			rRect_ = GUIManager.GetRect( int.Parse( sRect[0] ), int.Parse( sRect[1] ), int.Parse( sRect[2] ), int.Parse( sRect[3] ) );
			rOriginalRect_ = new Rect(int.Parse( sRect[0] ), int.Parse( sRect[1] ), int.Parse( sRect[2] ), int.Parse( sRect[3] ));
		}
		else
		{
			rRect_ = GUIManager.GetRect(new Rect(int.Parse( sRect[0] ), int.Parse( sRect[1] ), int.Parse( sRect[2] ), int.Parse( sRect[3] )), GUIManager.ParseAnchor(sRect[4]) );
			rOriginalRect_ = new Rect(int.Parse( sRect[0] ), int.Parse( sRect[1] ), int.Parse( sRect[2] ), int.Parse( sRect[3] ));
			iAnchor_ = GUIManager.ParseAnchor(sRect[4]);
		}
		
		// useRefRect is optional and is false when absent.
		if(pNode.Attributes["useRefRect"] != null)
			bUseRefRect_ = bool.Parse(pNode.Attributes["useRefRect"].Value);
		else
			bUseRefRect_ = false;
	}
	
	/// <summary>
	/// A button with an empty id counts as null too.
	/// </summary>
	public static bool IsNull( QButton pQB )
	{
		return ( pQB == null || string.IsNullOrEmpty( pQB.sID_ ) );
	}
};
