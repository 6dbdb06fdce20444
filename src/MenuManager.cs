/*
 * Runs the bottom menu dock as a state machine. The dock is a toggle button, and each MenuState
 * decides which named child buttons are visible. setState is the single entry point: it remaps
 * standby into a visit state when visiting a friend, sets rect variants, hides all children, and
 * then shows the set for the new state. Update auto-hides a closed dock after fHidingTime_ seconds
 * and sets bWillShow_ when a touch outside a hidden dock begins; showMenus consumes that flag.
 * Draw handles taps on the dock itself and closes the extra panel when a touch ends outside it.
 */
using UnityEngine;

public class MenuManager : UIButton
{	
	/// <summary>
	/// Seconds the dock may stay shown in eClosed before it switches to eHidden.
	/// </summary>
	public float fHidingTime_ = 3.0f;
	public float fHidingTimer_ = 0.0f;
	
	/// <summary>
	/// While true, neither a touch nor a tap brings the hidden dock back; activate clears it.
	/// </summary>
	public bool bDeactivateAfterHidden_ = false;
	
	public MenuState iState_ = MenuState.eStandby;
	
	public Texture2D pOpenImage_;
	public Texture2D pCloseImage_;
	
	public GUIStyle pWideDock_;
	public GUIStyle pNarrowDock_;
	
	/// <summary>
	/// Given in design coordinates and converted once in init; a touch ending outside it closes the
	/// extra panel.
	/// </summary>
	public Rect cEtcRect_ = new Rect(0f, 67f, 145f, 338f);
	
	public bool bMenuDraw_ = true;	
	/// <summary>
	/// Frame time capped at 0.05 s, refreshed at the start of each Update.
	/// </summary>
	public static float timedelta;
	
	public static MenuManager shared = null;
	
	public Rect cTankRectM_;
	public Rect cFishInfoRectM_;
	public Rect cFriendRectM_;
	
	public Rect cTankRectF_;
	public Rect cFishInfoRectF_;
	public Rect cFriendRectF_;
	
	public UIButton pBackBtn_;
	public UIButton pTankBtn_;
	
	public UIButton pFishInfoBtn_;
	public UIButton pFriendBtn_;
	public UIButton pCamera_;
	
	public Texture2D pNewTex_;
	
	public bool bHeartShopBtn_;
	
	public bool bIsBlink_ = false;
	
	/// <summary>
	/// Set by a touch or tap on a hidden dock and cleared by showMenus, which Update calls in the
	/// same frame or the next one.
	/// </summary>
	private bool bWillShow_ = false;
	
	private void Awake ()
	{
		MenuManager.shared = this;
	}
	
	private void Start ()
	{
		// init must run before setState, because setState uses the button references found there.
		this.init();
		this.setState(MenuState.eStandby);
	}
	
	public override void init ()
	{
		base.init ();
		
		this.cEtcRect_ = GUIManager.GetRect(cEtcRect_);
		
		// Each lookup finds the named child and then the first UIButton under it.
		pBackBtn_ = transform.FindChild("MenuBack").GetComponentInChildren<UIButton>();
		pTankBtn_ = transform.FindChild("MenuTankChange").GetComponentInChildren<UIButton>();
		
		pFishInfoBtn_ = transform.FindChild("MenuFishInfo").GetComponentInChildren<UIButton>();
		pFriendBtn_ = transform.FindChild("MenuFriend").GetComponentInChildren<UIButton>();
		pCamera_ = transform.FindChild("MenuTakeAPicture").GetComponentInChildren<UIButton>();
	}
	
	/// <summary>
	/// Sets the state.
	/// </summary>
	public void setState (MenuState iState)
	{		
		// A standby request is rewritten here into eFriendVisit or eRandomVisit while visiting, so
		// iState_ never holds eStandby during a visit.
		if(iState == MenuState.eStandby)
		{								
			if (ImageCropManager.shared.bShowChoiceImagePopup_)
			{
				ImageCropManager.shared.bShowChoiceImagePopup_ = false;
			}
			
			
			if(PlayerManager.shared.bVisitFriend_)
			{
				if(PlayerManager.shared.bIsFriend_)
				{
					iState = MenuState.eFriendVisit;	
				}
				else
				{
					iState = MenuState.eRandomVisit;
				}
				// Visits use the secondary button layout and home uses the primary one, so these
				// calls must run on every return to standby.
				pTankBtn_.setSecondaryRect();
				pFishInfoBtn_.setSecondaryRect();
				pFriendBtn_.setSecondaryRect();
			}
			else
			{
				pTankBtn_.setPrimaryRect();
				pFishInfoBtn_.setPrimaryRect();
				pFriendBtn_.setPrimaryRect();
			}

			FishManager.shared.hideMiniInfo();
			InteractionManager.shared.setState(GamePhase.StandBy);
			this.bHeartShopBtn_ = true;
		}
		else if(iState == MenuState.eFishInfo)
		{
			FishManager.shared.showMiniInfo();
			pFishInfoBtn_.setThirdRect();
			this.bHeartShopBtn_ = false;
		}
		else
		{
			FishManager.shared.hideMiniInfo();
			pFishInfoBtn_.setPrimaryRect();
			this.bHeartShopBtn_ = false;
		}		
		
		this.iState_ = iState;
		// The open image is the default; states that hide or close the dock replace it with the
		// close image in the switch below.
		this.pStyle_.normal.background = this.pOpenImage_;
		
		if(iState == MenuState.eFriendList)
		{
			setSecondaryRect();

			// Example: on a screen 960 wide with a friend panel 800 wide, 160 pixels remain, so a
			// back button 145 wide keeps its primary rect and one 200 wide takes the secondary
			// rect.
			if(Screen.width - FriendManager.shared.cShownRect_.width >= pBackBtn_.cShownRect_.width)
			{
				pBackBtn_.setPrimaryRect();
			}
			else
			{
				pBackBtn_.setSecondaryRect();
			}
		}
		else
		{
			setPrimaryRect();
			pBackBtn_.setPrimaryRect();
		}
		
		// Every call starts from the same base: friend panel hidden, dock shown, all children
		// hidden. Each case then only shows what it needs, so no button from the previous state is
		// left visible.
		FriendManager.shared.hide();
		this.show();
		this.hideChildViews();
		
		switch (this.iState_)
		{
		// Disabled and hidden both hide the dock itself; disabled also blocks the touch re-show in
		// Update and the tap toggle in Draw.
		case MenuState.eDisabled:

			this.hide();
			this.pStyle_.normal.background = this.pCloseImage_;
				
			break;
		case MenuState.eHidden:

			this.hide();
			this.pStyle_.normal.background = this.pCloseImage_;
			break;
		case MenuState.eClosed:
			this.pStyle_.normal.background = this.pCloseImage_;
			DecoManager.shared.cancelBuyDeco();
			InteractionManager.shared.setState(GamePhase.StandBy);
			
			// sButtonName_ is the key QuestManager.actableGUI checks, so the tutorial can allow or
			// block the dock by state.
			this.sButtonName_ = "ui_show";
			
			break;
		// Standby also resets the camera focus.
		case MenuState.eStandby:
								
			this.showChildView("DockWide");
				
			this.showChildView("MenuTank");
			this.showChildView("MenuFishInfo");
			this.showChildView("MenuFriend");
			this.showChildView("MenuShop");
				
			this.showChildView("MenuOpenEtc");

			this.showChildView("MenuFishbook_mine");
			this.showChildView("MenuFood");
				
			CameraManager.shared.FocusToDefault();
				
			this.sButtonName_ = "ui_hide";
			
			break;
		case MenuState.eTankSub:
			
			this.showChildView("DockWide");
				
			this.showChildView("MenuTankChange");
			this.showChildView("MenuTankBreeding");
			this.showChildView("MenuDecoEdit");
			this.showChildView("MenuCamera");
				
			this.showChildView("MenuOpenEtc");
			
			this.showChildView("MenuFishbook_mine");
				
			this.showChildView("MenuBack");
			
			break;
		case MenuState.eTankBreeding:
			
			Debug.Log("setTankbreeding");
			
			this.showChildView("DockNarrow");
				
			this.showChildView("MenuFishbook_s");
			
			break;
		case MenuState.eFishInfo:	
			
			this.showChildView("DockNarrow");
			
			this.showChildView("MenuFishInfo");
			this.showChildView("MenuBack");
			
			break;
		case MenuState.eFishInfoWindow:	
		
			this.hide();
			this.showChildView("MenuFishbook_mine");
			
			break;
		// The friend list shows only a back button and the friend panel, with no dock background.
		case MenuState.eFriendList:
			
			this.showChildView("MenuBack");
			FriendManager.shared.show();
			
			break;
		case MenuState.eBuyDeco:
			
			this.showChildView("DockNarrow");
				
			this.showChildView("MenuBuyDeco");
			this.showChildView("MenuCancelBuyDeco");
			
			break;
		case MenuState.eEditDeco:
				
			this.showChildView("DockNarrow");
				
			this.showChildView("MenuSellDeco");
			this.showChildView("MenuMoveDeco");
			this.showChildView("MenuBack");
			
			break;
		case MenuState.eCamera:
			
			this.showChildView("DockNarrow");
			
			this.showChildView("MenuTakeAPicture");
			this.showChildView("Focus");
			pCamera_.setPrimaryRect();
			
			this.showChildView("MenuBack");
			
			break;
		case MenuState.eFacebook:
			
			this.showChildView("DockNarrow");
			
			this.showChildView("MenuTakeAPicture");
			this.showChildView("MenuFacebook");
			pCamera_.setSecondaryRect();
			
			this.showChildView("MenuBack");
			
			break;
		case MenuState.eFriendVisit:
			
			this.showChildView("DockWide");
				
			this.showChildView("MenuTankChange");
			this.showChildView("MenuFishInfo");
			pFishInfoBtn_.setSecondaryRect();
			this.showChildView("MenuFriend");
			this.showChildView("MenuGift");
			if(!PlayerManager.shared.bVisitUFO_)
			{
				this.showChildView("MenuFishbook_friend");
			}
			
			this.showChildView("MenuHome");
			
			break;
		case MenuState.eRandomVisit:
			
			this.showChildView("DockWide");
				
			this.showChildView("MenuTankChange");
			this.showChildView("MenuRequestFriend");
			this.showChildView("MenuFriend");
			
			
			this.showChildView("MenuHome");
			this.showChildView("MenuGift");
			
			break;
		case MenuState.eFood:
			
			this.showChildView("DockWide");
			
			this.showChildView("MenuFood");
			
			break;
		case MenuState.eHelp:
			
			
			this.showChildView("DockWide");
				
			this.showChildView("MenuTank");
			this.showChildView("MenuFishInfo");
			this.showChildView("MenuFriend");
			this.showChildView("MenuShop");

			// Help opens the extra panel at once instead of showing only its opener button.
			this.openEtc();
			this.showChildView("MenuFishbook_mine");
			this.showChildView("MenuFood");
			
			
			CameraManager.shared.FocusToDefault();
			
			this.sButtonName_ = "ui_hide";
			
			break;			
		default:
			
			break;
		}
	}
	
	public void showStandbyMenus ()
	{
		this.setState(MenuState.eStandby);

		// Releases any screenshot kept from the camera states.
		AquaringManager.shared.releaseScreenshot();
	}
	
	public void showMyFishbook ()
	{
		FishListManager.shared.showWindow();
		this.setState(MenuState.eDisabled);
	}
	
	public void showQuest ()
	{
		QuestManager.shared.showQuestMainWindow();
	}
	
	public void showHistory ()
	{
		HistoryManager.shared.showHistory();
	}

	public void showSetting()
	{
		SettingManager.shared.showWindow();
	}
	
	public void showFoods ()
	{
		this.setState(MenuState.eFood);
		FoodManager.shared.showFoodBtns();
	}
	
	public void openEtc ()
	{
		Debug.Log("Open ETC");
		this.hideChildView("MenuOpenEtc");
		
		this.showChildView("EtcBG");
		this.showChildView("MenuQuest");
		this.showChildView("MenuNews");
		this.showChildView("MenuSetting");
	}
			
	/// <summary>
	/// While the tutorial is incomplete this returns early, so the extra panel stays open.
	/// </summary>
	public void closeEtc()
	{
		if(!QuestManager.shared.bTutorialComplete_)
		{
			return;
		}

		this.showChildView("MenuOpenEtc");
		
		this.hideChildView("EtcBG");

		this.hideChildView("MenuQuest");
		this.hideChildView("MenuNews");
		this.hideChildView("MenuSetting");
	}
	
	/// <summary>
	/// Unlike closeEtc, this also hides the opener button and ignores the tutorial.
	/// </summary>
	public void hideEtc ()
	{
		this.hideChildView("MenuOpenEtc");
		
		this.hideChildView("EtcBG");
		
		this.hideChildView("MenuQuest");
		this.hideChildView("MenuNews");
		this.hideChildView("MenuSetting");
	}
	
	public void showTankSubMenus ()
	{
		this.setState(MenuState.eTankSub);
	}
	
	public void showChangeTank ()
	{
		this.setState(MenuState.eDisabled);
		InteractionManager.shared.setStateToSwapTank();
	}
	
	public void showBreedingTank ()
	{
		this.setState(MenuState.eDisabled);
		InteractionManager.shared.setStateToBreedingTank();
	}
	
	public void showSelfMating ()
	{
		this.setState(MenuState.eDisabled);
		InteractionManager.shared.setStateToSelfMating();
	}
	
	public void showEditDeco()
	{
		this.setState(MenuState.eEditDeco);
		InteractionManager.shared.setStateToEditDeco();
	}
	
	public void showCamera ()
	{
		this.setState(MenuState.eCamera);
		InteractionManager.shared.setStateToFishCam();
	}
	
	/// <summary>
	/// The first tap enters camera mode, and a second tap while in camera mode captures the screen.
	/// </summary>
	public void takeAPicture ()
	{		
		if (iState_ == MenuState.eCamera)
		{
			AquaringManager.shared.captureScreenshot();
		}
		else
		{
			this.setState(MenuState.eCamera);
			InteractionManager.shared.setStateToFishCam();		
		}
	}
	
	public void selectFishInfo ()
	{
		this.setState(MenuState.eFishInfo);
		InteractionManager.shared.setStateToFishInfo();
	}
	
	public void showFriendList ()
	{		
		this.setState(MenuState.eFriendList);
		InteractionManager.shared.setStateToSocial();
	}
	
	public void showGiftItem()
	{		
		// Gifts cannot be opened during a random visit.
		if(iState_ != MenuState.eRandomVisit)
		{
			this.setState(MenuState.eGiftItem);
			InteractionManager.shared.setStateToGiftItem();
		}
	}
	
	public void showShop ()
	{
		this.setState(MenuState.eDisabled);
		InteractionManager.shared.setStateToShop();
	}
	
	public void goToHome ()
	{
		this.setState(MenuState.eStandby);
		DailyBonusManager.shared.activate();
		PlayerManager.shared.goToHome();
	}
	
	public void showBreedingFishbook()
	{
		this.setState(MenuState.eTankBreeding);		
	}
	
	
	// timer
	private void Update ()
	{
		MenuManager.timedelta = Mathf.Min (Time.deltaTime, 0.05f);

		this.update ();
		
		// Auto-hide trace: with fHidingTime_ 3, a shown dock in eClosed switches to eHidden after
		// just over 3 seconds. The timer is held while the tutorial is incomplete and reset
		// whenever the dock is hidden or in another state.
		if(this.bHidden_ == false && this.iState_ == MenuState.eClosed)
		{
			if(QuestManager.shared.bTutorialComplete_ == false)
			{
				return;
			}
			else
			{
				this.fHidingTimer_ += Time.deltaTime;
				
				if(this.fHidingTimer_ > this.fHidingTime_)
				{
					this.fHidingTimer_ = 0.0f;
					this.setState(MenuState.eHidden);
				}
			}
		}
		else
		{
			this.fHidingTimer_ = 0.0f;
		}
		
		
		if(this.iState_ == MenuState.eHelp)
		{
			// In help mode the dock is made to refuse input again on every frame.
			this.bTakeInput_ = false;
		}
		
		// A new touch outside the dock brings a hidden dock back, unless it was deactivated or
		// disabled, has no state, or the tutorial blocks its button.
		if(this.bHidden_ 
			&& QuestManager.shared.actableGUI(this.sButtonName_)
			&& InteractionManager.GetTouchCount() > 0 
			&& InteractionManager.GetTouchPhase(0) == TouchPhase.Began
			&& this.bDeactivateAfterHidden_ == false
			&& this.iState_ != MenuState.eNone
			&& this.iState_ != MenuState.eDisabled
			&& this.cCurrRect_.Contains(InteractionManager.GetTouchScreenPosition(0)) == false)
		{
			print(cCurrRect_);
			print(InteractionManager.GetTouchPosition(0));
			if(this.bWillShow_ == false)
			{
				this.bWillShow_ = true;
			}
		}
		
		if(this.bWillShow_)
		{
			this.showMenus();
		}
	}
	
	/// <summary>
	/// Only eHidden goes back to standby; other states, such as a deactivated dock, only become
	/// visible again with their state unchanged.
	/// </summary>
	public void showMenus ()
	{
		this.bHidden_ = false;
		if(iState_ == MenuState.eHidden)
		{
			this.setState(MenuState.eStandby);
		}
		this.bWillShow_ = false;
	}

	
	/// <summary>
	/// Hits count only when input is taken, the dock is shown, and the point lies in its current
	/// rect.
	/// </summary>
	public override bool didHit (Vector2 vPos)
	{
		if (bTakeInput_ == true && this.bHidden_ == false && this.cCurrRect_.Contains(vPos))
		{
			return true;			
		}
		
		return false;
	}
	

	
	private void OnGUI ()
	{
		if(this.bMenuDraw_)
		{
			this.Draw ();
		}
	}
	
	public override void Draw ()
	{
		GUI.color = this.cCurrColor_;
		GUI.depth = this.iGUIDepth_;
		
		// A click is acted on only if the tutorial allows the current button name.
		if (GUI.Button(this.cCurrRect_, string.Empty, this.pStyle_) && QuestManager.shared.actableGUI(this.sButtonName_))
		{
			if (this.bDeactivateAfterHidden_ == true || iState_ == MenuState.eNone)
			{
				return;
			}
			
			if(bHidden_ == false)
			{
				InteractionManager.shared.setGUIGetInput();
				this.cCurrColor_ = new Color(0.2f, 0.5f, 1f, 1f);
				
				// From closed, hidden or food the tap opens standby; from any other state it
				// closes the dock, and the hide timer starts over.
				if(iState_ == MenuState.eClosed || iState_ == MenuState.eHidden || iState_ == MenuState.eFood)
				{
					this.setState(MenuState.eStandby);
				}
				else
				{
					this.setState(MenuState.eClosed);
				}
				
				
				SFXManager.shared.play(SFXKey.eButtonClick);
				this.fHidingTimer_ = 0f;
			}
			else
			{
				// A tap on a hidden dock does not change state directly but defers to showMenus
				// via bWillShow_.
				if(bWillShow_ == false)
				{
					this.bWillShow_ = true;
				}
			}
		}
		
		foreach (UIView cView in this.pChildViews_)
		{
			cView.Draw ();
		}
		
		// Runs after the children are drawn, so a button in the extra panel is handled before the
		// panel can close.
		checkCloseEtc();

		GUI.depth = this.iGUIDepth_;
	}
	
	/// <summary>
	/// Closes the extra panel when the first touch ends outside it in standby; the shop phase is
	/// excluded.
	/// </summary>
	public void checkCloseEtc()
	{
		if(InteractionManager.GetTouchCount() > 0 && InteractionManager.GetTouchPhase(0) == TouchPhase.Ended)
		{
			if(InteractionManager.shared.iPhase_ != GamePhase.Shop)
			{
				Vector2 vStart = InteractionManager.GetTouchScreenPosition(0);
			
				if(this.cEtcRect_.Contains(vStart) == false && this.iState_ == MenuState.eStandby)
				{
					this.closeEtc();
				}
			}
		}
	}
	
	public void activate ()
	{
		this.bHidden_ = false;
		this.bDeactivateAfterHidden_ = false;
	}
	
	/// <summary>
	/// Hides the dock and sets the flag that keeps touches and taps from showing it until activate.
	/// </summary>
	public void deactivate ()
	{	
		print("menu deactivated");
		this.bHidden_ = true;
		this.bDeactivateAfterHidden_ = true;
	}
	
	public bool isSomthingHide ()
	{
		if(this.bHidden_)
		{
			return (true);
		}
		
		return (false);
	}
	
	/// <summary>
	/// The opener button blinks as well, so the notice is visible while the extra panel is closed.
	/// </summary>
	public void enableQuestNotice()
	{
		transform.FindChild("MenuQuest").SendMessage("enableBlink");
		transform.FindChild("MenuOpenEtc").SendMessage("enableBlink");
		bIsBlink_ = true;
	}
	
	public void disableQuestNotice()
	{
		transform.FindChild("MenuQuest").SendMessage("disableBlink");
		transform.FindChild("MenuOpenEtc").SendMessage("disableBlink");
		bIsBlink_ = false;
	}
	
	public void enableNewsNotice()
	{
		transform.FindChild("MenuNews").SendMessage("enableBlink");
		
		transform.FindChild("MenuOpenEtc").SendMessage("enableBlink");
	}
	
	public void disableNewsNotice()
	{
		transform.FindChild("MenuNews").SendMessage("disableBlink");
		
		transform.FindChild("MenuOpenEtc").SendMessage("disableBlink");
	}
}
