/*
 * Draws single rows of the social screen with Unity's immediate-mode GUI. makeListMember draws a
 * friend or search-result row: avatar, level, name or masked email, and visit, add, gift or delete
 * controls. makeGiftMember draws a gift-mailbox row: item image, sender or receiver, date, and a
 * remove, get or sending control. Start must run before either row method, because both use the
 * styles it builds; both also change those shared style instances during each call and reset the
 * padding afterwards. Clicks either call the player, friend, menu and history managers directly or
 * set public flag-and-id fields for other code to read.
 */
using UnityEngine;
using System;

public class FriendListUI : MonoBehaviour {

    /// <summary>
    /// Button styles built in Start, each with a different button texture. Start assigns a new
    /// GUIStyle to every style field, so values set in the inspector are replaced.
    /// </summary>
    public GUIStyle pStyle_;
    public GUIStyle pStyle2_;
    public GUIStyle pStyle3_;
    public GUIStyle pStyle4_;
    public GUIStyle pStyle5_;
    public GUIStyle pDeleteBtn_;

    public GUIStyle gBoxStyle_;
    public GUIStyle gBoxGiftItemStyle_;
    public GUIStyle gBoxGiftInfoStyle_;
    public GUIStyle gBoxLevelStyle_;
    public GUIStyle gBoxWhiteStyle_;
    public GUIStyle gBoxSmallStyle_;
    public GUIStyle gBoxGiftStyle_;

    public string cStringVisit;
    public string cStringDelete;
    public string cStringAdd;
    public string cStringFriend;
    public string cStringEmail;
    public string cStringNick;
    public string cStringNoEmail;

    public string cStringtempName;

    /// <summary>
    /// Pending-request flags, each paired with an id field below. This class only ever sets the
    /// flags to true. deleteID_, followID_ and searchID_ receive the caller's row index, while
    /// visitID_ receives the user id string.
    /// </summary>
    public bool isDeleteRequestDo_ = false;
    public bool isAddFollowerRequestDo_ = false;
    public bool isAddSearchRequestDo_ = false;
    public bool isVisitRequestDo_ = false;
    public int deleteID_ = 0;
    public int followID_ = 0;
    public int searchID_ = 0;
    public string visitID_ = "";

    /// <summary>
    /// Set in Awake, so if a scene holds more than one FriendListUI, the last one to wake is the
    /// one exposed here.
    /// </summary>
    public static FriendListUI shared = null;

    void Awake()
    {
        shared = this;
    }

    // Use this for initialization
    void Start()
    {
        // Every style gets the same font from Resources and a size passed through GUIManager.GetX:
        // 20 for buttons, 18 for most boxes and 16 for the small and gift styles.
        pStyle_           = new GUIStyle();
        pStyle_.font      = (Font)Resources.Load("Font/Nanum",typeof(Font));
        pStyle_.fontSize = (int)GUIManager.GetX(20);
        pStyle_.normal.textColor = Color.white;
        pStyle_.alignment = TextAnchor.MiddleCenter;
        pStyle_.normal.background = (Texture2D)DataManager.GetResource("login/png/button_friends_go_112x86", typeof(Texture2D));


        pStyle2_ = new GUIStyle();
        pStyle2_.font = (Font)Resources.Load("Font/Nanum", typeof(Font));
        pStyle2_.fontSize = (int)GUIManager.GetX(20);
        pStyle2_.normal.textColor = Color.white;
        pStyle2_.alignment = TextAnchor.MiddleCenter;
        pStyle2_.normal.background = (Texture2D)DataManager.GetResource("login/png/button_friends_add_112x86", typeof(Texture2D));

        pStyle3_ = new GUIStyle();
        pStyle3_.font = (Font)Resources.Load("Font/Nanum", typeof(Font));
        pStyle3_.fontSize = (int)GUIManager.GetX(20);
        pStyle3_.normal.textColor = Color.white;
        pStyle3_.alignment = TextAnchor.MiddleCenter;
        pStyle3_.normal.background = (Texture2D)DataManager.GetResource("login/png/button_gift_go_112x86", typeof(Texture2D));

        pStyle4_ = new GUIStyle();
        pStyle4_.font = (Font)Resources.Load("Font/Nanum", typeof(Font));
        pStyle4_.fontSize = (int)GUIManager.GetX(20);
        pStyle4_.normal.textColor = Color.red;
        pStyle4_.alignment = TextAnchor.MiddleCenter;
        pStyle4_.normal.background = (Texture2D)DataManager.GetResource("login/png/button_friends_delete_112x86", typeof(Texture2D));

        pStyle5_ = new GUIStyle();
        pStyle5_.font = (Font)Resources.Load("Font/Nanum", typeof(Font));
        pStyle5_.fontSize = (int)GUIManager.GetX(20);
        pStyle5_.normal.textColor = Color.yellow;
        pStyle5_.alignment = TextAnchor.MiddleCenter;
        pStyle5_.normal.background = (Texture2D)DataManager.GetResource("login/png/button_friends_friend_112x86", typeof(Texture2D));

        // No background is set here; makeListMember assigns the row's avatar texture to this style
        // on every call.
        gBoxStyle_ = new GUIStyle();
        gBoxStyle_.font = (Font)Resources.Load("Font/Nanum", typeof(Font));
        gBoxStyle_.fontSize = (int)GUIManager.GetX(18);
        gBoxStyle_.normal.textColor = Color.black;
        gBoxStyle_.alignment = TextAnchor.MiddleCenter;

        gBoxGiftItemStyle_ = new GUIStyle();
        gBoxGiftItemStyle_.font = (Font)Resources.Load("Font/Nanum", typeof(Font));
        gBoxGiftItemStyle_.fontSize = (int)GUIManager.GetX(18);
        gBoxGiftItemStyle_.normal.textColor = Color.black;
        gBoxGiftItemStyle_.alignment = TextAnchor.MiddleCenter;

        gBoxGiftInfoStyle_ = new GUIStyle();
        gBoxGiftInfoStyle_.font = (Font)Resources.Load("Font/Nanum", typeof(Font));
        gBoxGiftInfoStyle_.fontSize = (int)GUIManager.GetX(18);
        gBoxGiftInfoStyle_.normal.textColor = Color.black;
        gBoxGiftInfoStyle_.alignment = TextAnchor.MiddleCenter;

        // Left-aligned grey text on a white texture. It is used for names and gift info, and both
        // row methods change its alignment and padding during a call.
        gBoxWhiteStyle_ = new GUIStyle();
        gBoxWhiteStyle_.font = (Font)Resources.Load("Font/Nanum", typeof(Font));
        gBoxWhiteStyle_.fontSize = (int)GUIManager.GetX(18);
        gBoxWhiteStyle_.normal.textColor = new Color32(0x46, 0x46, 0x46, 0xff);
        gBoxWhiteStyle_.alignment = TextAnchor.MiddleLeft;
        gBoxWhiteStyle_.normal.background = (Texture2D)Resources.Load("login/white");

        gBoxLevelStyle_ = new GUIStyle();
        gBoxLevelStyle_.font = (Font)Resources.Load("Font/Nanum", typeof(Font));
        gBoxLevelStyle_.fontSize = (int)GUIManager.GetX(18);
        gBoxLevelStyle_.normal.textColor = new Color32(0xc5, 0Xbe, 0X56, 0xff);
        gBoxLevelStyle_.alignment = TextAnchor.MiddleCenter;
        gBoxLevelStyle_.normal.background = (Texture2D)Resources.Load("login/white");

        gBoxSmallStyle_ = new GUIStyle();
        gBoxSmallStyle_.font = (Font)Resources.Load("Font/Nanum", typeof(Font));
        gBoxSmallStyle_.fontSize = (int)GUIManager.GetX(16);
        gBoxSmallStyle_.normal.textColor = Color.black;
        gBoxSmallStyle_.alignment = TextAnchor.MiddleCenter;

        gBoxGiftStyle_ = new GUIStyle();
        gBoxGiftStyle_.font = (Font)Resources.Load("Font/Nanum", typeof(Font));
        gBoxGiftStyle_.fontSize = (int)GUIManager.GetX(16);
        gBoxGiftStyle_.normal.textColor = Color.black;
        gBoxGiftStyle_.alignment = TextAnchor.MiddleCenter;

        // Only a background texture is set, because the delete button is drawn with an empty
        // caption.
        pDeleteBtn_ = new GUIStyle();
        pDeleteBtn_.normal.background = (Texture2D)DataManager.GetResource("login/png/friend_window_del_54_54", typeof(Texture2D));
    }
	
	// Update is called once per frame
	void Update () {
	}


    /// <summary>
    /// Draws one row; it must be called from OnGUI each frame for the buttons to register clicks.
    /// It returns true only when the gift button is clicked in view-list mode. viewListMode selects
    /// gift, visit and delete controls; isSearch selects the email layout and the add-or-friend
    /// control; isPopup draws the visit, add and gift controls as boxes, which cannot be clicked.
    /// index is stored as given into deleteID_, followID_ or searchID_ and does not affect layout.
    /// </summary>
    public bool makeListMember(float px, float py, float psize_w, float psize_h, string UserID, string UserName,int userLevel ,Texture2D tex, bool viewListMode, int index, bool isGameFriend = false, bool isSearch = false, string userEmail = "", bool isPopup = false)
    {
        bool isBtnClicked = false;

        //buttonSize
        float pW1 = 72.6f;
        // Column widths in the units GUIManager.GetRectAResize takes; pW6 is both the width and
        // height of the square delete button.
        float pW2 = 99f;
        float pW3 = 442.2f;
        float pW4 = 85.8f;
        float pW5 = 85.8f;
        float pW6 = 52.8f;

        //InterLength
        float pInterLength = psize_w / 12 / 5;

        //buttons position
        float pX1 = px;
        // Each column starts after the previous one plus a gap of psize_w/60. With psize_w 1200
        // the gap is 20, giving pX2 = px+92.6, pX3 = px+211.6, pX4 = px+673.8 and pX5 = px+779.6.
        float pX2 = pX1+ pW1+pInterLength;
        float pX3 = pX2+pW2+pInterLength;
        float pX4 = pX3+pW3+pInterLength;
        float pX5 = pX4 + pW4 + pInterLength;

        // The delete button starts 40% of its width left of px (52.8*0.4 = 21.12) and stays at py.
        // The other rects are moved down by the same 21.12, so the button sits over the row's
        // upper-left corner.
        float pX6 = px - pW6 * 0.4f;

        //button rect
        Rect pRectIcon = new Rect(GUIManager.GetRectAResize(pX2-pInterLength - psize_h,py+pW6*0.4f,psize_h,psize_h,Anchor.eUL));
        // The icon rect above is a psize_h square whose right edge lands at px+pW1, one gap before
        // this column. This column holds the "Lv." level text, not the name.
        Rect pRectName = new Rect(GUIManager.GetRectAResize(pX2, py+pW6 * 0.4f, pW2, psize_h, Anchor.eUL));
        Rect pRectTitle = new Rect(GUIManager.GetRectAResize(pX3, py + pW6 * 0.4f, pW3, psize_h, Anchor.eUL));
        Rect pRectVisit = new Rect(GUIManager.GetRectAResize(pX4, py + pW6 * 0.4f, pW4, psize_h, Anchor.eUL));
        Rect pRectAdd = new Rect(GUIManager.GetRectAResize(pX5, py + pW6 * 0.4f, pW5, psize_h, Anchor.eUL));
        Rect pRectDelete = new Rect(GUIManager.GetRectAResize(pX6, py, pW6, pW6, Anchor.eUL));

        // The avatar differs from row to row, so the shared style's background is replaced on
        // every call before drawing.
        gBoxStyle_.normal.background = tex;
        GUI.Box(pRectIcon, "", gBoxStyle_);
        GUI.Box(pRectName, "Lv." + userLevel.ToString(), gBoxLevelStyle_);

        gBoxSmallStyle_.normal.textColor = new Color32(0x78, 0x78, 0x78, 0xff);

        if (!isSearch)
        {
            gBoxWhiteStyle_.alignment = TextAnchor.MiddleLeft;

            gBoxWhiteStyle_.padding.top = 0;
            // Left padding is a tenth of the title width and is set back to 0 after drawing. The
            // style is shared by every row and by makeGiftMember, so leftover padding would shift
            // their text.
            gBoxWhiteStyle_.padding.left = (int)pRectTitle.width/10;

            GUI.Box(pRectTitle, UserName, gBoxWhiteStyle_);

            gBoxWhiteStyle_.padding.left = 0;
        }
        
        else
        {
            // A search result with a null or empty email uses the same name-only layout as a
            // non-search row.
            if (userEmail == string.Empty || userEmail == null)
            {
                gBoxWhiteStyle_.alignment = TextAnchor.MiddleLeft;

                gBoxWhiteStyle_.padding.top = 0;
                gBoxWhiteStyle_.padding.left = (int)pRectTitle.width / 10;

                GUI.Box(pRectTitle, UserName, gBoxWhiteStyle_);

                gBoxWhiteStyle_.padding.left = 0;
            }
            else
            {
                string [] tempEmail = new string[2];

                if(userEmail.Contains("@"))
                {
                    tempEmail = userEmail.Split('@');

                    // Math.Max keeps the length from going negative, so a local part of one or two
                    // characters is dropped entirely and shows only as "**".
                    tempEmail[0] = tempEmail[0].Substring(0, Math.Max(0, tempEmail[0].Length - 2));

                    tempEmail[0] += "**";

                    // Only the text between the first and second '@' is treated as the domain, and
                    // it is split on dots into labels.
                    string [] temptempEmail = tempEmail[1].Split('.');

                    // The length is read before the label is cut to one letter, so the loop below
                    // adds one star per remaining original character.
                    int strLength = temptempEmail[0].Length;

                    if(temptempEmail[0] != null && temptempEmail[0] != string.Empty)
                    {
                        temptempEmail[0] = temptempEmail[0].Substring(0, 1);
                    }
                 
                    for (int i = 0; i < strLength - 1; i++ )
                    {
                        temptempEmail[0] += "*";
                    }
                    // Every label after the first is replaced by stars of equal length, although
                    // only the second label is shown below.
                    for (int i = 1; i < temptempEmail.Length; i++ )
                    {
                        int j = temptempEmail[i].Length;
                        temptempEmail[i] = string.Empty;

                        for (int h = 0; h < j; h++ )
                        {
                            temptempEmail[i] += "*";
                        }
                        
                    }

                    userEmail = tempEmail[0] + "@" + temptempEmail[0] + (temptempEmail.Length > 1 ? "." + temptempEmail[1] : "");                    
                }                


                // The name and the masked email share the title rect. The name sits top-left,
                // pushed down by a tenth of the row height. The email sits bottom-left in the
                // small style, lifted by the same amount.
                gBoxWhiteStyle_.padding.left = (int)pRectTitle.width / 10;
                gBoxSmallStyle_.padding.left = (int)pRectTitle.width / 10;
                gBoxWhiteStyle_.alignment = TextAnchor.UpperLeft;
                
                gBoxWhiteStyle_.padding.top = (int)psize_h / 10;
                GUI.Box(pRectTitle, UserName, gBoxWhiteStyle_);
                gBoxSmallStyle_.alignment = TextAnchor.LowerLeft;
                gBoxSmallStyle_.padding.bottom = (int)psize_h / 10;
                GUI.Box(pRectTitle, userEmail, gBoxSmallStyle_);

                // Restores the shared styles so the next row or a gift row starts from zero left
                // and top padding.
                gBoxWhiteStyle_.alignment = TextAnchor.MiddleLeft;
                gBoxWhiteStyle_.padding.left = 0;
                gBoxWhiteStyle_.padding.top = 0;
                gBoxSmallStyle_.padding.left = 0;
                gBoxSmallStyle_.padding.top = 0;
            }
            
        }
        
        // 방문or추가 버튼
        if(!isSearch)
        {
            // Outside list-view mode, a non-search row offers visit and add.
            if(!viewListMode)
            {
                if(!isPopup)
                {
                    if (GUI.Button(pRectVisit, GUIManager.GetText("friend_module_visit"), pStyle_))
                    {
                        // Each button's action runs only while SocialScene's menu is SearchFriend
                        // or ViewList. Under any other menu the click does nothing.
                        if (SocialScene.shared.menu_ == Menu.SearchFriend ||
                            SocialScene.shared.menu_ == Menu.ViewList)
                        {
                            isVisitRequestDo_ = true;
                            visitID_ = UserID;

                            // The visit request carries only the member number and nickname.
                            FriendInfo friend = new FriendInfo();

                            friend.sMemberNo_ = visitID_;
                            friend.sNickname_ = UserName;

                            if (isSearch && !isGameFriend)
                            {
                                PlayerManager.shared.requestVisitUser(visitID_);
                            }
                            else
                            {
                                PlayerManager.shared.loadFriendTank(friend);
                            }
                        }
                    }
                }
                else
                {
                    GUI.Box(pRectVisit, GUIManager.GetText("friend_module_visit"), pStyle_);
                }

                if (!isPopup)
                {
                    if (GUI.Button(pRectAdd, GUIManager.GetText("friend_module_add"), pStyle2_))
                    {
                        if (SocialScene.shared.menu_ == Menu.SearchFriend ||
                            SocialScene.shared.menu_ == Menu.ViewList)
                        {
                            Debug.Log("add him friend");
                            // Records the add request under followID_, then registers a FriendInfo
                            // with the row's level and iPopLevel_ 1 with FriendManager. It then
                            // calls updateAddBtn and notifyAddFriend with the same user id.
                            isAddFollowerRequestDo_ = true;
                            followID_ = index;

                            FriendInfo friend = new FriendInfo();

                            friend.sMemberNo_ = UserID;
                            friend.sNickname_ = UserName;
                            friend.iLevel_ = userLevel;
                            friend.iPopLevel_ = 1;

                            FriendManager.shared.addFriendInfo(friend);

                            FriendManager.shared.updateAddBtn();

                            FriendManager.shared.notifyAddFriend(UserID);                           
                        }
                    }
                }
                else
                {
                    GUI.Box(pRectAdd, GUIManager.GetText("friend_module_add"), pStyle2_);
                } 
            }
            else if (viewListMode)
            {
                // 선물하기
                if (!isPopup)
                {
                    // The gift button uses pStyle3_ and the same rect as the add button, which it
                    // replaces in list-view mode.
                    if (GUI.Button(pRectAdd, GUIManager.GetText("gift_gift"), pStyle3_))
                    {
                        if (SocialScene.shared.menu_ == Menu.SearchFriend ||
                            SocialScene.shared.menu_ == Menu.ViewList)
                        {
                            visitID_ = UserID;
                            // Stores the recipient's id and nickname on PlayerManager before
                            // opening the gift item menu. This is the only path that sets the
                            // return value to true.
                            PlayerManager.shared.sFriendMemberNo_ = UserID.ToString();
                            PlayerManager.shared.sFriendNickname_ = UserName;

                            MenuManager.shared.showGiftItem();

                            isBtnClicked = true;
                        }
                    }
                }
                else
                {
                    GUI.Box(pRectAdd, GUIManager.GetText("gift_gift"), pStyle3_);
                } 

                //방문하기
                
                if (!isPopup)
                {
                    if (GUI.Button(pRectVisit, GUIManager.GetText("friend_module_visit"), pStyle_))
                    {
                        if (SocialScene.shared.menu_ == Menu.SearchFriend ||
                            SocialScene.shared.menu_ == Menu.ViewList)
                        {
                            isVisitRequestDo_ = true;
                            visitID_ = UserID;

                            FriendInfo friend = new FriendInfo();

                            friend.sMemberNo_ = visitID_;
                            friend.sNickname_ = UserName;

                            if (isSearch && !isGameFriend)
                            {
                                PlayerManager.shared.requestVisitUser(visitID_);
                            }
                            else
                            {
                                PlayerManager.shared.loadFriendTank(friend);
                            }
                        }
                    }
                }
                else
                {
                    GUI.Box(pRectVisit, GUIManager.GetText("friend_module_visit"), pStyle_);
                }
                
                // 삭제하기
                if (GUI.Button(pRectDelete, "", pDeleteBtn_))
                {
                    if (SocialScene.shared.menu_ == Menu.SearchFriend ||
                        SocialScene.shared.menu_ == Menu.ViewList)
                    {
                        // While a delete is pending, later delete clicks are ignored, so deleteID_
                        // keeps the first clicked index until other code clears the flag. This
                        // control is drawn as a button whether or not isPopup is set.
                        if (!isDeleteRequestDo_)
                        {
                            deleteID_ = index;
                            isDeleteRequestDo_ = true;

                            Debug.Log("delete him friend");
                        }
                    }
                }
            }
        }
        else if(isSearch)
        {
            if (!isPopup)
            {
                if (GUI.Button(pRectVisit, GUIManager.GetText("friend_module_visit"), pStyle_))
                {
                    if (SocialScene.shared.menu_ == Menu.SearchFriend ||
                        SocialScene.shared.menu_ == Menu.ViewList)
                    {
                        isVisitRequestDo_ = true;
                        visitID_ = UserID;

                        FriendInfo friend = new FriendInfo();

                        friend.sMemberNo_ = visitID_;
                        friend.sNickname_ = UserName;

                        // Here isSearch is true, so a user who is not a game friend is visited by
                        // id through requestVisitUser, and a game friend is visited through
                        // loadFriendTank.
                        if (isSearch && !isGameFriend)
                        {
                            PlayerManager.shared.requestVisitUser(visitID_);
                        }
                        else if (isGameFriend)
                        {
                            PlayerManager.shared.loadFriendTank(friend);
                        }
                    }
                }
            }
            else
            {
                GUI.Box(pRectVisit, GUIManager.GetText("friend_module_visit"), pStyle_);
            }

            // Only users who are not already game friends get an add button. Game friends get a
            // yellow "friend" label whose click only logs.
            if (!isGameFriend)
            {
                if (!isPopup)
                {
                    if (GUI.Button(pRectAdd, GUIManager.GetText("friend_module_add"), pStyle2_))
                    {
                        if (SocialScene.shared.menu_ == Menu.SearchFriend ||
                            SocialScene.shared.menu_ == Menu.ViewList)
                        {
                            Debug.Log("add him friend");
                            // Search rows record their add under searchID_ rather than followID_,
                            // so the two lists' pending adds are kept apart.
                            isAddSearchRequestDo_ = true;
                            searchID_ = index;

                            FriendInfo friend = new FriendInfo();

                            friend.sMemberNo_ = UserID;
                            friend.sNickname_ = UserName;
                            friend.iLevel_ = userLevel;
                            friend.iPopLevel_ = 1;

                            FriendManager.shared.addFriendInfo(friend);
                            FriendManager.shared.updateAddBtn();

                            FriendManager.shared.notifyAddFriend(UserID);                         
                        }
                    }
                }
                else
                {
                    GUI.Box(pRectAdd, GUIManager.GetText("friend_module_add"), pStyle2_);
                } 
            }
            else if (isGameFriend)
            {
                if (!isPopup)
                {
                    if (GUI.Button(pRectAdd, GUIManager.GetText("friend_module_friend"), pStyle5_))
                    {
                        Debug.Log("he is friend");
                    }
                }
                else
                {
                    GUI.Box(pRectAdd, GUIManager.GetText("friend_module_friend"), pStyle5_);
                } 
            }
        }

        // False unless the gift button in list-view mode was clicked during this call.
        return isBtnClicked;
    }

    /// <summary>
    /// Draws one gift-mailbox row and returns true when this call removed the row's entry from a
    /// SocialScene gift list. RemoveAt shifts later entries down by one, so after a true return,
    /// later indices refer to the following gifts. viewGiftMode picks the received list (sender
    /// label, remove or get) over the sent list (receiver label, remove or sending box); isReceived
    /// picks between the two controls.
    /// </summary>
    public bool makeGiftMember(float px, float py, float psize_w, float psize_h, int iInstanceID, string sSenderName, DateTime tDate, string sItemID, Texture tex, bool viewGiftMode, int index, bool isReceived = false)
    {
        bool isListChanged = false;

        //buttonSize
        float pW1 = 72.6f;
        float pW2 = 99f;
        // 528 equals 442.2 + 85.8, the title and visit widths of a friend row, so the gift info
        // spans both of those columns.
        float pW3 = 528f;
        float pW4 = 85.8f;

        //InterLength
        float pInterLength = psize_w / 12 / 5;

        //buttons position
        float pX1 = px;
        float pX2 = pX1 + pW1 + pInterLength;
        float pX3 = pX2 + pW2 + pInterLength;
        float pX4 = pX3 + pW3 + pInterLength;

        //button rect
        Rect pRectIcon = new Rect(GUIManager.GetRectAResize(pX2 - pInterLength - psize_h, py, psize_h, psize_h, Anchor.eUL));
        // This column shows the item name, word-wrapped, rather than a title.
        Rect pRectTitle = new Rect(GUIManager.GetRectAResize(pX2, py, pW2, psize_h, Anchor.eUL));
        Rect pRectGiftInfo = new Rect(GUIManager.GetRectAResize(pX3, py, pW3, psize_h, Anchor.eUL));
        Rect pRectGiftButton = new Rect(GUIManager.GetRectAResize(pX4, py, pW4, psize_h, Anchor.eUL));

        //시작
        //아이템 정보 로드
        string sItemName = PlayerManager.getGiftItemName(sItemID);
        //아이템 이미지 주소
        string sItemImage = PlayerManager.getGiftItemImagePath(sItemName);
        //아이템 이미지 이름
        string sItemImageName = PlayerManager.getGiftItemImageName(sItemName);

        gBoxGiftInfoStyle_.normal.background = (Texture2D)DataManager.GetResource("login/white", typeof(Texture2D));
        Color li = GUI.color;
        // The white backing box is drawn with a 0.7 grey tint. GUI.color is then restored so the
        // tint does not carry over to later controls.
        GUI.color = new Color(0.7f, 0.7f, 0.7f, 1.0f);

        GUI.Box(pRectIcon, "", gBoxGiftInfoStyle_);
        GUI.color = li;

        // The item texture path is the folder path from getGiftItemImagePath followed by the file
        // name from getGiftItemImageName, both looked up by item name.
        Texture2D tex2 = (Texture2D)DataManager.GetResource(sItemImage + sItemImageName, typeof(Texture2D));

        gBoxGiftItemStyle_.normal.background = tex2;
        // The item image is scaled to 81/128 of the row height and centred vertically. With
        // psize_h 128 it is 81 high and offset by (128-81)/2 = 23.5.
        GUI.Box(new Rect(pRectIcon.x, pRectIcon.y + (psize_h - (psize_h / 128) * 81) / 2, pRectIcon.width, (psize_h / 128) * 81), "", gBoxGiftItemStyle_);

        gBoxGiftInfoStyle_.normal.textColor = new Color32(0x0c, 0x0c, 0x0c, 0xff);
        gBoxGiftInfoStyle_.alignment = TextAnchor.MiddleCenter;
        gBoxGiftInfoStyle_.normal.background = (Texture2D)DataManager.GetResource("login/white", typeof(Texture2D));
        // Word wrap is on only for the item name and is switched off again right after, because
        // the style is reused.
        gBoxGiftInfoStyle_.wordWrap = true;
        
        GUI.Box(pRectTitle, sItemName, gBoxGiftInfoStyle_);

        gBoxGiftInfoStyle_.normal.textColor = new Color32(0x46, 0x46, 0x46, 0xff);
        gBoxSmallStyle_.normal.textColor = new Color32(0x78, 0x78, 0x78, 0xff); 
        gBoxGiftInfoStyle_.wordWrap = false;
         
        gBoxWhiteStyle_.padding.left = (int)pRectGiftInfo.width / 10;
        gBoxSmallStyle_.padding.left = (int)pRectGiftInfo.width / 10;
        gBoxWhiteStyle_.alignment = TextAnchor.UpperLeft;

        gBoxWhiteStyle_.padding.top = (int)psize_h / 10;

        //Name+Icon 
        if (viewGiftMode)
        {
            // The same sSenderName parameter is labelled as sender in view-gift mode and as
            // receiver otherwise.
            GUI.Box(pRectGiftInfo, GUIManager.GetText("gift_sender") + " : " + sSenderName, gBoxWhiteStyle_);
        }

        if (!viewGiftMode)
        {
            GUI.Box(pRectGiftInfo, GUIManager.GetText("gift_receiver") + " : " + sSenderName, gBoxWhiteStyle_);
        }

        gBoxSmallStyle_.alignment = TextAnchor.LowerLeft;
        gBoxSmallStyle_.padding.bottom = (int)psize_h / 10;

        // tDate.Date sets the time to midnight. Splitting its culture-formatted string at the
        // first space keeps only the date text before the time part.
        GUI.Box(pRectGiftInfo, GUIManager.GetText("gift_date") + " : " + tDate.Date.ToString().Split(' ')[0], gBoxSmallStyle_);

        // Resets left and top padding on the shared styles so the next row or friend row starts
        // from zero.
        gBoxWhiteStyle_.padding.left = 0;
        gBoxWhiteStyle_.padding.top = 0;
        gBoxSmallStyle_.padding.left = 0;
        gBoxSmallStyle_.padding.top = 0;
        // 끝

        // 버튼
        if (viewGiftMode)
        {
            if (isReceived)
            {
                // Removing a received gift passes 7 to deleteGiftPost, while a sent gift passes 8.
                // The local list entry is removed in the same frame, without waiting for a server
                // reply.
                if (GUI.Button(pRectGiftButton, GUIManager.GetText("friend_module_remove"), pStyle4_)) //받은 메세지 삭제
                {
                    // request to server.
                    PlayerManager.shared.deleteGiftPost(iInstanceID, 7);
                                        
                    SocialScene.shared.pReceivedGiftList.RemoveAt(index);               
                    isListChanged = true;
                }
            }
            else
            {
                if (GUI.Button(pRectGiftButton, GUIManager.GetText("gift_get"), pStyle3_)) //받은 메세지 획득
                {
                    // Getting a gift switches the history screen to its get-item state, shows it,
                    // destroys the social scene UI and returns false at once, so nothing below
                    // runs for this row.
                    HistoryManager.shared.iState_ = HistoryState.eGiftGetItem;
                    HistoryManager.shared.showHistory();
                    SocialScene.shared.DestroyAll(true);
                    return false;
                }
            }
        }
        else
        {
            if (isReceived)
            {
                if (GUI.Button(pRectGiftButton, GUIManager.GetText("friend_module_remove"), pStyle4_)) //보낸 메세지 삭제
                {
                    print(sSenderName);

                    // request to server.
                    PlayerManager.shared.deleteGiftPost(iInstanceID, 8);

                    SocialScene.shared.pSendGiftList.RemoveAt(index);                    
                    isListChanged = true;
                }
            }
            else
            {
                // A sent gift whose isReceived is false shows a sending box, which cannot be
                // clicked.
                GUI.Box(pRectGiftButton, GUIManager.GetText("gift_sending"), pStyle3_);
            }
        }

        return isListChanged;
    }
}
