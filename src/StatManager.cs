/*
 * Keeps player stats both in a list, in XML order, and in a dictionary by name. Awake publishes
 * the instance through shared. Start then builds the stats from the XML saved under "statData" and
 * fills their values by position from PlayerManager's comma-separated sStat_. getStatString writes
 * the values back in the same order. Name-based updates climb to a parent name when the exact name
 * is unknown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;				// StreamReader

[System.Serializable]
public class StatManager {

	public static StatManager shared = null;

	public void Awake()
	{
		StatManager.shared = this;
	}
	
	public void Start()
	{
		// The list must be filled before initStatData, which assigns values by list position.
		this.initStats();
		this.initStatData();
		bIsLoadingCompleted_ = true;
	}

	public bool		bIsLoadingCompleted_ = false;
	public void initStats()
	{
		string sXML = LoadingManager.GetPlayerPrefString("statData");
		if ( sXML != null && sXML != string.Empty )
		{
			XmlDocument		pXmlDoc		= new XmlDocument();
			
			pXmlDoc.LoadXml(sXML);
			
			XmlNode			pXmlNodeList	= pXmlDoc["Stats"];					// XML 컨텐츠 엘리먼트 가져오기
			
			foreach ( XmlNode pNode in pXmlNodeList )
			{
				Stat stat = new Stat( pNode );	// 받아온 xml의 해당 Stat 노드를 넣어준다.
				// Dictionary.Add throws on a repeated name, so stat names in the XML must be
				// unique.
				this.pDicStats_.Add( stat.sName_ , stat );
				this.pStats_.Add( stat );
			}
		}
	}
	
	void initStatData()
	{
		string sStat = PlayerManager.shared.sStat_;
		if ( GUIManager.IsNullString( sStat ) )
		{
			Debug.Log("=========================== stat value is null");
			return;
		}

		string[] sStatValues = sStat.Split(',');
		int iIndex = 0;
		int iLen = sStatValues.Length;
		if ( iLen == 0 )
		{
			return;
		}
		
		int iValue = 0;
		foreach ( Stat stat in this.pStats_ )
		{
			// The first value goes to the first stat; an unparsable value leaves that stat
			// unchanged, stats beyond the value count keep theirs, and extra values are ignored.
			if ( int.TryParse( sStatValues[iIndex] , out iValue ) )
			{
				stat.iValue_ = iValue;
			}
			
			iIndex ++;
			if ( iIndex >= iLen )
			{
				break;
			}
		}
	}

	public string getStatString()
	{
		if ( pStats_ == null || pStats_.Count == 0 )
		{
			// With no stats loaded, the stored string passes through unchanged.
			return PlayerManager.shared.sStat_;
		}
		int iValue = 0;
		string sPids = string.Empty;
		foreach ( Stat stat in this.pStats_ )
		{
			iValue = stat.iValue_;
			sPids += iValue.ToString() + ",";
		}
		// Drops the trailing comma, e.g. values 3, 0 and 12 give "3,0,12".
		sPids = sPids.Remove( sPids.Length - 1 );
		return sPids;
	}

	public void updateValueWithName( string sStatName , int iValue )
	{
		if ( this.pDicStats_.ContainsKey( sStatName ) == false )
		{
			// The last underscore segment is cut and the call retried, e.g. "kill_boss_3" gives
			// iIndex 10 and the parent "kill_boss". Names without an underscore stop the search
			// with no update.
			string[] sSplit = sStatName.Split('_');
			if ( sSplit.Length >= 2 )
			{
				int iIndex = sStatName.Length - sSplit[ sSplit.Length - 1 ].Length;
				string sParentStatName = sStatName.Substring( 0 , iIndex - 1 );
				this.updateValueWithName( sParentStatName , iValue );
			}
			return;
		}

		this.pDicStats_[ sStatName ].updateValue( iValue );
		PlayerManager.shared.updatePlayerInfo();
	}
	
	public void updateValueWithNameToParent( string sStatName , int iValue )
	{
		// There is no parent fallback here, and player info is refreshed only when the name is
		// missing.
		if ( this.pDicStats_.ContainsKey( sStatName ) )
		{
			this.pDicStats_[ sStatName ].updateValue( iValue );
		}
		else
		{
			Debug.Log("No Parent : " + sStatName);
			PlayerManager.shared.updatePlayerInfo();			
		}
	}

	public int getStatValue( string sStatName )
	{
		if ( this.pDicStats_.ContainsKey( sStatName ) )
		{
			return this.pDicStats_[ sStatName ].iValue_;
		}
		return 0;
	}
	
	public void setStatValue( string sStatName , int iValue )
	{
		// The indexer throws for an unknown name, unlike getStatValue, which returns 0.
		this.pDicStats_[ sStatName ].setValue( iValue );
		PlayerManager.shared.updatePlayerInfo();
	}
	
	public Dictionary<string,Stat>	pDicStats_ = new Dictionary<string, Stat>();
	public List<Stat> pStats_ = new List<Stat>();
	public Stat getStat( string sStatName )
	{
		if ( this.pDicStats_.ContainsKey( sStatName ) )
		{
			return this.pDicStats_[ sStatName ];
		}
		return null;
	}
}
