/// <summary>
/// Static integer ids for popup windows, grouped by feature. Values repeat across groups; for
/// example, 2 through 7 each appear several times, so an id identifies a window only within the
/// code that checks it. Several system windows use negative values. The fields are static but not
/// readonly, so any code can reassign them at runtime.
/// </summary>
public class WindowID {
	public static int   eLoading                            = -5;
	public static int   eQuitAlert                          = -4;	
	public static int   eNotification                       = -3;	
	public static int   eLevelUp                            = -2;
	public static int   eQuestRewardWindow                  = -1;	
	public static int	eLoadingTutorial_					= 0;
	public static int	eCongratulation						= 11;
	
	public static int 	eFullAlert				  			= 2; 
	public static int	eAskGrow							= 3;
	public static int	eSellFish							= 4;
	public static int	eSellDeco							= 5;
	public static int	eNeedMateFish						= 6;
	public static int	eWrongName							= 7;
	/// <summary>
	/// Shares the value 100 with eNetworkError.
	/// </summary>
	public static int	eMoveToOtherTank					= 100;
	// 매매 
	public static int	eBuyFish							= 22;
	public static int	eBuyDeco							= 33;
	// __WINDOWID_INVENTORY__09/06/2011
	public static int eInventoryFishInfo                    = 44;
	public static int eInventoryDecoInfo                    = 55;
	//__WINDOWID_INVENTORY__
	//__GOTFISH__ 14/03/2011							
	public static int	eQuestWindow			      		= 9;
	
	/// <summary>
	/// These three have no initializer and therefore start at 0, the same value as
	/// eLoadingTutorial_.
	/// </summary>
	public static int	eFriendRequest;
	public static int	eBreedingRequest;
	public static int	eGotFishPresent;
	
	// __BREED_DEBUG_WINDOW__ 2011.02.14	
	// 번식 관련 
	public static int	eStartBreed							= 2;
	public static int	eNeeHeartForBreeding				= 3;
	public static int	eNeedBreedTank						= 4;
	public static int	eSpeedBreed							= 5;
	public static int	eCompleteBreed						= 6;
	// ___2011.03.02
	public static int	eNeedHeartSpeedBreed				= 7;
	// Current Tank 번식할 수 없을 때 표시 
	public static int	eUpgradeBreedTank					= 8;
	// Complete window
	public static int	eBreedCompleteNotice				= 12;

	// 알림 메시지 기타
    public static int	eBuyAcc								= 5;
	public static int	eGiftPopup							= 6;
	public static int	eNeedCash							= 4;
	public static int	eEmptyTank							= 3;
	public static int	eBuyFood							= 2;
	public static int	eBuyHeart							= 1;
	public static int	eFishList							= 10;
	// 쪽지 
	public static int	eFishListTip						= 3;
	
	//__NEW_FISH_IN_QUEST__
	public static int	eFishTresure						= 2;
	
	public static int	eGotNewFish							= 1;
	public static int   eFishDataDetail						= 5;
	
	//__TSTORE__ 10/06/2011
	public static int	eGotGift							= 1;
	/// <summary>
	/// The only id below -5, kept apart from the negative system ids above.
	/// </summary>
	public static int	eTstoreItemBuy						= -10;

	//__NETWORK_OFF__
	public static int	eNetworkError						= 100;	
}
