using UnityEngine;

// 내부 관리용 우정구 데이터
[System.Serializable]
public class DecoData : ItemData
{
	public int iID_;							// 우정구 번호
	public string sKind_;						// 우정구 종류(="DataName")			
	public string sModel_;						// 우정구 모델: sKind_가 _c.를 포함하면 포함하지 않은 string. Parsed Model.
	public string sBonusTarget_ = "none";		// 우정구가 특정 어류에게 행복도 보너스를 적용해 주면 해당 개체 명.
		//모른채는, all, 색상 단위, 개체 단위.
	
	public DecoType iType_;						// 우정구 타입
	public int iMinPlayerLevel_;				// 구매가능 최소 비숍 레벨
	public bool bCash_;							// 캐쉬 가격이냐?
	public int iStorePrice_;					// 상점 가격
	public int iBuyExp_;						// 구매 경험치
	public float fCleanPeriod_;					// 청소 주기(초단위)	

	public int iCoinReward_;					// 지불 금액
	public int iExpReward_;						// 획득 경험치

	public int iMinPopLevel_;					// 최소 강태공 레벨
	public float fHappyBonus_;					// 행복도 보너스
	public int iCoinBonus_;						// 금화 추가획득량
	public int iExpBonus_;						// 경험치 추가 획득량
	
	public Vector2 vScale_ = new Vector2( 4f, 4f );
	
	public bool bDiscount_ = false;
	public int iDiscountPrice_ = 0;
	
	public int iSalePrice_;



	/// <summary>
	/// Strips the last underscore-separated token when the kind contains "_c"; "Rock_Big_c1"
	/// becomes "Rock_Big". Names without "_c" come back unchanged.
	/// </summary>
	public static string ParseModelName(string sKind)
	{
		if(!sKind.Contains("_c"))
		{
			return sKind;
		}
		
		string[] tokens = sKind.Split('_');
		string res = string.Empty;
		

		for (int i=0; i<tokens.Length-1; i++)
		{
			res += tokens[i];
			if(i<tokens.Length-2)
			{
				res += "_";
			}
		}
		return res;
	}
	
	public override void loadImage() 
	{
		// Loads the shop texture only once; later calls reuse the cached image.
		if( ! pImage_ )
			pImage_ = (Texture2D)DataManager.GetResource("Shop/Deco/" + sImageName_, typeof(Texture2D));
    }


	/// <summary>
	/// Maps the bonus target to a localized label; empty or unrecognised targets share the
	/// "fish_is_null" text.
	/// </summary>
	public string getTargetLocalString()
	{
		if(GUIManager.IsNullString(sBonusTarget_))
		{
			return GUIManager.GetText("fish_is_null");
		}
		
		if(sBonusTarget_=="all")
		{
			return GUIManager.GetText("fish_is_all");
		}
		
		//colors
		if(sBonusTarget_=="black")
		{
			return GUIManager.GetText("fish_is_black");
		}
		if(sBonusTarget_=="white")
		{
			return GUIManager.GetText("fish_is_white");
		}
		if(sBonusTarget_=="red")
		{
			return GUIManager.GetText("fish_is_red");
		}
		if(sBonusTarget_=="blue")
		{
			return GUIManager.GetText("fish_is_blue");
		}
		if(sBonusTarget_=="green")
		{
			return GUIManager.GetText("fish_is_green");
		}
		
		if(sBonusTarget_=="goldfish")
		{
			return GUIManager.GetText("fish_is_goldfish");
		}
		if(sBonusTarget_=="guppy")
		{
			return GUIManager.GetText("fish_is_guppy");
		}
		if(sBonusTarget_=="goby")
		{
			return GUIManager.GetText("fish_is_goby");
		}
		if(sBonusTarget_=="butterfly")
		{
			return GUIManager.GetText("fish_is_butterfly");
		}
		if(sBonusTarget_=="clown")
		{
			return GUIManager.GetText("fish_is_clown");
		}
		
		if(sBonusTarget_=="angel")
		{
			return GUIManager.GetText("fish_is_angel");
		}
		if(sBonusTarget_=="tang")
		{
			return GUIManager.GetText("fish_is_tang");
		}

		return GUIManager.GetText("fish_is_null");
	}
	
	/// <summary>
	/// The discount price replaces the store price completely whenever the discount flag is set.
	/// </summary>
	public int getStorePrice()
	{
		if(bDiscount_)
		{
			return iDiscountPrice_;
		}
		else {
			return iStorePrice_;
		}
	}
	
}
