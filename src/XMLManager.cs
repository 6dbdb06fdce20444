/*
 * Loads and saves XML documents and reads typed values from attributes. One XMLManager survives
 * scene loads as shared and runs the download coroutine, which passes the parsed document, or
 * null, to a callback. LoadData reads a bundled resource on iPhone and Android and a file under
 * Assets/Resources elsewhere. SaveData writes only in the Windows or macOS editor. The attribute
 * getters fall back to a default when the attribute is missing, and the Update and Add helpers
 * change attributes in place.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Collections;

public class XMLManager : MonoBehaviour
{
	public static XMLManager		shared;		
	
	private void Awake()
	{
		// The first instance becomes shared and is kept across scenes; any later one destroys its
		// own GameObject at once and returns before touching useGUILayout.
		if (shared == null)
		{
			shared = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		useGUILayout = false;
	}
    

    public delegate void XMLLoadedFucn(XmlDocument pRoot);

    /// <summary>
    /// Runs asynchronously; pRet gets the parsed document only after the download finishes, or null
    /// when the download fails or its text is no XML.
    /// </summary>
    public void loadDataFromWeb(string sPath, XMLLoadedFucn pRet)
    {
        StartCoroutine(loadDataFromWebCoroutine(sPath, pRet));
    }

    IEnumerator loadDataFromWebCoroutine(string sPath, XMLLoadedFucn pRet)
    {
        print("load start : " + Path.GetFileName(sPath));

        WWW pWWW = new WWW(sPath);
        // Yielding on the WWW suspends the coroutine until the download finishes, so the callback
        // runs only after that.
        yield return pWWW;

        print("load complete : " + Path.GetFileName(sPath));

        if (!string.IsNullOrEmpty(pWWW.error))
        {
            print("load failed : " + Path.GetFileName(sPath) + " : " + pWWW.error);
            pRet(null);
            yield break;
        }

        XmlDocument pRoot_ = new XmlDocument();
        // With a null resolver, LoadXml does not fetch external DTDs or entities.
        pRoot_.XmlResolver = null;
        try
        {
            pRoot_.LoadXml(pWWW.text);
        }
        catch (XmlException e)
        {
            print("load xml failed : " + Path.GetFileName(sPath) + " : " + e.Message);
            // A parse failure hands null to the callback; the completion message below still
            // prints.
            pRoot_ = null;
        }

        print("load xml complete : " + Path.GetFileName(sPath));

        pRet(pRoot_);
    }
		
    public static System.Xml.XmlDocument LoadData(string sPath, string sFileName)
	{
	    if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			// On devices the resource is looked up by path plus file name without its extension.
			TextAsset tDatAsset = (TextAsset)DataManager.GetResource(sPath+"/"+Path.GetFileNameWithoutExtension(sFileName), typeof(TextAsset));
			XmlDocument doc = new XmlDocument();
			print(tDatAsset.text);
			doc.LoadXml(tDatAsset.ToString());
		    return doc;
	    }
	
		// Elsewhere the path is resolved against the working directory; an empty name or a missing
		// file returns null.
		string fileNameWithPath = Path.GetFullPath("Assets/Resources/"+sPath+"/" + sFileName);
		
		if (string.IsNullOrEmpty(sFileName) || !File.Exists(fileNameWithPath))
		{
			print("File does not exist : " + fileNameWithPath);
			return null;
		}
		
		XmlTextReader pReader_ = new XmlTextReader(fileNameWithPath);
        System.Xml.XmlDocument pRoot_ = new System.Xml.XmlDocument();
        pRoot_.Load(pReader_);
		pReader_.Close();
		
		print("loaded : " + fileNameWithPath);
		return pRoot_;
	}

    public static bool SaveData( XmlDocument pRoot, string sPath, string sFileName )
	{
	    // Outside the editors nothing is written and true is still returned; in the editor only an
	    // existing file is overwritten.
	    if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
	        if (pRoot == null)
		    {
			    print("xml root did not loaded");
			    return false;
		    }
		    string fileNameWithPath = Path.GetFullPath("Assets/Resources/"+sPath+"/" + sFileName);
		    if (string.IsNullOrEmpty(sFileName) || !File.Exists(fileNameWithPath))
		    {
			    print("File does not exist : " + fileNameWithPath);
			    return false;
		    }
		    pRoot.Save(fileNameWithPath);
		    print("saved : " + fileNameWithPath);
	    }
		return true;
	}
	
	public static bool bGetAttribute(XmlNode pNode, string sName, bool bDefault = true)
	{
		// A present value that bool.TryParse rejects is logged and yields the default; TryParse
		// accepts only true or false, in any letter case, so 1 gives the default.
		if (pNode.Attributes[sName] != null)
		{
			bool bRet = true;
			bool bResult = bool.TryParse(pNode.Attributes[sName].Value, out bRet);
			if (bResult)
				return bRet;
			else
				Debug.Log("parse failed bool : " + sName);
		}
		return bDefault;
	}

	public static int iGetAttribute(XmlNode pNode, string sName, int iDefault = 0)
	{
		if (pNode.Attributes[sName] != null)
		{
			int iRet = 0;
			// As with the bool getter, a missing or unparsable value returns iDefault, and only
			// the unparsable case is logged.
			bool bResult = int.TryParse(pNode.Attributes[sName].Value, out iRet);
			if (bResult)
				return iRet;
			else
				Debug.Log("parse failed int : " + sName);
		}
		return iDefault;
	}
	
	public static float fGetAttribute(XmlNode pNode, string sName, float fDefault = 0)
	{
		if (pNode.Attributes[sName] != null)
		{
			float fRet = 0;
			bool bResult = float.TryParse(pNode.Attributes[sName].Value, out fRet);
			if (bResult)
				return fRet;
			else
				Debug.Log("parse failed float : " + sName);
		}
		return fDefault;
	}
	
	public static Rect rGetAttribute(XmlNode pNode, string sName)
	{
		if (pNode.Attributes[sName] != null)
			return GUIManager.ParseRect(pNode.Attributes[sName].Value);
		return new Rect(0, 0, 0, 0);
	}
	
	public static Color cGetAttribute(XmlNode pNode, string sName)
	{
		if (pNode.Attributes[sName] != null)
		{
			return GUIManager.ParseColor(pNode.Attributes[sName].Value);
		}
		return Color.white;
	}
	
	public static Color cGetAttribute(XmlNode pNode, string sName, Color cDefault)
	{
		if (pNode.Attributes[sName] != null)
		{
			return GUIManager.ParseColor(pNode.Attributes[sName].Value);
		}
		return cDefault;
	}
	
	public static Anchor aGetAttribute(XmlNode pNode, string sName, Anchor iDefault = Anchor.eUL)
	{
		if (pNode.Attributes[sName] != null)
			return GUIManager.ParseAnchor(pNode.Attributes[sName].Value);
		return iDefault;
	}
	
	public static string sGetAttribute(XmlNode pNode, string sName, string sDefault = null)
	{
		if (pNode.Attributes[sName] != null)
		{
			return pNode.Attributes[sName].Value;
		}
		return sDefault;
	}

    public static void AddAttribute(XmlNode pNode, string sName, string sValue)
	{
		// The attribute is created through the owner document and appended;
		// XmlAttributeCollection.Append replaces any attribute of the same name.
		XmlAttribute pAttr_ = pNode.OwnerDocument.CreateAttribute(sName);
		pAttr_.Value = sValue;
		pNode.Attributes.Append(pAttr_);
	}
	
	public static void UpdateAttribute(XmlNode pNode, string sName, string sValue)
	{
		// A null value removes the attribute rather than storing an empty one; the Texture2D and
		// Font overloads do the same for a null object and otherwise store its name.
		if (sValue == null)
		{
			RemoveAttribute(pNode, sName);
			return;
		}
		
		if (pNode.Attributes[sName] != null)
		{
			pNode.Attributes[sName].Value = sValue;
		}
		else
		{
			AddAttribute(pNode, sName, sValue);
		}
	}
	
	public static void UpdateAttribute(XmlNode pNode, string sName, Texture2D pTex)
	{
		if (pTex == null)
		{
			RemoveAttribute(pNode, sName);
			return;
		}
		
		if (pNode.Attributes[sName] != null)
		{
			pNode.Attributes[sName].Value = pTex.name;
		}
		else
		{
			AddAttribute(pNode, sName, pTex.name);
		}
	}
	
	public static void UpdateAttribute(XmlNode pNode, string sName, Font pFont)
	{
		if (pFont == null)
		{
			RemoveAttribute(pNode, sName);
			return;
		}

		if (pNode.Attributes[sName] != null)
		{
			pNode.Attributes[sName].Value = pFont.name;
		}
		else
		{
			AddAttribute(pNode, sName, pFont.name);
		}
	}
	
	public static void RemoveAttribute(XmlNode pNode, string sName)
	{
		// RemoveNamedItem returns null when the name is absent, so removing a missing attribute
		// changes nothing.
		pNode.Attributes.RemoveNamedItem(sName);
	}
	
	public static XmlNode AddChildNode(string sName, XmlNode pNode)
	{
		// Creates an element with no namespace in the parent's document and appends it as the last
		// child, returning it so callers can add attributes.
		XmlNode pChild_ = pNode.OwnerDocument.CreateNode(XmlNodeType.Element, sName, null);
		pNode.AppendChild(pChild_);
		return pChild_;
	}
}
