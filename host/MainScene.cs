// The start: the Main scene, built in code as its Unity scene would hold it. Each manager sits on an
// object named as the code finds it, with the children it looks up and the inspector values it
// cannot run without. The art is blank; a button gets a rect only so that it can be tapped.
using System;
using UnityEngine;

namespace Host
{
	public static class MainScene
	{
		private static T add<T>(GameObject pObject) where T : Component { return pObject.AddComponent<T>(); }

		/// <summary>
		/// Makes a named object and, given a parent, puts it under that parent; with a null parent
		/// it stays at the root, as each manager built below does.
		/// </summary>
		private static GameObject child(GameObject pParent, string sName)
		{
			GameObject pChild = new GameObject(sName);
			if (pParent != null) pChild.transform.parent = pParent.transform;
			return pChild;
		}

		/// <summary>
		/// A camera made at the root, such as Main Camera, starts enabled. One made under another
		/// object starts disabled, such as FishCamera, SelectedFishCamera or ShopCamera.
		/// </summary>
		private static Camera camera(GameObject pParent, string sName, Vector3 vPosition)
		{
			GameObject pObject = child(pParent, sName);
			pObject.transform.position = vPosition;
			Camera pCamera = add<Camera>(pObject);
			pCamera.enabled = pParent == null;
			return pCamera;
		}

		/// A view of the UI at a rect of the 960x640 design (top left anchored); the same rect serves
		/// its other layouts.
		internal static T view<T>(GameObject pParent, string sName, float x, float y, float w, float h) where T : UIView
		{
			// The view's object is made under pParent first, and ui then puts the view on it.
			return ui<T>(child(pParent, sName), x, y, w, h);
		}

		/// The view on an object built before it: a view looks up its children in Start, so they
		/// are made first, as a scene holds them.
		internal static T ui<T>(GameObject pObject, float x, float y, float w, float h) where T : UIView
		{
			// The name is read before the view is added so that the view's style can carry the
			// object's name.
			string sName = pObject.name;
			T v = add<T>(pObject);
			v.iAnchor_ = Anchor.eUL;
			// All six rects, shown and hidden for each of the three layouts, get one rect, so a
			// view never moves between shown and hidden. For example, DockWide is (0,560,880,80)
			// in every case.
			v.cShownRect_ = v.cHiddenRect_ = v.cShownRect2_ = v.cHiddenRect2_ = v.cShownRect3_ = v.cHiddenRect3_ = new Rect(x, y, w, h);
			v.pStyle_ = new GUIStyle();
			v.pStyle_.name = sName;
			// Every view starts hidden; in this file only MenuManager is switched to shown.
			v.bHidden_ = true;
			return v;
		}

		/// <summary>
		/// The default 90x70 size is what Commands.press taps the centre of. For example, a button
		/// at (60,470) is tapped at (105,505).
		/// </summary>
		internal static T button<T>(GameObject pParent, string sName, float x, float y, GameObject pDelegate, string sAction, float w = 90, float h = 70) where T : UIButton
		{
			// The button's name doubles as its button name, and its stat name is left empty.
			T b = view<T>(pParent, sName, x, y, w, h);
			b.pDelegate_ = pDelegate;
			b.pAction_ = sAction;
			b.sButtonName_ = sName;
			b.sStatName_ = "";
			return b;
		}

		/// An inspector style with a blank background of its own name.
		private static GUIStyle style(string sName)
		{
			// Unlike ui's styles, which have only a name, these styles get a blank background
			// texture of the same name.
			GUIStyle s = new GUIStyle();
			s.name = sName;
			s.normal.background = art(sName);
			return s;
		}

		private static Texture2D art(string sName)
		{
			// Blank art is a 2x2 texture that carries only its name.
			Texture2D t = new Texture2D(2, 2);
			t.name = sName;
			return t;
		}

		public static void build()
		{
			// the tank: its bounds, the camera that looks at it, its light, its background and sand
			child(null, "Start").transform.position = new Vector3(-20f, -10f, 0f);
			// The Start and End markers bound the tank from (-20,-10,0) to (20,10,10); the BT pair
			// marks a second box further along x.
			child(null, "End").transform.position = new Vector3(20f, 10f, 10f);
			child(null, "BTStart").transform.position = new Vector3(-209.6f, 4.6f, 3f);
			child(null, "BTEnd").transform.position = new Vector3(-170f, 20f, 13f);

			// The main camera is at the root, so it is enabled. It is tagged as Unity's main
			// camera is, and Commands.screen prints its position.
			Camera pMainCamera = camera(null, "Main Camera", new Vector3(0f, 0f, -30f));
			pMainCamera.tag = "MainCamera";
			add<GUILayer>(pMainCamera.gameObject);
			CameraManager pCameraManager = add<CameraManager>(pMainCamera.gameObject);
			// The camera manager is given a start and end position between (-10,-5,-30) and
			// (10,5,-15).
			pCameraManager.vCamPosStart_ = new Vector3(-10f, -5f, -30f);
			pCameraManager.vCamPosEnd_ = new Vector3(10f, 5f, -15f);

			GameObject pAquaring = child(null, "AquaringManager");
			AquaringManager pAquaringManager = add<AquaringManager>(pAquaring);
			pAquaringManager.pLight_ = add<Light>(child(pAquaring, "Light"));
			pAquaringManager.pCookies_ = new Texture2D[] { art("cookie_1"), art("cookie_2"), art("cookie_3") };
			pAquaringManager.pIndicator_ = art("indicator");
			// BGMManager, HelpManager and QuestManager are plain objects made with new rather than
			// added components, so their fields are set on them directly.
			pAquaringManager.pBGMManager = new BGMManager();
			pAquaringManager.pBGMManager.audio = add<AudioSource>(child(pAquaring, "BGM"));
			pAquaringManager.pBGMManager.pAmbient_ = add<AudioSource>(child(pAquaring, "Ambient"));
			pAquaringManager.pHelpManager = new HelpManager();
			pAquaringManager.pHelpManager.pTemp_ = art("help");
			pAquaringManager.pQuestManager = new QuestManager();
			GameObject pBoard = child(pAquaring, "TextBoard");
			add<MeshRenderer>(pBoard);
			// The text board is built with its renderer and then deactivated, so it starts hidden.
			pBoard.SetActive(false);
			pAquaringManager.pQuestManager.pTextBoard_ = pBoard;

			GUIManager pGUI = add<GUIManager>(child(null, "GUIManager"));
			pGUI.pSkin_ = new GUISkin();
			pGUI.pIndicator_ = art("indicator");

			// These managers are given no inspector values; each needs only its object and name.
			add<ProgressManager>(child(null, "ProgressManager"));
			add<RequestManager>(child(null, "RequestManager"));
			add<IAPManager>(child(null, "IAPManager"));
			add<GoogleIABEventListener>(child(null, "GoogleIABEventListener"));
			add<ChangeAccountManager>(child(null, "ChangeAccountManager"));
			add<DailyBonusManager>(child(null, "DailyBonusManager"));
			add<FishListManager>(child(null, "FishListManager")).pRoulette_ = art("roulette");
			add<InteractionManager>(child(null, "InteractionManager")).pTouchEffectTex_ = art("touch_effect");
			MiscManager pMisc = add<MiscManager>(child(null, "MiscManager"));
			pMisc.pCoin_ = style("misc_coin");
			pMisc.pCoin1_ = style("misc_coin1");
			pMisc.pCoin2_ = style("misc_coin2");
			pMisc.pStar_ = style("misc_star");
			pMisc.pStar1_ = style("misc_star1");
			pMisc.pStar2_ = style("misc_star2");
			pMisc.pHeart_ = style("misc_heart");
			pMisc.pSmile_ = style("misc_smile");
			add<DecoManager>(child(null, "DecoManager")).pCleanBubbleStyle_ = style("clean_bubble");

			PlayerManager pPlayer = add<PlayerManager>(child(null, "PlayerManager"));
			pPlayer.pFishCam_ = camera(pPlayer.gameObject, "FishCamera", new Vector3(0f, 0f, -100f));
			pPlayer.pWhiteTex_ = art("white");

			// The order matters because menuManager looks up AquaringManager, FriendManager and
			// DecoManager by name while it is building. All three must already exist by then, and
			// the FriendManager object exists only once friendManager has run.
			fishManager();
			tankManager();
			friendManager();
			menuManager();
			shopManager();
			breedingManager();

			// This object's name is the one that Commands' pick command looks up to deliver a
			// chosen file.
			GameObject pCrop = child(null, "ImageCropManager");
			add<ImageCropManager>(pCrop);
		}

		private static void fishManager()
		{
			GameObject pObject = child(null, "FishManager");
			// sNames and sActions are paired by index, so they must keep the same length and
			// order.
			string[] sNames = { "Close", "Grow", "Mate", "Move", "Sell", "Follow", "Next", "Prev" };
			string[] sActions = { "closeView", "showGrowWindow", "showMateWindow", "moveFish", "askSellFish", "showFollowWindow", "nextFish", "prevFish" };
			// The eight buttons run along y=470 at x=60+i*100, from Close at 60 to Prev at 760.
			// Each one calls back to the FishManager object itself, and all of them exist as
			// children before the manager is added.
			for (int i = 0; i < sNames.Length; i++) button<UIButton>(pObject, sNames[i], 60 + i * 100, 470, pObject, sActions[i]);
			FishManager pManager = add<FishManager>(pObject);
			// Both cameras are children of the object, so they start disabled.
			pManager.pSelectedFishCamera_ = camera(pObject, "SelectedFishCamera", new Vector3(0f, 0f, -100f));
			pManager.pTargetCamera_ = camera(pObject, "TargetCamera", new Vector3(0f, 0f, -100f));
			pManager.pFeedBubbleStyle_ = style("feed_bubble");
			pManager.pSmileBubbleStyle_ = style("smile_bubble");
			pManager.pCoinBubbleStyle_ = style("coin_bubble");
			pManager.pCoinSmileBubbleStyle_ = style("coin_smile_bubble");
			pManager.pAngryBubbleStyle_ = style("angry_bubble");
			pManager.pFoodImage_ = style("food_image");
			// pEmpty_ is the one style here made with neither a name nor a background.
			pManager.pEmpty_ = new GUIStyle();
		}

		private static void tankManager()
		{
			GameObject pObject = child(null, "TankManager");
			// The BG and Sand children each get a renderer, and the upgrade buttons call the tank
			// object itself.
			TankManager pManager = add<TankManager>(pObject);
			pManager.pBG_ = child(pObject, "BG");
			add<MeshRenderer>(pManager.pBG_);
			pManager.pSand_ = child(pObject, "Sand");
			add<MeshRenderer>(pManager.pSand_);
			pManager.pFriendCountTap_ = view<UITextButton>(pObject, "FriendCount", 700, 100, 200, 50);
			button<UIButton>(pObject, "UpgradeL", 300, 450, pObject, "upgradeTankWithCoinFriend");
			button<UIButton>(pObject, "UpgradeR", 560, 450, pObject, "upgradeTankWithCash");
		}

		private static void menuManager()
		{
			GameObject pObject = child(null, "MenuManager");
			// The wide and narrow docks share the bottom strip at y=560 and differ only in width,
			// 880 against 300.
			view<UIView>(pObject, "DockWide", 0, 560, 880, 80);
			view<UIView>(pObject, "DockNarrow", 0, 560, 300, 80);
			// the extra panel stands where MenuManager.cEtcRect_ says it is
			view<UIView>(pObject, "EtcBG", 0, 67, 145, 338);
			// This is found rather than passed in, and it only exists because build makes
			// AquaringManager before calling menuManager.
			GameObject pAquaring = GameObject.Find("AquaringManager");
			// the dock's buttons, in the places of the states that show them
			object[,] pButtons =
			{
				{ "MenuTank", 10, "showTankSubMenus" }, { "MenuFishInfo", 110, "selectFishInfo" }, { "MenuFriend", 210, "showFriendList" },
				{ "MenuShop", 310, "showShop" }, { "MenuFood", 410, "showFoods" }, { "MenuFishbook_mine", 510, "showMyFishbook" },
				{ "MenuBack", 710, "showStandbyMenus" },
				{ "MenuTankChange", 10, "showChangeTank" }, { "MenuTankBreeding", 110, "showBreedingTank" }, { "MenuDecoEdit", 210, "showEditDeco" },
				{ "MenuCamera", 310, "showCamera" }, { "MenuTakeAPicture", 410, "takeAPicture" }, { "MenuFishbook_s", 210, "showBreedingFishbook" },
				{ "MenuFishbook_friend", 510, "showMyFishbook" }, { "MenuGift", 310, "showGiftItem" }, { "MenuHome", 710, "goToHome" },
				{ "MenuRequestFriend", 410, "addFriendRequest" }, { "MenuFacebook", 510, "startFacebook" },
				{ "MenuBuyDeco", 10, "buyDecoBtn" }, { "MenuCancelBuyDeco", 110, "cancelBuyDecoBtn" }, { "MenuSellDeco", 210, "showSellDecoWindow" },
				{ "MenuMoveDeco", 310, "moveDeco" },
			};
			// The table holds 22 rows of name, x and action. Buttons of different menu states
			// share places: for example, MenuTank, MenuTankChange and MenuBuyDeco all sit at x=10,
			// and all of them at y=565.
			for (int i = 0; i < pButtons.GetLength(0); i++)
			{
				string sName = (string)pButtons[i, 0];
				GameObject pDelegate = pObject;
				// Most dock buttons call the MenuManager object. MenuFacebook calls
				// AquaringManager, MenuRequestFriend calls FriendManager, and the four deco
				// buttons call DecoManager.
				if (sName == "MenuFacebook") pDelegate = pAquaring;
				else if (sName == "MenuRequestFriend") pDelegate = GameObject.Find("FriendManager");
				else if (sName.StartsWith("MenuBuyDeco") || sName.StartsWith("MenuCancelBuyDeco") || sName == "MenuSellDeco" || sName == "MenuMoveDeco") pDelegate = GameObject.Find("DecoManager");
				// The table stores boxed ints, so the value must be unboxed as int before it
				// widens to float. A direct cast to float would throw InvalidCastException.
				float x = (int)pButtons[i, 1];
				// Two rows get their own button types: FishInfoBtn here, and FoodManager for
				// MenuFood on the line after.
				if (sName == "MenuFishInfo") button<FishInfoBtn>(pObject, sName, x, 565, pDelegate, (string)pButtons[i, 2]);
				// the food menu's button is FoodManager, which keeps a food button for each food
				else if (sName == "MenuFood") button<FoodManager>(pObject, sName, x, 565, pDelegate, (string)pButtons[i, 2]).pModel_ = Resources.Load<GameObject>("Host/FoodBtn");
				else button<UIButton>(pObject, sName, x, 565, pDelegate, (string)pButtons[i, 2]);
			}
			// the camera mode's Focus: a view that nothing in the code gives an action
			view<UIView>(pObject, "Focus", 510, 565, 90, 70);
			// the extra panel that MenuOpenEtc opens
			// its button is inside it too: the touch that opens it must not close it
			button<UIButton>(pObject, "MenuOpenEtc", 25, 320, pObject, "openEtc");
			// The quest, news and settings buttons are stacked at x=25, 80 apart, below
			// MenuOpenEtc at y=320.
			button<QuestButton>(pObject, "MenuQuest", 25, 80, pObject, "showQuest");
			button<UIButton>(pObject, "MenuNews", 25, 160, pObject, "showHistory");
			button<UIButton>(pObject, "MenuSetting", 25, 240, pObject, "showSetting");
			// The menu's own view goes on the object last, after all of its children, and sits in
			// the corner at (880,560).
			MenuManager pMenu = ui<MenuManager>(pObject, 880, 560, 70, 70);
			pMenu.pOpenImage_ = art("dock_open");
			pMenu.pCloseImage_ = art("dock_close");
			pMenu.pNewTex_ = art("new");
			// This is the one view this file sets shown; every other view keeps the hidden state
			// that ui gives it.
			pMenu.bHidden_ = false;
		}

		private static void friendManager()
		{
			GameObject pObject = child(null, "FriendManager");
			// The photo is a child of the tap's object, not of FriendManager.
			UITextButton pTap = view<UITextButton>(pObject, "FriendTap", 10, 450, 150, 100);
			view<UIView>(pTap.gameObject, "FriendPhoto", 20, 460, 80, 80);
			button<UIButton>(pObject, "prevBtn", 170, 460, pObject, "prevFriends");
			button<UIButton>(pObject, "nextBtn", 880, 460, pObject, "nextFriends");
			button<UIButton>(pObject, "UserImage", 10, 360, pObject, "showSelectImage");
			button<UIButton>(pObject, "EditButton", 110, 360, pObject, "showSelectImage");
			view<FriendUILabel>(pObject, "UserInfo", 10, 300, 300, 50);
			// Friend i sits at x=265+i*102, so Friend0 is at 265 and Friend5 at 775. Each button
			// is 102x110, and all of them have a null delegate and action.
			FriendBtn[] pFriends = new FriendBtn[6];
			// a friend's button holds the photo, the name and the two levels below it
			for (int i = 0; i < 6; i++) pFriends[i] = button<FriendBtn>(pObject, "Friend" + i, 265 + i * 102, 445, null, null, 102, 110);
			// AddFriend also has no delegate or action and keeps the default 90x70 size.
			FriendBtn pAdd = button<FriendBtn>(pObject, "AddFriend", 780, 380, null, null);
			// FriendManager is put on its object only after its children exist, and is then handed
			// the six friend buttons and the add button.
			FriendManager pManager = ui<FriendManager>(pObject, 0, 440, 880, 120);
			pManager.pFriends_ = pFriends;
			pManager.pAddBtn_ = pAdd;
			pManager.pLevelBG_ = art("level_bg");
			pManager.pLevelBG2_ = art("level_bg2");
			pManager.pNewTex_ = art("new");
			pManager.pCountTex_ = art("count");
			pManager.pRandomFriendImg_ = art("random_friend");
			pManager.pAddFriendImg_ = art("add_friend");
			pManager.pDefaultFriendImg_ = art("default_friend");
			pManager.pTempFriendPhoto_ = art("friend_photo");
		}

		private static void shopManager()
		{
			GameObject pObject = child(null, "ShopManager");
			// Home and Main both call showMain.
			UIButton pHome = button<UIButton>(pObject, "Home", 20, 20, pObject, "showMain");
			UIButton pMain = button<UIButton>(pObject, "Main", 120, 20, pObject, "showMain");
			UIButton pInventory = button<UIButton>(pObject, "Inventory", 220, 20, pObject, "showInventory");
			button<UIButton>(pObject, "Close", 860, 20, pObject, "hide");
			// each shop's tabs sit in a container that turns its first tab on when it opens
			UITapContainer pSpecial = tabs(pObject, "Special", new[] { "Set", "Discount" }, new[] { "showSpecialSet", "showSpecialDiscount" });
			UITapContainer pFish = tabs(pObject, "Fish", new[] { "Coin", "Ring", "All" }, new[] { "showFishCoin", "showFishCash", "showFishAll" });
			UITapContainer pDeco = tabs(pObject, "Deco", new[] { "Plant", "Coral", "Sand", "BG", "Etc" }, new[] { "showDecoPlant", "showDecoCoral", "showDecoSand", "showDecoBG", "showDecoEtc" });
			UITapContainer pFood = tabs(pObject, "Food", new[] { "All" }, new[] { "showFoodAll" });
			UITapContainer pCash = tabs(pObject, "Cash", new[] { "All" }, new[] { "showCashAll" });
			UITapContainer pCustomize = tabs(pObject, "Customize", new[] { "Eye", "Head", "Glasses", "Mouth" }, new[] { "showCustomizeEye", "showCustomizeHead", "showCustomizeGlasses", "showCustomizeMouth" });
			// The inventory tabs are children of the Inventory button's object, at x=320, 420 and
			// 520, and they call the shop object. Unlike the shops' tabs, they get no container.
			string[] sInventory = { "All", "Fish", "Deco" }, sInventoryAction = { "showInventoryAll", "showInventoryFish", "showInventoryDeco" };
			for (int i = 0; i < 3; i++) button<UITapButton>(pInventory.gameObject, sInventory[i], 320 + i * 100, 20, pObject, sInventoryAction[i]);
			// The shop view covers the whole 960x640 design.
			ShopManager pManager = ui<ShopManager>(pObject, 0, 0, 960, 640);
			pManager.pHome_ = pHome;
			pManager.pMain_ = pMain;
			pManager.pSpecial_ = pSpecial;
			pManager.pFish_ = pFish;
			pManager.pDeco_ = pDeco;
			pManager.pFood_ = pFood;
			pManager.pCash_ = pCash;
			pManager.pCustomize_ = pCustomize;
			pManager.pInventory_ = pInventory;
			// The shop's camera is stored in the field named BreedingCamera.
			pManager.BreedingCamera = camera(pObject, "ShopCamera", new Vector3(0f, 0f, -100f));
			pManager.pPresentCoin_ = art("present_coin");
			pManager.pTapBtnNew_ = art("tab_new");
			pManager.pTapBtnDiscount_ = art("tab_discount");
			pManager.pItemNew_ = art("item_new");
		}

		/// A shop's tab row: a container whose first tab is turned on when it opens.
		private static UITapContainer tabs(GameObject pShop, string sName, string[] sTabs, string[] sActions)
		{
			// Each shop's tabs are made under a child named after the shop, which is a child of
			// the shop object.
			GameObject pObject = child(pShop, sName);
			UITapButton pFirst = null;
			for (int i = 0; i < sTabs.Length; i++)
			{
				// Tab i sits at x=120+i*100 on y=100, so Deco's fifth tab, Etc, is at 520. Every
				// tab calls the shop object.
				UITapButton pTab = button<UITapButton>(pObject, sTabs[i], 120 + i * 100, 100, pShop, sActions[i]);
				// The on and off art are named after the tab, for example Plant_on and Plant_off.
				pTab.pOnImage_ = art(sTabs[i] + "_on");
				pTab.pOffImage_ = art(sTabs[i] + "_off");
				// Only the first tab made is kept. An empty sTabs would leave it null, and
				// pDefault_ with it.
				pFirst = pFirst ?? pTab;
			}
			// The container's rect is zero, and it is added after its tabs.
			UITapContainer pContainer = ui<UITapContainer>(pObject, 0, 0, 0, 0);
			pContainer.pDefault_ = pFirst;
			return pContainer;
		}

		private static void breedingManager()
		{
			GameObject pObject = child(null, "BreedingManager");
			BreedingManager pManager = add<BreedingManager>(pObject);
			// These two cameras stand at x=-190, between the BTStart and BTEnd markers at -209.6
			// and -170, rather than at the tank near x=0.
			pManager.BreedingCamera = camera(pObject, "BreedingCamera", new Vector3(-190f, 12f, -20f));
			pManager.BreedingCamera0 = camera(pObject, "BreedingCamera0", new Vector3(-190f, 12f, -20f));
			// This SelectedFishCamera is separate from FishManager's camera of the same name; each
			// sits under its own manager.
			pManager.SelectedFishCamera = camera(pObject, "SelectedFishCamera", new Vector3(0f, 0f, -100f));
			pManager.pParticles_ = new GameObject[] { child(pObject, "Particle0"), child(pObject, "Particle1") };
			// Like TankManager, the breeding manager gets its own FriendCount text button at the
			// same rect.
			pManager.pFriendCountTap_ = view<UITextButton>(pObject, "FriendCount", 700, 100, 200, 50);
		}
	}
}
