/*
 * Runs the food bar: a singleton UI button that draws the selected food's count and icon. It keeps
 * a row of FoodBtn children, one per food the player owns. showFoodBtns rebuilds that row through
 * checkFoodBtn, and opens the shop's food list when the player has no food. Each button points
 * back here with the action setFood, which records the choice on PlayerManager and keeps the
 * button's texture for drawing.
 */
using UnityEngine;
using System.Collections;

public class FoodManager : UIButton {
	public static FoodManager shared;
	
	public bool bShowFoods_ = false;
	
	public GameObject pModel_;
	
	public Texture2D pCurrFood_ = null;
	
	public GUIStyle pFoodCountStyle_;
	
	void Awake() {
		useGUILayout = false;
		// shared is set in Awake, so other scripts can reach it before Start calls init.
		shared = this;
	}
	
	void Start() {
		init();
	}
	
	public override void init() {
		base.init();
		
		bShowFoods_ = false;
		
		pFoodCountStyle_ = new GUIStyle();
		pFoodCountStyle_.font = GUIManager.GetFont("Nanum");
		pFoodCountStyle_.fontSize = GUIManager.GetFontSize(20.0f);
		pFoodCountStyle_.alignment = TextAnchor.LowerCenter;
		pFoodCountStyle_.normal.textColor = Color.white;
		pFoodCountStyle_.padding = new RectOffset((int)GUIManager.GetX(10.0f), 0, 0, (int)GUIManager.GetY(8.0f));
	}
	
	void Update () {
		update();
	}
	
	public override void Draw() {
		base.Draw();
		
		if(PlayerManager.shared.pCurrFood_ != null) {
			if(!GUIManager.IsNullString(PlayerManager.shared.pCurrFood_.sID_)) {
				// The ###,##0 format adds thousands separators and shows zero as 0; 1234 becomes
				// 1,234.
				GUI.Label(cCurrRect_, PlayerManager.shared.pCurrFood_.iCount_.ToString("###,##0"), pFoodCountStyle_);
			}
		}
		
		if(pCurrFood_ != null) {
			GUI.DrawTexture(UIView.AddRect(cCurrRect_, GUIManager.GetRectAResize(21.0f, 8.0f, -44.0f, -36.0f, Anchor.eUL)), pCurrFood_);
		}
	}
	
	public void showFoodBtns() {
		show();
		
		checkFoodBtn();
		
		if(pChildViews_.Count == 0) {
			MenuManager.shared.showShop();
			ShopManager.shared.showFoodAll();
			
		} else {
			foreach(FoodBtn pOne in pChildViews_) {
				// Only initialized, hidden buttons are shown.
				if(pOne.bInitialized_ && pOne.bHidden_) {
					pOne.show();
				}
			}
		}
	}
	
	public void hideFoodBtns() {
		foreach(FoodBtn pOne in pChildViews_) {
			pOne.hide();
		}
	}
	
	public void checkFoodBtn() {
		ArrayList pFoodInfos = PlayerManager.shared.pFoodInfos_;
		
		bool exist = false;
		foreach(FoodInfo pFood in pFoodInfos) {
			exist = false;
			foreach(FoodBtn pView in pChildViews_) {
				if(pView.iFoodID_ == pFood.pData_.iID_) {
					exist = true;
				}
			}
			
			if(!exist) {
				addFoodBtn(pFood);
			}
		}
		
		// Removal iterates a copy, because removing from pChildViews_ while enumerating it would
		// throw.
		ArrayList pRemoved = new ArrayList(pChildViews_);
		
		foreach(FoodBtn pView in pRemoved) {
			exist = false;
			foreach(FoodInfo pFood in pFoodInfos) {
				if(pView.iFoodID_ == pFood.pData_.iID_) {
					exist = true;
				}
			}
			
			if(!exist) {
				print("remove");
				pChildViews_.Remove(pView);
				Destroy(pView.gameObject);
			}
		}
		
		int i = 0;
		float fMargin = 43.0f;
		float fBtnWidth = 66.0f;
		float fHeight = 74;
		
		// Centers the row. For 3 buttons the width is 3 * 66 + 2 * 43 = 284, so x starts at -142
		// and the buttons sit at -142, -33 and 76.
		float x = -(pChildViews_.Count * fBtnWidth + fMargin * (pChildViews_.Count - 1)) * 0.5f;
		
		foreach(FoodBtn pView in pChildViews_) {
			// Buttons not yet initialized get unscaled coordinates and a hidden y of 10.
			// Initialized ones are resized through GUIManager and hidden at a scaled y of 850.
			if(!pView.bInitialized_) {
				pView.cShownRect_ = new Rect(x, -142, fBtnWidth, fHeight);
				pView.iAnchor_ = Anchor.eDC;
				pView.cHiddenRect_ = pView.cShownRect_;
				pView.cHiddenRect_.y = 10;
				
				pView.cCurrRect_ = pView.cHiddenRect_;
			} else {
				pView.cShownRect_ = GUIManager.GetRectAResize(x, -142, fBtnWidth, fHeight, Anchor.eDC);
				pView.cHiddenRect_ = pView.cShownRect_;
				pView.cHiddenRect_.y = GUIManager.GetY2(850);
				
				pView.cCurrRect_ = pView.cHiddenRect_;
			}
			
			x += fBtnWidth + fMargin;
			
			i++;
		}
	}
	
	private void addFoodBtn(FoodInfo pF) {
		GameObject pNew = (GameObject)GameObject.Instantiate(pModel_);
		pNew.transform.position = Vector3.zero;
		pNew.transform.parent = transform;
		
		FoodBtn pBtn = pNew.GetComponent<FoodBtn>();
		
		pBtn.sBtnImg_ = pF.pData_.sIconName_;
		// New buttons start hidden, with the current count as their title.
		pBtn.bHidden_ = true;
		pBtn.sTitle_ = pF.iCount_.ToString();
		pBtn.iFoodID_ = pF.pData_.iID_;
		pBtn.pDelegate_ = this.gameObject;
		pBtn.pAction_ = "setFood";
		pBtn.pInfo_ = pF;
		
		pChildViews_.Add(pBtn);
		
	}
	
	public void setFood(FoodBtn pBtn) {
		PlayerManager.shared.setFood(pBtn.pInfo_);
		pCurrFood_ = pBtn.pFoodTex_;
	}
	
	public void setFood(FoodInfo pF) {
		// Loads the icon by name from the GUI resource folder and leaves PlayerManager untouched.
		pCurrFood_ = (Texture2D)DataManager.GetResource("GUI/" + pF.pData_.sIconName_, typeof(Texture2D));
	}
	
	
	public void removeCurrFoodImage() {
		pCurrFood_ = (Texture2D)DataManager.GetResource("GUI/food_none", typeof(Texture2D));
	}
	
	public override void hide() {
		// Child buttons are hidden before the bar itself.
		hideFoodBtns();
		base.hide();
	}
}
