/*
 * Keeps one persistent instance that loads game data once server time is available. Update checks
 * the Escape key every frame. Once TimeManager reports server time, it loads the fish, accessory,
 * food, deco, set, cash and gift tables, then the player's tank, fish, food and deco lists, and
 * moves the menu to standby. LoadPlayerInfo parses the "playerInfo" pref into pDoc_ and re-arms
 * this load. GetResource finds assets in the bundle, in Resources, or among objects already
 * loaded.
 */
using UnityEngine;
using System.Xml;
using System.IO;

public class DataManager : MonoBehaviour
{
	public static DataManager shared = null;
	
	public bool bIsLoadingCompleted_ = false;
	
	public static AssetBundle	pBundle_;
	
	bool bDataLoaded_ = false;
	public static XmlDocument		pDoc_;
	
	void Awake ()
	{
		// A later copy destroys itself, so shared keeps the first instance.
		if (shared == null)
		{
			DontDestroyOnLoad(gameObject);
			shared = this;
		}
		else
		{
			Destroy(gameObject);
		}
		
		useGUILayout = false;
	}
	
	public static void LoadPlayerInfo()
	{
		pDoc_ = new XmlDocument();
		string xmlText = LoadingManager.GetPlayerPrefString("playerInfo");
		pDoc_.LoadXml(xmlText);
		
		// Clearing the flag makes the next Update repeat the whole table and player load;
		// ReloadPlayerInfo only reparses the document.
		shared.bDataLoaded_ = false;
	}
	
	public static void ReloadPlayerInfo()
	{
		pDoc_ = new XmlDocument();
		string xmlText = LoadingManager.GetPlayerPrefString("playerInfo");
		pDoc_.LoadXml(xmlText);
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
			Plugin.ExitAlert();	
			
	  	if (bDataLoaded_) {
			return;
		}
		
		if (TimeManager.shared != null && TimeManager.shared.bServerTimeLoaded_) {
			AquaringManager.UnloadUnusedResources();
			// The flag is set before loading, so the load runs once each time it is armed.
			bDataLoaded_ = true;
			
			FishManager.LoadFishData();			
			FishManager.LoadAccData();
			
			PlayerManager.LoadFoodData();
			DecoManager.LoadDecoData();
			ShopManager.LoadSetData();
			ShopManager.LoadCashData();
			PlayerManager.LoadGiftData();
			
			loadPlayer();
			
			MenuManager.shared.setState(MenuState.eStandby);
		}
	}
	
	public void loadPlayer()
	{
		PlayerManager.shared.loadPlayerInfo();

		TankManager.shared.loadTankList();			
		FishManager.shared.loadFishList();
		PlayerManager.shared.loadFoodList();
		DecoManager.shared.loadDecoList();
		
		// Runs after all the list loads above.
		TankManager.shared.loadDefaultTank();
		
		HistoryManager.shared.bCheckHistory_ = false;

		bIsLoadingCompleted_ = true;
	}
	
	public void loadFriend()
	{
		PlayerManager.shared.loadFriendInfo();
		
		TankManager.shared.loadFriendTankList();			
		FishManager.shared.loadFriendFishList();
		DecoManager.shared.loadFriendDecoList();
		
		TankManager.shared.loadDefaultTank();
	}
	
	/// <summary>
	/// Bundle entries are looked up by file name alone, and Resources.Load uses the full path. The
	/// last resort compares the name without extension against every loaded object of pType,
	/// returning the first match or null.
	/// </summary>
	public static Object GetResource(string sName, System.Type pType)
	{
		string sFileName = Path.GetFileName(sName);
		
		if(pBundle_ != null && pBundle_.Contains(sFileName))
		{
			return pBundle_.Load(sFileName);
		}
		else
		{
			Object pObject = Resources.Load(sName);
			
		    if(pObject != null)
			{
				return pObject;
		    }
			else
			{
		        Object[] arrObjects = Resources.FindObjectsOfTypeAll(pType);
		        string sObjectName = Path.GetFileNameWithoutExtension(sFileName);
				
				foreach(Object pObj in arrObjects)
				{
		            if(pObj.name == sObjectName)
					{
						return pObj;
					}
				}
				
				return null;
		    }
		}
	}
}
