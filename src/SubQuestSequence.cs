/*
 * One display step of a SubQuest read from XML: the button, image and label to show, and an
 * optional screen offset converted by GUIManager. It also holds an image name that stays "none"
 * when the attribute is absent or empty.
 */
using UnityEngine;
using System.Xml;

public class SubQuestSequence
{
	public string sButton_;
	public string sImage_;
	public string sLabel_;
	public Vector2 vOffset_ = Vector2.zero;
	public string sImageName_ = "none";
	
	public SubQuestSequence( XmlNode pNode )
	{
		// The button, image and label attributes are required; a missing one throws.
		sButton_ = pNode.Attributes["button"].Value;
		sImage_ = pNode.Attributes["image"].Value;
		sLabel_ = pNode.Attributes["label"].Value;
		
		if( pNode.Attributes["offset"] != null )
			vOffset_ = GUIManager.GetPosition2( GUIManager.ParseV2( pNode.Attributes["offset"].Value ) );
		
		if(pNode.Attributes["imagename"] != null && !GUIManager.IsNullString(pNode.Attributes["imagename"].Value))
			sImageName_ = pNode.Attributes["imagename"].Value;
	}
	
	public static bool IsNull( SubQuestSequence pSQS )
	{
		return ( pSQS == null || string.IsNullOrEmpty( pSQS.sButton_ ) );
	}
};
