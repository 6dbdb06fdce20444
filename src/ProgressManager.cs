/*
 * Loads localized loading-progress strings into a dictionary in Awake and serves text lookups and
 * a banned-word name check from it.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;

public class ProgressManager : MonoBehaviour 
{
	public static ProgressManager sharde = null;
	
	public Dictionary<string, string> pTextDic_ = new Dictionary<string, string>();
	
	void Awake()
	{
		sharde = this;
		
		// The language is set up first because loadText reads GUIManager.iLan_.
		if(!PlayerPrefs.HasKey("language"))
		{
			Debug.Log("GUIManager. Init Language");
			GUIManager.InitLanguage();
		}
		this.loadText();
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	public void loadText()
	{
		TextAsset pDataText = (TextAsset)Resources.Load("data/language");
		XmlDocument pRootDoc = new XmlDocument();
		pRootDoc.LoadXml(pDataText.text);
		
		
		// Korean selects the kr attribute, and every other language uses en.
		string sLan = "en";
		if(GUIManager.iLan_ == Language.eKr)
		{
			sLan = "kr";
		}
		
		XmlNode pArea = pRootDoc["J9Aqua"]["loading_progress"];
		foreach(XmlNode pNode in pArea)
		{
			// Each node needs an id and the chosen language attribute, and a repeated id makes Add
			// throw.
			pTextDic_.Add (pNode.Attributes["id"].Value, pNode.Attributes[sLan].Value);
		}

	}
	
	public string GetText(string sKey)
	{
		if(pTextDic_.ContainsKey(sKey))
		{
			return pTextDic_[sKey];
		}
		
		return "no text for key : " + sKey;
	}
	
	public bool NameFilter (string sStr)
	{
		// name_filter holds comma-separated words; a name containing any of them is rejected, so
		// "xcdy" fails against "ab,cd".
		string[] str = pTextDic_["name_filter"].Split(',');
		
		for(int i = 0; i < str.Length; i++)
		{
			if(sStr.Contains(str[i]))
				return false;
		}
		
		return true;
	}
}
