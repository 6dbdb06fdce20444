using UnityEngine;


public enum ItemType
{
    eNone,
    eFish,
    eDeco,
    eFood,
	eAcc,
	eSet,
    eCash,
};


public enum DecoType
{
	ePlant,
	eCoral,
	eSand,
	eBG,
	eEtc
}

public enum FishMoveState
{
	eFind,
	eStay,
	eMove,
	eHold,
	eShow,
	eKiss,
	eEat,
	eFollow,
	ePeck
}

public enum FishTresure
{
	eNone,
	eExp,
	eCoin,
	eRing,
	eRandom
}

public enum GamePhase{
	StandBy = 0,
	FeedFish = 1,
	TapFish = 2,
	FishInfo = 3,
	FishInfoSelected = 4,
	FishCam = 5,
	TryDeco = 6,
	EditDeco = 7,
	CleanDeco = 8,
	SwapTank = 9,
	BreedingTank = 10,
	Shop = 11,
	Social = 12,
	Setting = 13,
	Quest = 14,
	Gift = 15,
	/// <summary>
	/// None is last so adding a phase before it shifts its value; the explicit numbers make any
	/// reorder visible wherever phases are stored or compared as integers.
	/// </summary>
	None = 16
}


public enum GiftState
{
    eDeco,          // 장식품 포트 아이템
    eSet,           // 세트 패키지 아이템
    eCash,          // 캐시 패키지 아이템
    eFood           // 선물한 먹이
}

// 로그 전송을 위한 정보.
public enum J9LogType {
	/// <summary>
	/// Values start at 1 and are set explicitly because they are sent with log records; renumbering
	/// one changes what every later log entry means.
	/// </summary>
	eJ9LogLogin			= 1,        // 로그인
	eJ9LogLogout		= 2,        // 로그아웃
	eJ9LogStart			= 3,        // 게임(미니게임)을 시작할 때
	eJ9LogClear			= 4,        // 게임을 완료했을 때
	eJ9LogOver			= 5,        // 게임을 실패했을 때
	eJ9LogGet			= 6,        // 아이템을 획득했을 때 호출함
	eJ9LogBuyWithCoin	= 7,        // 코인으로 아이템 구매
	eJ9LogBuyWithCash	= 8,        // 캐쉬로 아이템 구매
	eJ9LogBuyInApp		= 9,        // 인앱결제(달러화)
    eJ9LogToBackground  = 10,       // 프로그램 최소화
    eJ9LogToForeground  = 11,       // 프로그램 복귀
    eJ9LogSell          = 12,       // 아이템 팔 때
    eJ9LogLevelUp       = 13,       // 캐릭터 레벨업
};

/// <summary>
/// Members follow the order given in their comments, 0 to 4; eHistoryStateMax must stay last so it
/// keeps equal to the number of real states.
/// </summary>
public enum HistoryState
{
	eFriendActivity,			// 0 친구활동
	eFriendRequest,				// 1 친구요청
	eBreedRequest,              // 2 품종교배신청
	eNotice,					// 3 공지
	eGiftGetItem,				// 4 쿠폰해제 받은 Gift Item
	eHistoryStateMax			// 여기서 끝
};

public enum HistoryType
{
	/// <summary>
	/// Values are implied by declaration order as noted, 0 to 6; a new type belongs at the end so
	/// stored values keep their meaning.
	/// </summary>
	eCheckSatiety,				// 0 배고픈 물고기가 있습니다.
	eCheckHappiness,			// 1 무서운 물고기가 있어
	eCheckDecoCleaning,			// 2 장식품을 청소 하세요.
	eBreedingRequest,			// 3 품종 교배 신청
	eFishPresent,				// 4 선물
	eCheckAngry,				// 5 화나 물고기가 있습니다.
	eCheckGiftItem				// 6 쿠폰해제 선물받은 GiftItem
};

// Kakao
public struct KakaoStruct
{
	public string title;
	public string message;
	public string iosUrl;
	public string androidUrl;
	public string excuteUrl;
}

// 로딩
public enum eLoadingState
{
	/// <summary>
	/// Steps are listed in their numbered order, 0 to 14; the two entries after eReset carry no
	/// number in their comments and follow on from it.
	/// </summary>
	eStandby,					// 0 로딩 기다림
	eCheckNetwork,				// 1 네트워크체크
	eVersionInfo,				// 2 버전체크
	eAssetDownload,				// 3 애셋번들다운로드
	eLogin,						// 4 로그인
	eCheckDefaultTank,			// 5 기본탱크가 있는지 체크
	eCreateDefaultTank,			// 6 기본탱크 만들기
    eCreateBreedingTank,        // 7 브리딩탱크 만들기
	eGiftItemInfo,              // 8 Gift Item 정보 다운로드
	eGameData,					// 9 게임데이터
	ePlayerInfo,				// 10 플레이어 정보
	eResetPlayerInfo,			// 11 플레이어 정보 리셋
	eLoadingEnd,				// 12 로딩 끝
	eLoadingFailed,				// 13 로딩 실패
	eReset,						// 14 전체 리셋
    eUpdateAppStore,
    eServerNotAvailable
};

// 로그인
public enum eLoginState
{
	/// <summary>
	/// The numbered comments give each state's value, 0 to 9, so new states belong at the end.
	/// </summary>
	eStandby,					// 0 로그인 기다림
	eUDIDLogin,					// 1 UDID 로그인
	eUserMainPopup,				// 2 임시ID일때 메인창 팝업
	eNewCreateID,				// 3 타이틀 신규ID 생성창 팝업
	eNewCreateRandomID,			// 4 임시ID 생성
	eCheckUserID,				// 5 ID체크 하기 전 UID 정보 체크
	eGameServerLogin,			// 6 게임서버로그인
	eReset,						// 7 리셋
	eLoginComplete,				// 8 로그인 완료
    eRequestUpLoad              // 9 유저 데이터 업로드 요구
};

// 퀘스트 상태
public enum QuestWindowPhase
{
	eShowQuestMainWindow,		// 퀘스트창 열린상태
	eHideQuestMainWindow		// 퀘스트창 안열린상태
};

public enum SFXKey
{
	eAccessory_01 = 0,
	eAccessory_02,
	eBreedingComplete,
	eBreedingStart,
	eBubble_01,
	eBubble_02,
	eButtonClick,
	eBuyLittleFish,
	eCam,
	eCheer,
	eCheerQuest,
	eCleanDeco,
	eClickFish_01,
	eClickFish_02,
	eClickFish_03,
	eCollect_01,
	eCollect_02,
	eEat_1,
	eEat_2,
	eFood,
	eFullGrowth,
	eGauge_01,
	eGauge_02,
	eHappy_01,
	eHappy_02,
	eHappy_03,
	eInactiveButton,
	ePay,
	eSplash_01,
	eSplash_02,
	eSplash_03,
	eTouch,
	eSFXMAX
};

// 로딩씬 상태값
public enum LoadingSceneState
{
	eStandby = 0,			// 기본 상태
	eElranor,				// 개발사 로고 애니메이션
	eBraraTec,				// 스튜디오 로고 애니메이션
	eLoading				// Loading 연출
};

public enum NotificationType
{
	eFeedFish = 0,			// 물고기 밥먹이기
	eTapFish = 1,			// 화난 물고기 터치하기
	eTapHappyFish = 2,		// 무서운 물고기 터치하기
	eCleanDeco = 3,			// 데코레이션품 청소하기
	eBreedingComplete = 4	// 교배 완료하기
}

public enum Menu{
	Wait,
	AddMeWait,
	ViewList,
	FindFriend,
	FindWithEmail,
	FindWithName,
	DeleteFriend,
	AddFollowerToFriend,
	AddByMailSuc,
	AddByMailFailNoMail,
	AddByMailFailDuplicated,
	AddByMailFailItIsYou,
	AddByNameSuc,
	AddByNameFailNoName,
	SearchFriend,
	SearchWait,
	SearchFail,
	SearchFailByTimeout,
	AddResult,
	AddResultWait,
	AddResultFail,
	ConnectFail,
	ReceivedGiftList,
	SendGIftList
}

// 현재 옵션 타입
public enum MenuState
{
	eDisabled,					// Disabled.
	eHidden,					// Hidden.
	eClosed,					// Closed.
	eStandby,					// 평상시(메뉴는 닫혀있는 상태)
	eTankSub,
	eTankBreeding,
	eFishInfo,
	eFishInfoWindow,
	eFriendList,
	eBuyDeco,
	eEditDeco,
	eCamera,
	eFacebook,
	eFriendVisit,
	eRandomVisit,
	eFood,
	eHelp,
	eGiftItem,
	eNone						// no state; never set, only compared
};


// 제품(탱크) 관련 컨셉 타입
public enum ScreenSize{
    eScreeniPhone,
    eScreeniPad
};


// 언어 변경 컨셉 타입
public enum Language{
	/// <summary>
	/// eMax stays last and equals the number of languages, here 2.
	/// </summary>
	eKr,        // 한국어
	eEn,        // 영어
	eMax        // 여기서 끝..
}


// 통신 컨셉 타입
public enum TARGET
{
    eLIVE,      // 라이브 리비
    eDEV        // 개발용 리비
}


// 통신 방식 컨셉 타입
public enum StatMethod
{
    eSum,       // stat code = stat code + stat param (예: coinStatCode = 20)
	eReplace    // stat code = stat param             (예: coinStatCode = 20, coinStatParam = 500 --> coinStatCode = 500)
}


public enum ShopPhase{
	eHome,
	eSpecialSet,
	eSpecialDiscount,
	eFishAll,
	eFishCoin,
	eFishCash,
	eDecoPlant,
	eDecoCoral,
	eDecoBG,
	eDecoSand,
	eDecoEtc,
	eFoodAll,
	eCashAll,
	eCustomizeHead,
	eCustomizeGlasses,
	eCustomizeMouth,
	eCustomizeEye,
	eInventoryAll,
	eInventoryFish,
	eInventoryDeco,
    eGiftItem		//쿠폰 상자
}


public enum MiscType
{
    Coin,           // 0 코인
    Heart,          // 1 하트
    Star,           // 2 별
	Smile
}



public enum ReqKind{
	addFriend,
	addFollower,
	addResearch,
	deleteFriend,
	infoFollower,
	infoResearch,
	infoFriend,
	none
}


public enum RequestInfo
{
	eInfo
}


// 상세UI 정보
public struct TankPrice{
	public int iNext_;		// 다음 탱크
	public int iCoin_;		// 코인
	public int iFriend_;	// 친구
	public int iCash_;		// 캐쉬
}


// QnA PHP 호출용
public enum PhotoImage
{
    None = 0,
    Img01,
    Img02,
    Img03,
    Img04,
    Img05,
    Img06,
    CustomCrop
};
