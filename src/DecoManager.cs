/*
 * Keeps the aquarium's decorations in three places. A static catalog of DecoData is parsed from
 * cached XML. The DecoInfo records the player owns, across all tanks and the inventory, are held
 * in pDecoInfos_. Scene objects exist only for the tank being shown. loadDecoList or
 * loadFriendDecoList fills the records, and loadDecosOf instantiates the placeable ones for one
 * tank. Touches then select and drag them, and buying, moving, selling and removing change the
 * local lists and queue an AddDeco, UpdateDeco or RemoveDeco server request. Flag-gated OnGUI
 * windows, each with paired load and release of its styles, handle moving to another tank,
 * inventory details, selling and a full-tank alert.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;

//////////////////////////////////////////////////////////////////////////////////////////////////

public class DecoManager : InteractionResponder
{
    /// <summary>
    /// Catalog of every DecoData, filled only by LoadDecoData. The static lookups below scan it
    /// linearly, and it stays null until LoadDecoData has run.
    /// </summary>
    public static ArrayList pDecoDatas_;

    /// <summary>
    /// Scene markers looked up in Start. Their x and z positions are the bounds a dragged
    /// decoration is clamped between.
    /// </summary>
    Transform pStart_;
    Transform pEnd_;
    /// <summary>
    /// Decoration picked by touch. The move popup, the sell window and releaseSelectedDeco all act
    /// on it, and it is set to null whenever its object is destroyed.
    /// </summary>
    public GameObject pSelectedDeco_;
    /// <summary>
    /// Preview object created by buyDeco for a plant, coral or etc item. buyDecoBtn confirms it and
    /// cancelBuyDeco destroys it.
    /// </summary>
    public GameObject pTryingDeco_;
    /// <summary>
    /// For a background or sand purchase, pPrevBGSand_ is the record shown before the preview and
    /// pTryingBGSand_ is the one being previewed. Both are reset to null after confirm or cancel.
    /// </summary>
    public DecoInfo pPrevBGSand_;
    public DecoInfo pTryingBGSand_;

    /// <summary>
    /// pDecos_ holds the instantiated GameObjects and pDecoScripts_ their Deco components. addDeco
    /// and every removal path update both together. OnGUI and the bonus sums read only
    /// pDecoScripts_, so they cover just the tank currently loaded.
    /// </summary>
    public ArrayList pDecos_ = new ArrayList();
    ArrayList pDecoScripts_ = new ArrayList();
    /// <summary>
    /// Every decoration record known to the client, placed or in the inventory. While visiting a
    /// friend it holds the friend's records, and pMyDecoInfos_ holds the player's own.
    /// </summary>
    public ArrayList pDecoInfos_ = new ArrayList();
    ArrayList pMyDecoInfos_ = new ArrayList();

    public GUIStyle pCleanBubbleStyle_;

    /// <summary>
    /// Singleton assigned in Awake; other components, and this class itself, reach the manager
    /// through it.
    /// </summary>
    public static DecoManager shared = null;

    //----------------------------------------------------
    //Move to main tank------------------------------------
    Rect rDecoScrollViewRect_ = GUIManager.GetRectAResize(-414f, -181f, 815, 300, Anchor.eMC);
    /// <summary>
    /// Scroll offset and velocity of the tank list in the move popup. Update advances them through
    /// UIView.UpdateScroll only while that popup is open.
    /// </summary>
    Vector2 vScrollPos_ = Vector2.zero;
    Vector2 vDecoScrollAccel_ = Vector2.zero;
    /// <summary>
    /// While true, touched consumes every touch and releaseSelectedDeco leaves the selection alone.
    /// </summary>
    public bool bPopMoveToMainTank_ = false;//제거할 때도 사용
    /// <summary>
    /// Set when the inventory slot is picked in the move popup. The popup's buttons keep it and
    /// pMoveToMainTankInfo_ exclusive: picking one clears the other.
    /// </summary>
    public bool bMoveToInventory_ = false;

    /// <summary>
    /// Target tank picked in the move popup. pTanks_ is the main-tank list it shows, and pCurrTank_
    /// is the tank that was open when it appeared.
    /// </summary>
    TankInfo pMoveToMainTankInfo_ = null;
    ArrayList pTanks_;
    TankInfo pCurrTank_ = null;
    public UIStyle pPopup_;
    public UIStyle pPopupSmall_;
    public float fTempPos_;
    public bool bIsAccelOn_;
    public Rect pScrollArea_;
    public UIStyle pTankSizeLarge_;
    public UIStyle pTankSizeMedium_;
    public UIStyle pTankSizeSmall_;
    public UIStyle pMainTankSelectedButton_;
    public UIStyle pMainTankButton_;
    public UIStyle pCountIcon_;
    public UIStyle pNanum16BlueML_;
    public UIStyle pNanum16WhiteML_;
    public UIStyle pNanum20WhiteMC_;
    public UIStyle pNanum20WhiteLC_;
    public UIStyle pSelectedLabel_;
    public UIStyle pCurrTankLabel_;
    public UIStyle pMoveTankBtn_;
    public UIStyle pInventory_;
    public UIStyle pPopClose_;
    public UIStyle pTankSelectedImage_;
    public UIStyle pGridImg_;

    //----------------------------------------------------
    //Deco Detail------------------------------------------
    bool bShowInventoryDecoDetail_ = false;
    public DecoInfo pInventoryDeco_;
    public UIStyle pBackground_;
    public UIStyle pSubWindowStyle_;
    public UIStyle pBuyDecoNameStyle_;
    public UIStyle pBuyDecoInfoTextStyle_;
    public UIStyle pTextBG_;
    public UIStyle pCoin_;
    public UIStyle pChangeTankBtn_;
    public UIStyle pSellBtn_;
    public UIStyle pCloseBtn_;

    //----------------------------------------------------
    //Aroma------------------------------------------------

    bool bSellDecoWindow_ = false;
    bool bSellInventoryDecoWindow_ = false;
    Rect cGrowthBGRect_;
    Rect cGrowthGaugeRect_;

    public UIStyle pBarGaugeStyle_;
    public UIStyle pBarBGStyle_;
    public UIStyle pNanum16WhiteMC_;

    public UIStyle pOKButtonStyle_;
    public UIStyle pCancelButtonStyle_;
    public UIStyle pSellPopupTitle_;
    public UIStyle pNanum20WhiteML_;

    /// <summary>
    /// Raises the full-tank alert window. It is set when a move or an inventory placement finds the
    /// target tank at its decoration limit. The alert's close button or the move popup's close
    /// button clears it.
    /// </summary>
    bool bSelectedTankIsFull_ = false;
    //----------------------------------------------------
    //----------------------------------------------------
    //----------------------------------------------------

    void Awake()
    {
        // Runs before any Start, so other components can already use DecoManager.shared in their
        // own Start. pDecoInfos_ is replaced with an empty list here.
        shared = this;
        pDecoInfos_ = new ArrayList();
    }

    // Use this for initialization
    void Start()
    {
        // Seeds the scene-object list with objects already tagged Deco; loadDecosOf destroys these
        // later. The objects named Start and End must exist, or GameObject.Find returns null and
        // the transform reads throw.
        pDecos_ = new ArrayList(GameObject.FindGameObjectsWithTag("Deco"));
        
        GameObject cStart = GameObject.Find("Start");
        pStart_ = cStart.transform;
        GameObject cEnd = GameObject.Find("End");
        pEnd_ = cEnd.transform;
        
        init();
        initGUIs();
    }

    public void initGUIs()
    {
        // Only fetches style objects. The windows call load on them when they open and release
        // when they close.
        pPopupSmall_ = GUIManager.shared.getUIStyle("s_pop_bg_sc2");

        //Move to another tank button staffs
        pMoveTankBtn_ = GUIManager.shared.getUIStyle("s_movetank");
        pInventory_ = GUIManager.shared.getUIStyle("s_inventory");
        pPopClose_ = GUIManager.shared.getUIStyle("s_btn_cancel");

        pOKButtonStyle_ = GUIManager.shared.getUIStyle("s_btn_ok");
        pCancelButtonStyle_ = GUIManager.shared.getUIStyle("s_btn_cancel");
        pSellPopupTitle_ = GUIManager.shared.getUIStyle("s_sell_popup_title_deco");
        pNanum20WhiteML_ = GUIManager.shared.getUIStyle("s_nanum20WhiteML");
        pNanum20WhiteMC_ = GUIManager.shared.getUIStyle("s_nanum20WhiteMC");
        // initInventoryDecoUI assigns pBackground_, whose rect and style OnGUI uses for every
        // window. initGUIs must therefore run before any window flag is raised.
        initMoveToTankGUIs();
        initInventoryDecoUI();
    }

    public void loadDecoList()
    {
        // Rebuilds the records from the saved game XML under J9Aqua/Decorations. Each node must
        // carry kind, id, pos, tankid and cleaningtime, because a missing attribute makes
        // Attributes[...] return null and .Value throw. Catalog data comes from GetDecoData, which
        // falls back to the first catalog entry for an unknown kind.
        pDecoInfos_.Clear();

        XmlNode cNode = DataManager.pDoc_["J9Aqua"]["Decorations"];
        foreach (XmlNode cDecoNode in cNode)
        {
            string sType = cDecoNode.Attributes["kind"].Value; 
            DecoData cDecoData = GetDecoData(sType);
            DecoInfo pDecoInfo = new DecoInfo(cDecoData);
                                    
            pDecoInfo.sID_ = cDecoNode.Attributes["id"].Value;
            pDecoInfo.sKind_ = cDecoNode.Attributes["kind"].Value;
            pDecoInfo.vPos_ = GUIManager.ParseV3(cDecoNode.Attributes["pos"].Value);
            pDecoInfo.sTank_ = cDecoNode.Attributes["tankid"].Value;

            string sTime = cDecoNode.Attributes["cleaningtime"].Value;
            // The saved time string becomes the float span that the cleaning checks compare with
            // fCleanPeriod_.
            pDecoInfo.fCleaningTime_ = TimeManager.shared.getTimeSpanFromTime(sTime);
            
            pDecoInfos_.Add(pDecoInfo);
        }
    }

    public void backUpMyDecoInfos()
    {
        // The list is new but holds the same DecoInfo objects. Update and the counters can then
        // keep advancing and reading the player's own records after pDecoInfos_ is cleared for a
        // friend visit.
        pMyDecoInfos_ = new ArrayList(pDecoInfos_);
    }

    public void loadFriendDecoList()
    {
        string friendInfo = LoadingManager.GetPlayerPrefString("friendInfo");

        // With no cached friend data, the current records are left as they were.
        if (friendInfo != null && friendInfo != string.Empty)
        {
            pDecoInfos_.Clear();

            XmlDocument cDoc = new XmlDocument();
            cDoc.LoadXml(friendInfo);
            XmlNode cNode = cDoc["J9Aqua"]["Decorations"];
            XmlNode cVisitorNode = cDoc["J9Aqua"]["visitors"];
            // Parses the same way as loadDecoList, then scans the whole visitors list once per
            // decoration. A decoration is marked checked when a visitor entry has the player's
            // nickname, object type "2" (the type checkDeco reports) and this decoration's id.
            foreach (XmlNode cDecoNode in cNode)
            {
                string sType = cDecoNode.Attributes["kind"].Value; 
                DecoData cDecoData = GetDecoData(sType);
                DecoInfo pDecoInfo = new DecoInfo(cDecoData);

                pDecoInfo.sID_ = cDecoNode.Attributes["id"].Value;
                pDecoInfo.sKind_ = cDecoNode.Attributes["kind"].Value;
                pDecoInfo.vPos_ = GUIManager.ParseV3(cDecoNode.Attributes["pos"].Value);
                pDecoInfo.sTank_ = cDecoNode.Attributes["tankid"].Value;
                
                string sTime = cDecoNode.Attributes["cleaningtime"].Value;
                pDecoInfo.fCleaningTime_ = TimeManager.shared.getTimeSpanFromTime(sTime);
                
                pDecoInfos_.Add(pDecoInfo);

                foreach (XmlNode cVisitorNode1 in cVisitorNode)
                {
                    if (cVisitorNode1.Attributes["nick"].Value == PlayerManager.shared.sPlayerNickname_
                        && cVisitorNode1.Attributes["objtype"].Value == "2"
                        && cVisitorNode1.Attributes["objid"].Value == pDecoInfo.sID_)
                    {
                        pDecoInfo.bFriendChecked_ = true;
                    }
                }
            }
        }
    }

    public void loadDecosOf(string sTank)
    {
        // The selection is dropped first, because its object is destroyed below.
        if (pSelectedDeco_)
        {
            SelectableObject cSel = pSelectedDeco_.GetComponentInChildren<SelectableObject>();
            cSel.setSelected(false);
            pSelectedDeco_ = null;
        }

        // Every scene object is destroyed, whatever tank it belongs to. Only records whose sTank_
        // equals sTank are passed back to addDeco, and the BG and sand ones among them get no
        // object.
        pDecoScripts_.Clear();
        foreach (GameObject pObj in pDecos_)
        {
            Destroy(pObj);
        }
        pDecos_.Clear();
        
        foreach (DecoInfo pDecoInfo in pDecoInfos_)
        {
            if (pDecoInfo.sTank_ == sTank)
            {
                addDeco(pDecoInfo);
            }
        }
    }

    public GameObject addDeco(DecoInfo pDecoInfo)
    {
        // Only plants, corals and etc items become scene objects. The prefab path is the type's
        // folder (Coral/, Deco/ or Etc/) followed by the catalog model name.
        if (pDecoInfo.pData_.iType_ == DecoType.eCoral || pDecoInfo.pData_.iType_ == DecoType.ePlant || pDecoInfo.pData_.iType_ == DecoType.eEtc)
        {
            GameObject cObj;
            if (pDecoInfo.pData_.iType_ == DecoType.eCoral)
                cObj = DataManager.GetResource("Coral/" + pDecoInfo.pData_.sModel_, typeof(GameObject)) as GameObject;
            else if (pDecoInfo.pData_.iType_ == DecoType.ePlant)
                cObj = DataManager.GetResource("Deco/" + pDecoInfo.pData_.sModel_, typeof(GameObject)) as GameObject;
            else
                cObj = DataManager.GetResource("Etc/" + pDecoInfo.pData_.sModel_, typeof(GameObject)) as GameObject;
            
            // Spawned at the record's stored position, parented to this manager and named after
            // its kind.
            GameObject pDecoObj = Instantiate(cObj, pDecoInfo.vPos_, Quaternion.identity) as GameObject;
            pDecoObj.transform.parent = this.transform;
            pDecoObj.name = pDecoInfo.sKind_;

            Deco cDeco = pDecoObj.GetComponentInChildren<Deco>();
            cDeco.pDecoInfo_ = pDecoInfo;
            // The record's tank is overwritten with the tank on screen. Callers that place a
            // decoration elsewhere, such as the move popup, destroy the object instead of calling
            // this.
            cDeco.pDecoInfo_.sTank_ = TankManager.shared.sCurrTank_;
            pDecoScripts_.Add(cDeco);
            pDecos_.Add(pDecoObj);
            
            // The Contains check stops a second entry when the record is already listed, as it is
            // when loadDecosOf feeds records from pDecoInfos_ itself.
            if (!pDecoInfos_.Contains(pDecoInfo))
                pDecoInfos_.Add(pDecoInfo);

            return pDecoObj;
        }
        
        // BG and sand records are only registered and the caller gets null. Callers that need an
        // object, such as buyDeco, only pass plant, coral or etc records.
        if (!pDecoInfos_.Contains(pDecoInfo))
            pDecoInfos_.Add(pDecoInfo);
        return null;
    }

    public int getTotalDecoCount()
    {
        ArrayList arrDeco;
        // Counts every type, BG and sand included. During a friend visit it counts the player's
        // own backup.
        if (PlayerManager.shared.bVisitFriend_)
        {
            arrDeco = pMyDecoInfos_;
        }
        else
        {
            arrDeco = pDecoInfos_;
        }

        return arrDeco.Count;
    }

    public int getDecoCount()
    {
        // Count of slot-taking decorations in the tank currently shown.
        return getDecoCountOf(TankManager.shared.sCurrTank_);
    }

    public ArrayList getDecoInfos()
    {
        // The list is a copy, so callers can add or remove entries without changing the manager's
        // list. The DecoInfo objects inside are shared.
        return new ArrayList(pDecoInfos_);
    }
    
    public int getDecoCountOf(string sTank, bool bFriend)
    {
        // bFriend selects the friend's records, which sit in pDecoInfos_ during a visit. Otherwise
        // the player's own records are counted.
        if (bFriend)
            return getFriendsDecoCountOf(sTank);
        else
            return getDecoCountOf(sTank);
    }
    
    public int getDecoCountOf(string sTank)
    {
        ArrayList arrDeco;
        // During a visit the player's own backup is counted. BG and sand are skipped: a tank
        // holding one BG, one sand and three plants returns 3. MoveToMainTankPopup compares this
        // number with getMaxDecoCountOf.
        if (PlayerManager.shared.bVisitFriend_)
        {
            arrDeco = pMyDecoInfos_;
        }
        else
        {
            arrDeco = pDecoInfos_;
        }

        int iCount = 0;
        foreach (DecoInfo pDecoInfo in arrDeco)
        {
            if (pDecoInfo.pData_.iType_ == DecoType.eBG || pDecoInfo.pData_.iType_ == DecoType.eSand)
                continue;

            if (pDecoInfo.sTank_ == sTank)
                ++iCount;
        }
        return iCount;
    }
    
    public int getFriendsDecoCountOf(string sTank)
    {
        // Outside a visit there are no friend records, so the count is 0.
        if (!PlayerManager.shared.bVisitFriend_)
            return 0;
        
        int iCount = 0;
        foreach (DecoInfo pDecoInfo in pDecoInfos_)
        {
            if (pDecoInfo.pData_.iType_ == DecoType.eBG || pDecoInfo.pData_.iType_ == DecoType.eSand)
                continue;
            
            if (pDecoInfo.sTank_ == sTank)
                ++iCount;
        }
        return iCount;
    }

    public ArrayList getInventoryDecos()
    {
        ArrayList arrDeco;
        if (PlayerManager.shared.bVisitFriend_)
        {
            arrDeco = pMyDecoInfos_;
        }
        else
        {
            arrDeco = pDecoInfos_;
        }

        ArrayList arrInventory = new ArrayList();
        foreach (DecoInfo i in arrDeco)
        {
            // A record is in the inventory when its tank id matches no existing tank, for example
            // the "none" id set by the move popup and by BG or sand replacement. All types are
            // included.
            if (!TankManager.shared.isExistingTank(i.sTank_))
            {
                arrInventory.Add(i);
            }
        }
        return arrInventory;
    }

    public int getNeedCleanDecoCount()
    {
        ArrayList arrDeco;
        if (PlayerManager.shared.bVisitFriend_)
        {
            arrDeco = pMyDecoInfos_;
        }
        else
        {
            arrDeco = pDecoInfos_;
        }

        int iCount = 0;
        foreach (DecoInfo pDecoInfo in arrDeco)
        {
            if (pDecoInfo.pData_.iType_ == DecoType.eBG || pDecoInfo.pData_.iType_ == DecoType.eSand)
                continue;

            // The test is strictly greater. With a period of 3600, a cleaning time of 3600 is not
            // counted yet and 3601 is.
            if (pDecoInfo.fCleaningTime_ > pDecoInfo.pData_.fCleanPeriod_)
                ++iCount;
        }
        return iCount;
    }
    
    // Update is called once per frame
    void Update()
    {
        // During a visit, both the player's backup and the friend's records are advanced every
        // frame, so the player's own timers keep running.
        if (PlayerManager.shared.bVisitFriend_)
        {
            foreach (DecoInfo pDecoInfo in pMyDecoInfos_)
            {
                pDecoInfo.update();
            }
        }
        foreach (DecoInfo pDecoInfo in pDecoInfos_)
        {
            pDecoInfo.update();
        }

        // Scroll inertia is only advanced while the move popup is visible.
        if (bPopMoveToMainTank_)
        {
            UIView.UpdateScroll(rDecoScrollViewRect_, ref vScrollPos_, ref vDecoScrollAccel_, !bTakeInput_);
        }
    }

    //튜토리얼 관련. 설치된 오브젝트 싹 삭제.
    public void tutoAromaDeco()
    {
        // removeDeco only queues a server request and does not change the list, so iterating
        // pDecoInfos_ here is sound. The list is cleared once the loop is done.
        foreach (DecoInfo pDecoInfo in pDecoInfos_)
        {
            removeDeco(pDecoInfo);
        }
        pDecoInfos_.Clear();
        pDecoScripts_.Clear();
        foreach (GameObject pObj in pDecos_)
        {
            Destroy(pObj);
        }
        pDecos_.Clear();

        // The player's stats are overwritten with fixed values rather than adjusted, then pushed
        // with updatePlayerInfo.
        PlayerManager.shared.iCoin_ = 430;
        PlayerManager.shared.iCash_ = 22;
        PlayerManager.shared.iHeart_ = 20;
        PlayerManager.shared.iExp_ = 162;
        PlayerManager.shared.updatePlayerInfo();
    }

    public override bool touched()
    {
        // While any modal window is open, every touch is consumed here, so nothing behind the
        // window reacts.
        if (bPopMoveToMainTank_ || bSellDecoWindow_ || bSellInventoryDecoWindow_)
        {
            return true;
        }

        // Only single-finger input is handled; any other touch count returns false.
        if (InteractionManager.GetTouchCount() == 1)
        {
            // A new touch tries to select a decoration. This is skipped in the TryDeco phase, so
            // the purchase preview stays the drag target.
            if (InteractionManager.GetTouchPhase(0) == TouchPhase.Began && InteractionManager.shared.getPhase () != GamePhase.TryDeco)
            {
                Ray cRay = Camera.main.ScreenPointToRay(InteractionManager.GetTouchPosition(0));
                RaycastHit cHit;
                // The hit collider's own GameObject is compared with the root objects in pDecos_,
                // so only a collider on a decoration's root object selects it.
                if (Physics.Raycast(cRay, out cHit))
                {
                    foreach (GameObject pDecoObj in pDecos_)
                    {
                        if (cHit.transform.gameObject == pDecoObj)
                        {
                            // The old selection is released before the new one is set, so at most
                            // one decoration is highlighted.
                            releaseSelectedDeco();
                            pSelectedDeco_ = pDecoObj;
                            Deco cDeco = pSelectedDeco_.GetComponentInChildren<Deco>();
                            cDeco.setSelected(true);
                            
                            return true;
                        }
                    }
                }
                
                // A touch that misses every decoration clears the selection, and the method falls
                // through to return false.
                releaseSelectedDeco();
            }
            else if (InteractionManager.GetTouchPhase(0) == TouchPhase.Ended)
            {
                // When the touch ends, the position reached by dragging is sent once with
                // updateDeco, and the move stat for the decoration's type is incremented.
                if (pSelectedDeco_ != null)
                {
                    Deco cDeco = pSelectedDeco_.GetComponentInChildren<Deco>();
                    updateDeco(cDeco.pDecoInfo_);
                    DecoData cData = cDeco.pDecoInfo_.pData_;
                    if (cData.iType_ == DecoType.ePlant)
                        StatManager.shared.updateValueWithName("plant_move", 1);

                    else if (cData.iType_ == DecoType.eCoral)
                        StatManager.shared.updateValueWithName("coral_move", 1);

                    else if (cData.iType_ == DecoType.eSand)
                        StatManager.shared.updateValueWithName("ground_move", 1);

                    else if (cData.iType_ == DecoType.eBG)
                        StatManager.shared.updateValueWithName("back_move", 1);

                    else if (cData.iType_ == DecoType.eEtc)
                        StatManager.shared.updateValueWithName("etc_move", 1);
                }
                else if (pTryingDeco_ != null)
                {
                }
            }
            else if (InteractionManager.GetTouchPhase(0) == TouchPhase.Moved)
            {
                // Dragging a selection works axis by axis. x is where the touch ray meets a
                // constant-z plane through the decoration, clamped between Start and End. y is
                // pinned to 0. z moves by the touch's vertical delta times 0.03, clamped the same
                // way. Example: a delta y of 50 moves z from -8 to -6.5, if End allows it.
                if (pSelectedDeco_ != null)
                {
                    Deco cDeco = pSelectedDeco_.GetComponentInChildren<Deco>();
                    Ray cRay = Camera.main.ScreenPointToRay(InteractionManager.GetTouchPosition(0));
                    Plane cPlane = new Plane(new Vector3(0, 0, -1), new Vector3(0, 0, cDeco.pDecoInfo_.vPos_.z));
                    float fDist;
                    cPlane.Raycast(cRay, out fDist);
                    Vector3 vPos = cRay.GetPoint(fDist);
                    Vector2 vDeltaPos = (Vector2)InteractionManager.GetTouchAdjustedDeltaPosition(0);
                    
                    Debug.Log(vDeltaPos);

                    vPos.x = Mathf.Max(Mathf.Min(vPos.x, pEnd_.position.x), pStart_.position.x);
                    vPos.y = 0;
                    vPos.z = cDeco.pDecoInfo_.vPos_.z + vDeltaPos.y * 0.03f;
                    vPos.z = Mathf.Max(Mathf.Min(vPos.z, pEnd_.position.z), pStart_.position.z);
                    // Only the record changes while dragging; nothing goes to the server until the
                    // touch ends.
                    cDeco.pDecoInfo_.vPos_ = vPos;
                    
                    return true;
                }
                else if (pTryingDeco_ != null)
                {
                    // The purchase preview is dragged by the same rules without needing a
                    // selection. Its position reaches the server only when buyDecoBtn calls
                    // addNewDeco.
                    Deco cDeco = pTryingDeco_.GetComponentInChildren<Deco>();
                    Ray cRay = Camera.main.ScreenPointToRay(InteractionManager.GetTouchPosition(0));
                    Plane cPlane = new Plane(new Vector3(0, 0, -1), new Vector3(0, 0, cDeco.pDecoInfo_.vPos_.z));
                    float fDist;
                    cPlane.Raycast(cRay, out fDist);
                    Vector3 vPos = cRay.GetPoint(fDist);
                    Vector2 vDeltaPos = (Vector2)InteractionManager.GetTouchAdjustedDeltaPosition(0);
                    
                    vPos.x = Mathf.Max(Mathf.Min(vPos.x, pEnd_.position.x), pStart_.position.x);
                    vPos.y = 0;
                    vPos.z = cDeco.pDecoInfo_.vPos_.z + vDeltaPos.y * 0.03f;
                    vPos.z = Mathf.Max(Mathf.Min(vPos.z, pEnd_.position.z), pStart_.position.z);
                    cDeco.pDecoInfo_.vPos_ = vPos;
                    
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
        
        // Reached after a Began touch that hit nothing and after every Ended touch; both report
        // the touch as not consumed.
        return false;
    }

    public void buyDecoBtn()
    {
        // Confirming a placeable preview deselects it, registers it on the server, charges the
        // price, sends a purchase log and bumps the buy stats.
        if (pTryingDeco_ != null)
        {
            Deco cDeco = pTryingDeco_.GetComponentInChildren<Deco>();
            if (cDeco.pDecoInfo_.pData_.iType_ == DecoType.ePlant
                || cDeco.pDecoInfo_.pData_.iType_ == DecoType.eCoral
                || cDeco.pDecoInfo_.pData_.iType_ == DecoType.eEtc)
            {
                SFXManager.shared.play (SFXKey.ePay);
                cDeco.setSelected(false);
                MenuManager.shared.setState (MenuState.eStandby);

                // addNewDeco sends the record as it is now, including the position the preview was
                // dragged to.
                DecoManager.shared.addNewDeco(cDeco.pDecoInfo_);
                // Cash items are charged through the second argument of updatePlayerInfos and coin
                // items through the first. The buy experience goes in the third argument either
                // way.
                if (cDeco.pDecoInfo_.pData_.bCash_)
                {
                    PlayerManager.shared.updatePlayerInfos(0, -cDeco.pDecoInfo_.pData_.getStorePrice(), cDeco.pDecoInfo_.pData_.iBuyExp_, 0, 0, false);
                    J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCash, cDeco.pDecoInfo_.pData_.sContentID_, 
                                                PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), 
                                                PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, 
                                                cDeco.pDecoInfo_.pData_.getStorePrice(), null, null, null);
                }
                else
                {
                    PlayerManager.shared.updatePlayerInfos(-cDeco.pDecoInfo_.pData_.getStorePrice(), 0, cDeco.pDecoInfo_.pData_.iBuyExp_, 0, 0, false);
                    J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCoin, cDeco.pDecoInfo_.pData_.sContentID_, 
                                                PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), 
                                                PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, 
                                                cDeco.pDecoInfo_.pData_.getStorePrice(), null, null, null);
                }

                if (cDeco.pDecoInfo_.pData_.iType_ == DecoType.ePlant)
                {
                    StatManager.shared.updateValueWithName("plant_buy", 1);
                }
                else if (cDeco.pDecoInfo_.pData_.iType_ == DecoType.eCoral)
                {
                    StatManager.shared.updateValueWithName("coral_buy", 1);
                }
                else if(cDeco.pDecoInfo_.pData_.iType_ == DecoType.eEtc)
                {
                    StatManager.shared.updateValueWithName("etc_buy", 1);

                    // Buying an etc item whose kind contains Aroma also clears the fish angry
                    // state at once.
                    if (cDeco.pDecoInfo_.pData_.sKind_.Contains("Aroma"))
                    {
                        FishManager.shared.removeAngryState();
                    }
                }

                // The per-item stat name pads the id to three digits: id 7 gives deco_buy_007 and
                // id 123 gives deco_buy_123.
                StatManager.shared.updateValueWithName("deco_buy_"+cDeco.pDecoInfo_.pData_.iID_.ToString("000"), 1);

                TankManager.shared.updateStatMaxFullValue();
            }
            // The preview reference and the game phase are reset even when the preview was not a
            // placeable type.
            pTryingDeco_ = null;

            InteractionManager.shared.setState (GamePhase.StandBy);
        }

        if (pTryingBGSand_ != null)
        {
            // The tank already shows the new BG or sand from buyDeco. This branch charges the
            // price, refreshes the tank and registers the new record locally and on the server. It
            // then detaches the previous record with tank id "none", the same id the move popup
            // uses to send a decoration to the inventory.
            if (pTryingBGSand_.pData_.iType_ == DecoType.eBG || pTryingBGSand_.pData_.iType_ == DecoType.eSand)
            {
                SFXManager.shared.play (SFXKey.ePay);
                MenuManager.shared.setState (MenuState.eStandby);

                if (pTryingBGSand_.pData_.bCash_)
                {
                    PlayerManager.shared.updatePlayerInfos(0, -pTryingBGSand_.pData_.getStorePrice(), pTryingBGSand_.pData_.iBuyExp_, 0, 0, false);
                    J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCash, pTryingBGSand_.pData_.sContentID_, 
                                                PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), 
                                                PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, 
                                                pTryingBGSand_.pData_.getStorePrice(), null, null, null);
                }
                else
                {
                    PlayerManager.shared.updatePlayerInfos(-pTryingBGSand_.pData_.getStorePrice(), 0, pTryingBGSand_.pData_.iBuyExp_, 0, 0, false);
                    J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCoin, pTryingBGSand_.pData_.sContentID_, 
                                                PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), 
                                                PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, 
                                                0, null, null, null);
                }

                TankManager.shared.updateTank();
                if (pTryingBGSand_.pData_.iType_ == DecoType.eBG)
                {
                    StatManager.shared.updateValueWithName("back_buy", 1);
                }
                
                else if (pTryingBGSand_.pData_.iType_ == DecoType.eSand)
                {
                    StatManager.shared.updateValueWithName("ground_buy", 1);
                }
               
                StatManager.shared.updateValueWithName("deco_buy_"+pTryingBGSand_.pData_.iID_.ToString("000"), 1);
                TankManager.shared.updateStatMaxFullValue();
                addNewDeco(pTryingBGSand_);
                addDeco (pTryingBGSand_);
                // pPrevBGSand_ is always set by buyDeco before this runs, because getCurrBGInfo
                // and getCurrSandInfo never return null.
                pPrevBGSand_.sTank_ = "none";
                updateDeco(pPrevBGSand_);
            }
            pTryingBGSand_ = null;
            pPrevBGSand_ = null;
        }
    }

    public void cancelBuyDecoBtn()
    {
        // The preview is undone before the menu and the game phase go back to standby.
        cancelBuyDeco();
        MenuManager.shared.setState (MenuState.eStandby);
        InteractionManager.shared.setState (GamePhase.StandBy);
    }
    
    public void cancelBuyDeco()
    {
        // addDeco put the preview record in pDecoInfos_, so it is removed along with the object
        // and its component. Reading cDeco after Destroy still works, because Unity destroys
        // objects at the end of the frame.
        if (pTryingDeco_ != null)
        {
            Deco cDeco = pTryingDeco_.GetComponentInChildren<Deco>();
            pDecoScripts_.Remove(cDeco);
            pDecos_.Remove(pTryingDeco_);
            Destroy(pTryingDeco_);
            pTryingDeco_ = null;
            pDecoInfos_.Remove(cDeco.pDecoInfo_);
        }
        // For BG or sand, only the tank's look is restored from the previous record's kind; the
        // preview itself was never sent to the server.
        if (pTryingBGSand_ != null && pPrevBGSand_ != null)
        {
            if (pTryingBGSand_.pData_.iType_ == DecoType.eBG)
            {
                TankManager.shared.applyTankBG (pPrevBGSand_.sKind_);
            }
            else if (pTryingBGSand_.pData_.iType_ == DecoType.eSand)
            {
                TankManager.shared.applyTankSand (pPrevBGSand_.sKind_);
            }
            pTryingBGSand_ = null;
            pPrevBGSand_ = null;
        }
    }

    public void buyDeco(DecoInfo pDecoInfo)
    {
        // The path is chosen from the catalog entry for the record's kind, not from
        // pDecoInfo.pData_.
        DecoData cData = GetDecoData(pDecoInfo.sKind_);
        if (cData.iType_ == DecoType.ePlant || cData.iType_ == DecoType.eCoral || cData.iType_ == DecoType.eEtc)
        {
            // A placeable becomes a selected scene object, and its record is moved to (0, 0, -8)
            // as the starting point for dragging.
            pTryingDeco_ = shared.addDeco(pDecoInfo);
            Deco cDeco = pTryingDeco_.GetComponentInChildren<Deco>();
            cDeco.setSelected(true);
            cDeco.pDecoInfo_.vPos_= new Vector3(0, 0, -8);
        }
        else if (cData.iType_ == DecoType.eBG)
        {
            // BG and sand are previewed by applying the new kind to the tank while keeping the
            // record it replaces for confirm or cancel.
            pPrevBGSand_ = getCurrBGInfo();
            pTryingBGSand_ = pDecoInfo;
            TankManager.shared.applyTankBG(pDecoInfo.sKind_);
        }
        else if (cData.iType_ == DecoType.eSand)
        {
            pPrevBGSand_ = getCurrSandInfo();
            pTryingBGSand_ = pDecoInfo;
            TankManager.shared.applyTankSand(pDecoInfo.sKind_);
        }
        SFXManager.shared.play(SFXKey.eSplash_02);
    }

    public DecoInfo getCurrBGInfo()
    {
        // Finds the player's record for the BG of the current tank, matching kind and tank id. If
        // none exists, one is built from catalog data and registered locally and on the server, so
        // a record is always returned.
        string sKind = TankManager.shared.getMyCurrTankInfo().sBG_;
        string sTank = TankManager.shared.getMyCurrTankInfo().sID_;
        DecoInfo cDecoInfo = null;
        foreach (DecoInfo i in pDecoInfos_)
        {
            if (i.pData_.iType_ == DecoType.eBG && i.pData_.sKind_ == sKind && i.sTank_ == sTank)
            {
                cDecoInfo = i;
                break;
            }
        }
        if (cDecoInfo == null)
        {
            cDecoInfo = new DecoInfo(DecoManager.GetDecoData(sKind));
            addDeco (cDecoInfo);
            addNewDeco(cDecoInfo);
        }
        return cDecoInfo;
    }

    public DecoInfo getCurrSandInfo()
    {
        // Same lookup and fallback as getCurrBGInfo, for the current tank's sand.
        string sKind = TankManager.shared.getMyCurrTankInfo().sSand_;
        string sTank = TankManager.shared.getMyCurrTankInfo().sID_;
        DecoInfo cDecoInfo = null;
        foreach (DecoInfo i in pDecoInfos_)
        {
            if (i.pData_.iType_ == DecoType.eSand && i.pData_.sKind_ == sKind && i.sTank_ == sTank)
            {
                cDecoInfo = i;
                break;
            }
        }
        if (cDecoInfo == null)
        {
            cDecoInfo = new DecoInfo(DecoManager.GetDecoData(sKind));
            addDeco (cDecoInfo);
            addNewDeco(cDecoInfo);
        }
        return cDecoInfo;
    }

    //--------------------------------------------------------------
    //Move To MainTank Functions ---------------------------------//
    //--------------------------------------------------------------

    public void initMoveToTankGUIs()
    {
        // Style lookups for the move popup; loadMoveToTankGUIs and releaseMoveToTankGUIs cover the
        // same set. This runs after initGUIs' own assignments, so pInventory_ ends up as the
        // s_tank_inventory style.
        pPopup_ = GUIManager.shared.getUIStyle("s_move_tank_bg");
        pTankSizeLarge_ = GUIManager.shared.getUIStyle("s_tanksize_large");
        pTankSizeMedium_ = GUIManager.shared.getUIStyle("s_tanksize_medium");
        pTankSizeSmall_ = GUIManager.shared.getUIStyle("s_tanksize_small");
        pNanum16WhiteML_ = GUIManager.shared.getUIStyle("s_nanum16WhiteML");
        pMoveTankBtn_ = GUIManager.shared.getUIStyle("s_movetank");
        pPopClose_ = GUIManager.shared.getUIStyle("s_btn_cancel");
        pNanum20WhiteLC_ = GUIManager.shared.getUIStyle("s_nanum20WhiteLC");
        pInventory_ = GUIManager.shared.getUIStyle("s_tank_inventory");
        pSelectedLabel_ = GUIManager.shared.getUIStyle("s_selectedtank_label");
        pCurrTankLabel_ = GUIManager.shared.getUIStyle("s_currtank_label");
        pTankSelectedImage_ = GUIManager.shared.getUIStyle("s_tank_choice");
        pGridImg_ = GUIManager.shared.getUIStyle("breed_texGrid_");
    }

    public void loadMoveToTankGUIs()
    {
        pPopup_.load();
        pTankSizeLarge_.load();
        pTankSizeMedium_.load();
        pTankSizeSmall_.load();
        pNanum16WhiteML_.load();
        pMoveTankBtn_.load();
        pPopClose_.load();
        pNanum20WhiteLC_.load();
        pInventory_.load();
        pSelectedLabel_.load();
        pCurrTankLabel_.load();
        pTankSelectedImage_.load();

        pGridImg_.load();
    }

    public void releaseMoveToTankGUIs()
    {
        pPopup_.release();
        pTankSizeLarge_.release();
        pTankSizeMedium_.release();
        pTankSizeSmall_.release();
        pNanum16WhiteML_.release();
        pMoveTankBtn_.release();
        pPopClose_.release();
        pNanum20WhiteLC_.release();
        pInventory_.release();
        pSelectedLabel_.release();
        pCurrTankLabel_.release();
        pTankSelectedImage_.release();

        pGridImg_.release();
    }

    public void showMoveToTankView()
    {
        // Opens the popup with the current tank preselected as target, replacing any target set
        // before the call.
        loadMoveToTankGUIs();
        pTanks_ = TankManager.shared.getMainTanks();
        pCurrTank_ = TankManager.shared.getMyCurrTankInfo();
        pMoveToMainTankInfo_ = pCurrTank_;
        bPopMoveToMainTank_ = true;
    }

    public void closeMoveToTankView()
    {	
        // Releases the popup's styles and lets the engine drop assets that are no longer
        // referenced.
        releaseMoveToTankGUIs();
        bPopMoveToMainTank_ = false;
        pMoveToMainTankInfo_ = null;
        AquaringManager.UnloadUnusedResources();
    }

    void OnGUI()
    {
        // Every instantiated decoration draws its own GUI on each OnGUI event, before any window.
        foreach (Deco cDeco in pDecoScripts_)
        {
            cDeco.Draw();
        }

        // Each flag opens one window, all drawn with pBackground_'s rect and style. The two sell
        // windows share the window id eSellDeco.
        if (bPopMoveToMainTank_)
        {
            GUI.Window(WindowID.eMoveToOtherTank, pBackground_.rect, MoveToMainTankPopup, string.Empty, pBackground_.guiStyle);
        }

        if (bShowInventoryDecoDetail_)
        {
            GUI.Window(WindowID.eInventoryDecoInfo, pBackground_.rect, inventoryDecoWindow, string.Empty, pBackground_.guiStyle);
        }

        if (bSellInventoryDecoWindow_)
        {
            GUI.Window(WindowID.eSellDeco, pBackground_.rect, sellInventoryDecoWindow, string.Empty, pBackground_.guiStyle);
        }

        if (bSellDecoWindow_)
        {
            GUI.Window(WindowID.eSellDeco, pBackground_.rect, sellDecoWindow, string.Empty, pBackground_.guiStyle);
        }

        if (bSelectedTankIsFull_)
        {
            GUI.Window(WindowID.eFullAlert, pBackground_.rect, showFullAlert, string.Empty, pBackground_.guiStyle);
        }

        // Child views in pChildViews_ are drawn after all windows.
        foreach(UIView pView in pChildViews_)
        {
            pView.Draw();
        }
    }

    //---------
    //Move to main tank functions -----------------------------//
    //---------

    //--------------
    void MoveToMainTankPopup(int iID)
    {
        // The popup acts on the selected decoration and closes itself once the selection is gone.
        if (pSelectedDeco_ == null)
        {
            closeMoveToTankView();
            return;
        }
        
        GUI.skin = GUIManager.shared.pSkin_;
        GUI.Box(pPopup_.rect, string.Empty, pPopup_.guiStyle);
        GUI.Box (GUIManager.GetRectAResize (70, 426, 810, 2, Anchor.eUL), string.Empty, pGridImg_.guiStyle);

        // There is one slot per main tank plus one for the inventory, each 286 wide. Three tanks
        // give a content width of 4 * 286 = 1144 before resizing. The scroll view's input flag is
        // inverted while the full alert shows.
        int iCount = pTanks_.Count+1;
        if (!bSelectedTankIsFull_)
            UIView.BeginScrollView(rDecoScrollViewRect_, ref vScrollPos_, GUIManager.GetRectAResize(0, 0, iCount*286, 290, Anchor.eUL), bTakeInput_);
        else
            UIView.BeginScrollView(rDecoScrollViewRect_, ref vScrollPos_, GUIManager.GetRectAResize(0, 0, iCount*286, 290, Anchor.eUL), !bTakeInput_);

        int iX = 0;
        foreach (TankInfo pTank in pTanks_)
        {
            GUIStyle pBtn = null;
            if (pTank.sSize_ == "Large")
                pBtn = pTankSizeLarge_.guiStyle;
            else if (pTank.sSize_ == "Medium")
                pBtn = pTankSizeMedium_.guiStyle;
            else
                pBtn = pTankSizeSmall_.guiStyle;

            // A tank is picked only by a tap, not at the end of a scroll drag, and only while
            // input is enabled. Picking a tank clears the inventory choice.
            if (GUI.Button(GUIManager.GetRectAResize(0 + iX, 37, 276, 191, Anchor.eUL), string.Empty, pBtn) 
			   && !InteractionManager.IsTouchMoved() && bTakeInput_)
            {
                pMoveToMainTankInfo_ = pTank;
                bMoveToInventory_ = false;
            }

            // The selected marker follows pMoveToMainTankInfo_ and the current-tank label follows
            // pCurrTank_; both are compared by reference.
            if (pMoveToMainTankInfo_ == pTank)
            {
                GUI.Box(GUIManager.GetRectAResize(iX + 196, 0, 80, 33, Anchor.eUL), string.Empty, pSelectedLabel_.guiStyle);
                GUI.Box(GUIManager.GetRectAResize(iX, 37, 276, 191, Anchor.eUL), string.Empty, pTankSelectedImage_.guiStyle);
            }

            if (pCurrTank_ == pTank)
            {
                GUI.Box(GUIManager.GetRectAResize(0 + iX, 0, 80, 33, Anchor.eUL), string.Empty, pCurrTankLabel_.guiStyle);
            }
            	
            string sTemp;
            
            // Each card shows the tank's fish count and decoration count against that tank's
            // limits.
            sTemp = FishManager.shared.getFishCountOf(pTank.sID_) +" / "+TankManager.shared.getMaxFishCountOf(pTank.sID_);
            GUI.Label (GUIManager.GetRectAResize (200 + iX, 132, 100, 20, Anchor.eUL), sTemp, pNanum16WhiteML_.guiStyle);
            
            sTemp = shared.getDecoCountOf(pTank.sID_) +" / "+TankManager.shared.getMaxDecoCountOf(pTank.sID_);
            GUI.Label (GUIManager.GetRectAResize (200 + iX, 166, 100, 20, Anchor.eUL), sTemp, pNanum16WhiteML_.guiStyle);
            
            GUI.Label (GUIManager.GetRectAResize (130 + iX, 97, 100, 25, Anchor.eUL), pTank.sName_, pNanum20WhiteLC_.guiStyle);
            
            iX += 286;
        }
        
        if (bMoveToInventory_)
        {
            GUI.Box(GUIManager.GetRectAResize(iX + 196, 0, 80, 33, Anchor.eUL), string.Empty, pSelectedLabel_.guiStyle);
        }
        
        // The inventory slot sits at the iX the loop ended on, after the last tank. It cannot be
        // chosen while the full alert is up.
        if (GUI.Button(GUIManager.GetRectAResize(0 + iX, 37, 276, 191, Anchor.eUL), string.Empty, pInventory_.guiStyle))
        {
            if (!bSelectedTankIsFull_)
            {
                bMoveToInventory_ = true;
                pMoveToMainTankInfo_ = null;
            }
        }

        GUI.EndScrollView();
        
        if (GUI.Button(GUIManager.GetRectAResize(213, 118, 181, 94, Anchor.eMC), string.Empty, pMoveTankBtn_.guiStyle))
        {
            DecoInfo pDecoInfo = pSelectedDeco_.GetComponent<Deco>().pDecoInfo_;
            
            // Moving to the inventory sets tank id "none", sends the update and removes the scene
            // object, because inventory items are not drawn in a tank.
            if (bMoveToInventory_)
            {
                pDecoInfo.sTank_ = "none";
                updateDeco(pDecoInfo);
                pDecoScripts_.Remove(pSelectedDeco_.GetComponent<Deco>());
                pDecos_.Remove(pSelectedDeco_);
                Destroy(pSelectedDeco_);
                pSelectedDeco_ = null;
                closeMoveToTankView();
                return;
            }
            
            // With neither a tank nor the inventory chosen, the move button does nothing.
            if (pMoveToMainTankInfo_ == null)
            {
                return;
            }

            // A tank is full when its count reaches its limit. With a limit of 10 and 10 placed,
            // the alert opens and the popup stays. Otherwise a different target updates the
            // record: the current tank re-adds it through addDeco, and another tank loses the
            // scene object. Picking the decoration's own tank closes the popup without a request.
            int iDecoCountOfTank = shared.getDecoCountOf(pMoveToMainTankInfo_.sID_);
            if (iDecoCountOfTank >= TankManager.shared.getMaxDecoCountOf(pMoveToMainTankInfo_.sID_))
            {
                bSelectedTankIsFull_ = true;
            }
            else
            {
                if (pDecoInfo.sTank_ != pMoveToMainTankInfo_.sID_)
                {
                    pDecoInfo.sTank_ = pMoveToMainTankInfo_.sID_;
                    updateDeco(pDecoInfo);
                    
                    if (pMoveToMainTankInfo_ == TankManager.shared.getMyCurrTankInfo())
                    {
                        shared.addDeco(pDecoInfo);
                    }
                    else
                    {
                        pDecoScripts_.Remove(pSelectedDeco_.GetComponent<Deco>());
                        pDecos_.Remove(pSelectedDeco_);
                        Destroy(pSelectedDeco_);
                        pSelectedDeco_ = null;
                    }
                }
                
                TankManager.shared.updateStatMaxFullValue();
                closeMoveToTankView();
            }
        }

        // Closing hides the popup and clears both the target and the full flag.
        if (GUI.Button(GUIManager.GetRectAResize(-407, 118, 181, 94, Anchor.eMC), string.Empty, pPopClose_.guiStyle))
        {
            bSelectedTankIsFull_ = false;

            bPopMoveToMainTank_ = false;
            pMoveToMainTankInfo_ = null;
        }
    }
    
    public void releaseSelectedDeco()
    {
        // While the move popup is open the selection is kept, because the popup reads
        // pSelectedDeco_ and closes itself when it is null.
        if (bPopMoveToMainTank_)
            return;

        if (pSelectedDeco_ != null)
        {
            Deco cDeco = pSelectedDeco_.GetComponentInChildren<Deco>();
            cDeco.setSelected(false);
            pSelectedDeco_ = null;
        }
        // Unused resources are unloaded on every call, whether or not anything was selected.
        AquaringManager.UnloadUnusedResources();
    }
    
    //--------------
    public void sellDeco()
    {
        // Selling credits the sale price in coin and the buy experience, updates the stats and
        // sends a log. It then removes the record locally and on the server and destroys the
        // object.
        if (pSelectedDeco_ == null)
        {
            return;
        }
        
        Deco cDeco = pSelectedDeco_.GetComponentInChildren<Deco>();

        StatManager.shared.updateValueWithName("deco_sell", 1);
        StatManager.shared.updateValueWithName("deco", -1);

        // The record's sale price goes in the coin argument, as in buyDecoBtn, and iBuyExp_ is
        // added as experience.
        PlayerManager.shared.updatePlayerInfos(cDeco.pDecoInfo_.getSalePrice(), 0, cDeco.pDecoInfo_.pData_.iBuyExp_, 0, 0, false);
        if (cDeco.pDecoInfo_.pData_.bCash_)
        {
            J9LogManager.shared.sendLog(J9LogType.eJ9LogSell, cDeco.pDecoInfo_.pData_.sContentID_,
                                       PlayerManager.shared.iLevel_, shared.getTotalDecoCount(), PlayerManager.shared.iCoin_, 0, 0, null, null, null);
        }
        else
        {
            J9LogManager.shared.sendLog(J9LogType.eJ9LogSell, cDeco.pDecoInfo_.pData_.sContentID_,
                                       PlayerManager.shared.iLevel_, shared.getTotalDecoCount(), PlayerManager.shared.iCoin_, 0, 0, null, null, null);
        }

        // removeDeco only needs the record's id, so the record can leave pDecoInfos_ first.
        pDecoInfos_.Remove(cDeco.pDecoInfo_);
        removeDeco(cDeco.pDecoInfo_);
        pDecoScripts_.Remove(cDeco);
        pDecos_.Remove(pSelectedDeco_);
        Destroy(pSelectedDeco_);
        pSelectedDeco_ = null;
        TankManager.shared.updateStatMaxFullValue();
        AquaringManager.UnloadUnusedResources();
    }

    public void removeAroma(GameObject pAromaObj)
    {
        // Same teardown as sellDeco, with no payment, stats or log. It removes the object passed
        // in, which need not be the selection.
        Aroma pAroma = pAromaObj.GetComponentInChildren<Aroma>();

        pDecoInfos_.Remove(pAroma.pDecoInfo_);
        removeDeco(pAroma.pDecoInfo_);
        pDecoScripts_.Remove(pAroma);
        pDecos_.Remove(pAromaObj);
        Destroy(pAromaObj);
        AquaringManager.UnloadUnusedResources();
    }
    
    public void moveDeco()
    {
        // Moving needs a selection.
        if (pSelectedDeco_ == null)
        {
            print("null");
            return;
        }

        // Objects whose name contains Aroma cannot be moved.
        if (pSelectedDeco_.name.Contains("Aroma"))
        {
            return;
        }

        ArrayList pCanAddDecoTanks = TankManager.shared.getCanAddDecoTanks();
        if (pCanAddDecoTanks.Count > 0)
        {
            pMoveToMainTankInfo_ = (TankInfo)pCanAddDecoTanks[0];
        }
        showMoveToTankView();
    }
    
    public static DecoData GetDecoData(string sKind)
    {
        // Exact kind match. An unknown kind returns the first catalog entry instead of null, and
        // an empty catalog throws ArgumentOutOfRangeException at index 0.
        foreach (DecoData pData in pDecoDatas_)
        {
            if (pData.sKind_ == sKind)
            {
                return pData;
            }
        }
        return (DecoData)pDecoDatas_[0];
    }

    public static DecoData GetDecoImageData(string sKind)
    {
        // Substring match: it returns the first entry whose kind appears inside sKind, so catalog
        // order decides. If kinds "AB" and "ABC" both occur in "ABC_1", the earlier entry wins.
        // The fallback matches GetDecoData.
        foreach (DecoData pData in pDecoDatas_)
        {
            if (sKind.Contains(pData.sKind_))
                return pData;
        }

        return (DecoData)pDecoDatas_[0];
    }

    public static DecoData GetSandDataWithName(string sTex)
    {
        DecoData cRtn = null;
        // Returns the first sand entry whose kind equals sTex exactly, or null when none does.
        foreach (DecoData pData in pDecoDatas_)
        {
            if (pData.iType_ == DecoType.eSand && pData.sKind_ == sTex)
            {
                if (cRtn == null)
                {
                    cRtn = pData;
                }
                return pData;
            }
        }
        return cRtn;
    }

    public static ArrayList GetAllDecoData()
    {
        // Returns the static list itself, so changes made by callers change the catalog.
        return pDecoDatas_;
    }

    public static ArrayList GetDecoData(DecoType iDecoType)
    {
        // A new list holding only the given type, sorted with DecoDataSort.
        ArrayList pDeco = new ArrayList();
        foreach (DecoData pData in pDecoDatas_)
        {
            if (pData.iType_ == iDecoType)
            {
                pDeco.Add(pData);
            }
        }
        pDeco.Sort(new DecoDataSort());
        return pDeco;
    }

    public static ArrayList GetDiscountDecoData()
    {
        ArrayList pDeco = new ArrayList();
        foreach (DecoData pData in pDecoDatas_)
        {
            // Entries must be both discounted and available. bAvailable_ is only read from onsale
            // when that attribute exists; otherwise it keeps DecoData's default.
            if (pData.bDiscount_ && pData.bAvailable_)
            {
                pDeco.Add(pData);
            }
        }
        pDeco.Sort(new DecoDataSort());
        return pDeco;
    }

    public static void GetDecoDataForPlayerLevel ()
    {
        // Entries are appended without clearing the list, so a second call at the same level lists
        // each one twice. Only entries that unlock exactly at the current level are added.
        if (PlayerManager.shared.arrNewDatasForLevelUp_ == null)
            PlayerManager.shared.arrNewDatasForLevelUp_ = new ArrayList();
        foreach (DecoData pData in pDecoDatas_)
        {
            if (PlayerManager.shared.iLevel_ == pData.iMinPlayerLevel_)
            {
                PlayerManager.shared.arrNewDatasForLevelUp_.Add (pData);
            }
        }
    }

    //--------------------------------------------------------------
    //loads deco data from server-------------------------------//
    //--------------------------------------------------------------
    //XML로 읽어오는 형태
    public static void LoadDecoData()
    {
        // The catalog is replaced before parsing. When the cached decoData string is empty, the
        // catalog stays empty and the index-0 fallbacks above throw.
        pDecoDatas_ = new ArrayList();
        string sDecoData = LoadingManager.GetPlayerPrefString("decoData");

        if (sDecoData != null && sDecoData != string.Empty)
        {
            XmlDocument cDoc = new XmlDocument();
            cDoc.LoadXml(sDecoData);
            
            //deco
            bool bPlantTabNew = false;
            bool bPlantTabDiscount = false;
            bool bCoralTabNew = false;
            bool bCoralTabDiscount = false;
            bool bSandTabNew = false;
            bool bSandTabDiscount = false;
            bool bBGTabNew = false;
            bool bBGTabDiscount = false;
            bool bEtcTabNew = false;
            bool bEtcTabDiscount = false;

            // Each child of the root decorations element becomes one entry. id, name, kind, type,
            // playerlv, cash, price, buyexp, tclean, coin, exp, poplv and img are required; the
            // rest are optional. float.Parse reads with the device's current culture.
            XmlNode cData = cDoc["decorations"];
            foreach (XmlNode cNode in cData)
            {
                DecoData cDecoData = new DecoData();
                cDecoData.iItemType_ = ItemType.eDeco;
                cDecoData.iID_ = int.Parse(cNode.Attributes["id"].Value);
                // In English the name_eng attribute is used when present; otherwise it falls back
                // to name.
                if (GUIManager.iLan_ == Language.eEn)
                {
                    if (cNode.Attributes["name_eng"] != null)
                    {
                        cDecoData.sName_ = cNode.Attributes["name_eng"].Value;
                    }
                    else
                    {
                        cDecoData.sName_ = cNode.Attributes["name"].Value;
                    }
                }
                else
                    cDecoData.sName_ = cNode.Attributes["name"].Value;
                cDecoData.sKind_ = cNode.Attributes["kind"].Value;
                // The model name comes from the kind, and addDeco uses it to build the prefab
                // path.
                cDecoData.sModel_ = DecoData.ParseModelName(cDecoData.sKind_);
                cDecoData.iType_ = ParseDecoType(cNode.Attributes["type"].Value);
                cDecoData.iMinPlayerLevel_ = int.Parse(cNode.Attributes["playerlv"].Value);
                cDecoData.bCash_ = bool.Parse(cNode.Attributes["cash"].Value);
                cDecoData.iStorePrice_ = int.Parse(cNode.Attributes["price"].Value);
                cDecoData.iBuyExp_ = int.Parse(cNode.Attributes["buyexp"].Value);
                cDecoData.fCleanPeriod_ =  float.Parse(cNode.Attributes["tclean"].Value);
                cDecoData.iCoinReward_ =  int.Parse(cNode.Attributes["coin"].Value);
                cDecoData.iExpReward_ =  int.Parse(cNode.Attributes["exp"].Value);
                cDecoData.iMinPopLevel_ =  int.Parse(cNode.Attributes["poplv"].Value);
                
                // Each optional attribute overwrites the DecoData default only when it exists.
                if(cNode.Attributes["onsale"] != null)
                {
                    cDecoData.bAvailable_ = bool.Parse(cNode.Attributes["onsale"].Value);
                }
                
                if(cNode.Attributes["effect"] != null)
                {
                    cDecoData.sBonusTarget_ = cNode.Attributes["effect"].Value;
                }
                
                if(cNode.Attributes["happy"] != null)
                {
                    cDecoData.fHappyBonus_ = float.Parse(cNode.Attributes["happy"].Value);
                }
                
                if(cNode.Attributes["coinBonus"] != null)
                {
                    cDecoData.iCoinBonus_ = int.Parse(cNode.Attributes["coinBonus"].Value);
                }
                
                if (cNode.Attributes["expBonus"] != null)
                {
                    cDecoData.iExpBonus_ = int.Parse(cNode.Attributes["expBonus"].Value);
                }
                
                if(cNode.Attributes["discount"] != null)
                {
                    cDecoData.bDiscount_ = bool.Parse(cNode.Attributes["discount"].Value);
                }
                
                if(cNode.Attributes["discountprice"] != null)
                {
                    cDecoData.iDiscountPrice_ = int.Parse(cNode.Attributes["discountprice"].Value);
                }
                
                if (cNode.Attributes["new"] != null)
                {
                    cDecoData.bIsNew_ = bool.Parse(cNode.Attributes["new"].Value);
                }
                
                if (cNode.Attributes["contentid"] != null)
                {
                    cDecoData.sContentID_ = cNode.Attributes["contentid"].Value;
                }
                
                if (cNode.Attributes["scale"] != null)
                {
                    // The scale must be exactly two comma-separated numbers, e.g. "1.5,2" gives
                    // (1.5, 2); any other count leaves vScale_ unchanged.
                    string[] split = cNode.Attributes["scale"].Value.Split(new char[] { ',' });
                    if (split.Length == 2)
                    {
                        cDecoData.vScale_ = new Vector2(float.Parse(split[0]), float.Parse(split[1]));
                    }
                }

                //할인 이슈 수정을 위해 추가 추가
                if(cNode.Attributes["discount"] != null && cNode.Attributes["discount"].Value == "True")                
                {
                    // Stores the discount as a percent: price 200 and discountprice 150 give 100 -
                    // 75 = 25, and 300 and 200 give 33.33, truncated to 33. The value test is
                    // case-sensitive, so only "True" fills iSalePrice_, although bool.Parse above
                    // accepts any casing.
                    float fN1 = int.Parse(cNode.Attributes["price"].Value);
                    float fN2 = int.Parse(cNode.Attributes["discountprice"].Value);
                    float fN3 = 100-(fN2/fN1*100);
                    cDecoData.iSalePrice_ = (int)fN3;
                }
                
				// Any new or discounted entry of a type lights that type's shop tab.
				if (cDecoData.bIsNew_)
	            {
		            if (cDecoData.iType_ == DecoType.ePlant)
		            {
			            bPlantTabNew = true;
		            }
		            else if (cDecoData.iType_ == DecoType.eCoral)
		            {
			            bCoralTabNew = true;
		            }
		            else if (cDecoData.iType_ == DecoType.eSand)
		            {
			            bSandTabNew = true;
		            }
		            else if (cDecoData.iType_ == DecoType.eBG)
		            {
			            bBGTabNew = true;
		            }
		            else if (cDecoData.iType_ == DecoType.eEtc)
					{
						bEtcTabNew = true;
					}
	            }

	            if (cDecoData.bDiscount_)
				{
		            if (cDecoData.iType_ == DecoType.ePlant)
		            {
			            bPlantTabDiscount = true;
		            }
		            else if (cDecoData.iType_ == DecoType.eCoral)
		            {
			            bCoralTabDiscount = true;
		            }
		            else if (cDecoData.iType_ == DecoType.eSand)
		            {
			            bSandTabDiscount = true;
		            }
		            else if (cDecoData.iType_ == DecoType.eBG)
		            {
			            bBGTabDiscount = true;
		            }
		            else if (cDecoData.iType_ == DecoType.eEtc)
					{
						bEtcTabDiscount = true;
					}
				}
                // img is read without a null check, so every node needs it.
                cDecoData.sImageName_ = cNode.Attributes["img"].Value;
                pDecoDatas_.Add(cDecoData);
            }

	        // The flags go to the shop's tab buttons. All five objects must exist under
	        // ShopManager/Deco, or GetComponent is called on null.
	        UITapButton cPlantBtn = GameObject.Find("ShopManager/Deco/Plant").GetComponent<UITapButton>();
	        UITapButton cCoralBtn = GameObject.Find("ShopManager/Deco/Coral").GetComponent<UITapButton>();
	        UITapButton cSandBtn = GameObject.Find("ShopManager/Deco/Sand").GetComponent<UITapButton>();
	        UITapButton cBGBtn = GameObject.Find("ShopManager/Deco/BG").GetComponent<UITapButton>();
			UITapButton cEtcBtn = GameObject.Find("ShopManager/Deco/Etc").GetComponent<UITapButton>();
	        cPlantBtn.bNew_ = bPlantTabNew;
	        cPlantBtn.bDiscount_ = bPlantTabDiscount;
	        cCoralBtn.bNew_ = bCoralTabNew;
	        cCoralBtn.bDiscount_ = bCoralTabDiscount;
	        cSandBtn.bNew_ = bSandTabNew;
	        cSandBtn.bDiscount_ = bSandTabDiscount;
	        cBGBtn.bNew_ = bBGTabNew;
	        cBGBtn.bDiscount_ = bBGTabDiscount;
			cEtcBtn.bNew_ = bEtcTabNew;
			cEtcBtn.bDiscount_ = bEtcTabDiscount;
        }
    }
    public static DecoType ParseDecoType(string sType)
    {
        // Exact, case-sensitive match; any other string is treated as a plant.
        if (sType == "plant")
            return DecoType.ePlant;
        else if (sType == "Coral")
            return DecoType.eCoral;
        else if (sType == "ground")
            return DecoType.eSand;
        else if (sType == "backscreen")
            return DecoType.eBG;
        else if (sType == "ETC")
			return DecoType.eEtc;
        else
            return DecoType.ePlant;
    }

    public void addNewDeco(DecoInfo pD)
    {
        // Queues the AddDeco request. The record's fields are sent as form fields and again in the
        // same order as a query string. Position and cleaning time are turned back into the string
        // forms that loadDecoList parses. The shared sequence counter is bumped before queueing.
        string sAPI  = "AddDeco.aspx";
        WWWForm form = new WWWForm();
        
        form.AddField("j9key", PlayerManager.shared.sJ9Key_);
        form.AddField("id", pD.sID_) ;
        form.AddField("kind", pD.sKind_) ;
        form.AddField("pos", GUIManager.V3ToString(pD.vPos_)) ;
        form.AddField("tankid", pD.sTank_) ;
        form.AddField("cleaningtime", TimeManager.shared.getTimeFromTimeSpan(pD.fCleaningTime_));
        print (pD.sID_);
        print (pD.sTank_);
        string EncryptParam = "?j9key="+PlayerManager.shared.sJ9Key_+
                            "&id="+pD.sID_+
                            "&kind="+pD.sKind_+
                            "&pos="+GUIManager.V3ToString(pD.vPos_)+
                            "&tankid="+pD.sTank_+
                            "&cleaningtime="+TimeManager.shared.getTimeFromTimeSpan(pD.fCleaningTime_);
        
        LoginManager.iSequence_++;
        RequestManager.shared.addRequest(sAPI, form, EncryptParam);
    }
    
    public void updateDeco(DecoInfo pD)
    {
        // Sends the whole record, so one call carries a change of position, tank or cleaning time.
        string sAPI = "UpdateDeco.aspx";
        WWWForm form = new WWWForm();
        
        form.AddField("j9key", PlayerManager.shared.sJ9Key_);
        form.AddField("id", pD.sID_);
        form.AddField("kind", pD.sKind_);
        form.AddField("pos", GUIManager.V3ToString(pD.vPos_));
        form.AddField("tankid", pD.sTank_);
        form.AddField("cleaningtime", TimeManager.shared.getTimeFromTimeSpan(pD.fCleaningTime_));
        
        string EncryptParam = "?j9key="+PlayerManager.shared.sJ9Key_+
                              "&id="+pD.sID_+
                              "&kind="+pD.sKind_+
                              "&pos="+GUIManager.V3ToString(pD.vPos_)+
                              "&tankid="+pD.sTank_+
                              "&cleaningtime="+TimeManager.shared.getTimeFromTimeSpan(pD.fCleaningTime_);

        LoginManager.iSequence_++;
        RequestManager.shared.addRequest(sAPI, form, EncryptParam);
    }
    
    public void removeDeco(DecoInfo pD)
    {
        // Removal needs only the player key and the decoration id.
        string sAPI = "RemoveDeco.aspx";
        WWWForm form = new WWWForm();
        
        form.AddField("j9key", PlayerManager.shared.sJ9Key_);
        form.AddField("id", pD.sID_);
  
        string EncryptParam = "?j9key="+PlayerManager.shared.sJ9Key_+
                              "&id="+pD.sID_;

        LoginManager.iSequence_++;
        RequestManager.shared.addRequest(sAPI, form, EncryptParam);
    }

    public void checkDeco(DecoInfo pD)
    {
        // Reports the visit with object type "2", the value loadFriendDecoList matches to mark a
        // decoration as checked.
        FishManager.shared.FriendVisitWithJson(PlayerManager.shared.sFriendMemberNo_, 
                         "2", 
                         pD.sID_, 
                         ((int)2).ToString());
    }

    public void tutoReleaseAllDeco()
    {
        // Refunds the full store price, not the sale price, for every record, queues each removal,
        // then clears all lists and objects.
        foreach (DecoInfo pDecoInfo in pDecoInfos_)
        {
            PlayerManager.shared.getCoin(pDecoInfo.pData_.getStorePrice());
            removeDeco(pDecoInfo);
        }
        pDecoInfos_.Clear();
        
        pDecoScripts_.Clear();
        foreach (GameObject pObj in pDecos_)
        {
            Destroy(pObj);
        }
        pDecos_.Clear();
    }

    public void tutoMakeDirtyAllDeco(bool bPrevQuest)
    {
        // Runs only when bPrevQuest is true. Cleaning time is set equal to the period, which
        // doesExistAroma already treats as expired because it needs strictly less.
        // getNeedCleanDecoCount counts a record only once its time exceeds the period.
        if (!bPrevQuest)
            return;

        foreach (DecoInfo pDecoInfo in pDecoInfos_)
        {
            pDecoInfo.fCleaningTime_ = pDecoInfo.pData_.fCleanPeriod_;
        }
    }

    public void showInventoryDecoDetail(DecoInfo pDI)
    {
        // The record is set before the window flag, because inventoryDecoWindow reads
        // pInventoryDeco_ on the next OnGUI.
        pInventoryDeco_ = pDI;
        loadInventoryDecoUI();
        bShowInventoryDecoDetail_ = true;
    }

    public void hideInventoryDecoDetail()
    {
        // Clears the record and releases the styles that loadInventoryDecoUI loaded.
        pInventoryDeco_ = null;
        releaseInventoryDecoUI();
        bShowInventoryDecoDetail_ = false;
    }
    
    public void initInventoryDecoUI()
    {
        // The gauge rects are computed once here; the gauge sits 2 units inside its background on
        // each side.
        cGrowthBGRect_ = GUIManager.GetRectAResize(438, 251, 329, 29, Anchor.eUL);
        cGrowthGaugeRect_ = GUIManager.GetRectAResize(440, 253, 325, 25, Anchor.eUL);

        pBarGaugeStyle_ = GUIManager.shared.getUIStyle("s_BarGaugeStyle_fishinfo");
        pBarBGStyle_ = GUIManager.shared.getUIStyle("s_BarBGStyle_fishinfo");
        pNanum16WhiteMC_ = GUIManager.shared.getUIStyle("s_nanum16WhiteMC");

        pBackground_ = GUIManager.shared.getUIStyle("s_background");
        pSubWindowStyle_ = GUIManager.shared.getUIStyle("s_info_bg_2");
        pBuyDecoNameStyle_ = GUIManager.shared.getUIStyle("s_fishname");
        pBuyDecoInfoTextStyle_ = GUIManager.shared.getUIStyle("s_nanum20WhiteML");
        pTextBG_ = GUIManager.shared.getUIStyle("s_txt_bg");
        pCoin_ = GUIManager.shared.getUIStyle("s_coin");
        pChangeTankBtn_ = GUIManager.shared.getUIStyle("s_movetank");
        pSellBtn_ = GUIManager.shared.getUIStyle("s_btn_sell");
        pCloseBtn_ = GUIManager.shared.getUIStyle("s_btn_close");
    }
    
    public void loadInventoryDecoUI()
    {
        // Loaded when the detail window opens and released when it closes; the two lists must stay
        // the same.
        pBarGaugeStyle_.load();
        pBarBGStyle_.load();
        pNanum16WhiteMC_.load();

        pBackground_.load();
        pSubWindowStyle_.load();
        pBuyDecoNameStyle_.load();
        pBuyDecoInfoTextStyle_.load();
        pTextBG_.load();
        pCoin_.load();
        pChangeTankBtn_.load();
        pSellBtn_.load();
        pCloseBtn_.load();
    }

    public void releaseInventoryDecoUI()
    {
        pBarGaugeStyle_.release();
        pBarBGStyle_.release();
        pNanum16WhiteMC_.release();

        pBackground_.release();    
        pSubWindowStyle_.release();
        pBuyDecoNameStyle_.release();
        pBuyDecoInfoTextStyle_.release();
        pTextBG_.release();
        pCoin_.release();
        pChangeTankBtn_.release();
        pSellBtn_.release();
        pCloseBtn_.release();
    }
    
    public void inventoryDecoWindow(int iID)
    {
        // Depth is raised while this window draws and set to 0 at the end.
        GUI.depth = 2;
        
        GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
        if (pInventoryDeco_.pData_.pImage_ != null)
        {
            GUI.DrawTexture(GUIManager.GetRectAResize(-277, -120, 180, 114, Anchor.eMC), pInventoryDeco_.pData_.pImage_);
        }

        GUI.Label(GUIManager.GetRectAResize(-297, 33, 221, 21, Anchor.eMC), GUIManager.GetText("sell_price"), pNanum20WhiteMC_.guiStyle);
        GUI.Box(GUIManager.GetRectAResize(-258, 60, 56, 54, Anchor.eMC), string.Empty, pCoin_.guiStyle);	
        // The sale price is shown with digit grouping: 12345 shows as "12,345" and 0 as "0".
        int cPrice = pInventoryDeco_.getSalePrice();
        GUI.Label(GUIManager.GetRectAResize(-195, 75, 100, 22, Anchor.eMC), cPrice.ToString("###,##0"), pBuyDecoInfoTextStyle_.guiStyle);
        
        GUI.Label(pBuyDecoNameStyle_.rect, pInventoryDeco_.pData_.sName_, pBuyDecoNameStyle_.guiStyle);
        bool bAroma = pInventoryDeco_.sKind_.Contains("Aroma");
        // For an Aroma, remaining time is period minus cleaning time, and the bar shows it as a
        // fraction of the period. A period of 3600 with 900 used gives 2700 remaining and a bar at
        // 0.75.
        if (bAroma)
        {
            float fRemainigTime = pInventoryDeco_.pData_.fCleanPeriod_ - pInventoryDeco_.fCleaningTime_;
            GUIManager.DrawBarLeft(cGrowthBGRect_, pBarBGStyle_.guiStyle,
                                   cGrowthGaugeRect_, pBarGaugeStyle_.guiStyle,
                                   fRemainigTime / pInventoryDeco_.pData_.fCleanPeriod_);
            GUI.Label(GUIManager.GetRectAResize(-42, -69, 329, 29, Anchor.eMC), GUIManager.GetText("remained_time") + TimeManager.shared.getTimeToString(fRemainigTime), pNanum16WhiteMC_.guiStyle);
            GUI.Box(pTextBG_.rect, string.Empty, pTextBG_.guiStyle);

			string sTemp = GUIManager.GetText(pInventoryDeco_.sKind_+"_desc_1");
			GUI.Label(GUIManager.GetRectAResize(-36, 15, 315, 30, Anchor.eMC), sTemp, pNanum20WhiteMC_.guiStyle);
			sTemp = GUIManager.GetText(pInventoryDeco_.sKind_+"_desc_2");
			GUI.Label(GUIManager.GetRectAResize(-36, 45, 315, 30, Anchor.eMC), sTemp, pNanum20WhiteMC_.guiStyle);
			sTemp = GUIManager.GetText(pInventoryDeco_.sKind_+"_desc_3");
			GUI.Label(GUIManager.GetRectAResize(-36, 75, 315, 30, Anchor.eMC), sTemp, pNanum20WhiteMC_.guiStyle);
        }
        else
        {
            // Other decorations show coin and exp rewards, the cleaning period and the satiety
            // bonus with its target.
            GUI.Box(GUIManager.GetRectAResize(-42, -120, 329, 114, Anchor.eMC), string.Empty, pTextBG_.guiStyle);
			string sTemp = GUIManager.GetText("coin_reward")+" : "+pInventoryDeco_.pData_.iCoinReward_.ToString("###,##0")+" COINS";
            GUI.Label(GUIManager.GetRectAResize(-36, -108, 315, 30, Anchor.eMC), sTemp, pNanum20WhiteMC_.guiStyle);
            sTemp = GUIManager.GetText("exp_reward")+" : "+pInventoryDeco_.pData_.iExpReward_.ToString("###,##0")+" EXP";
            GUI.Label(GUIManager.GetRectAResize(-36, -78, 315, 30, Anchor.eMC), sTemp, pNanum20WhiteMC_.guiStyle);
            sTemp = GUIManager.GetText("cleaning_time")+" : "+TimeManager.shared.getTimeDDHHMM(pInventoryDeco_.pData_.fCleanPeriod_);
            GUI.Label(GUIManager.GetRectAResize(-36, -48, 315, 30, Anchor.eMC), sTemp, pNanum20WhiteMC_.guiStyle);

			GUI.Box(pTextBG_.rect, string.Empty, pTextBG_.guiStyle);
			sTemp = "["+GUIManager.GetText("satiety_bonus")+"]";
			GUI.Label(GUIManager.GetRectAResize(-36, 15, 315, 30, Anchor.eMC), sTemp, pNanum20WhiteMC_.guiStyle);
			sTemp = GUIManager.GetText("target")+" : "+pInventoryDeco_.pData_.getTargetLocalString();
			GUI.Label(GUIManager.GetRectAResize(-36, 45, 315, 30, Anchor.eMC), sTemp, pNanum20WhiteMC_.guiStyle);
			sTemp = GUIManager.GetText("bonus")+" : "+GUIManager.GetText("coin")+"+"+pInventoryDeco_.pData_.iCoinBonus_+GUIManager.GetText("exp")+"+"+pInventoryDeco_.pData_.iExpBonus_.ToString();			
            GUI.Label(GUIManager.GetRectAResize(-36, 75, 315, 30, Anchor.eMC), sTemp, pNanum20WhiteMC_.guiStyle);
        }
        
        // BG and sand are applied to the current tank through TankManager and the shop list is
        // refreshed.
        if (GUI.Button(GUIManager.GetRectAResize(-280, 130, 181, 94, Anchor.eMC), string.Empty, pMoveTankBtn_.guiStyle))
        {
            if (pInventoryDeco_.pData_.iType_ == DecoType.eBG)
            {
                TankManager.shared.changeTankBG(pInventoryDeco_);
                TankManager.shared.updateTank();
                ShopManager.shared.setNeedToUpdateItemList();
            }
            else if (pInventoryDeco_.pData_.iType_ == DecoType.eSand)
            {
                TankManager.shared.changeTankSand(pInventoryDeco_);
                TankManager.shared.updateTank();
                ShopManager.shared.setNeedToUpdateItemList();
            }
            else
            {
                // A placeable goes into the current tank only if it has room. It is then
                // instantiated, selected and updated on the server, and the editing menu opens.
                // Otherwise the full alert is raised.
                bool bCanChange = TankManager.shared.canAddDecoToCurrTank();
                if(bCanChange)
                {
                    pInventoryDeco_.sTank_ = TankManager.shared.getMyCurrTankInfo().sID_;
                    pSelectedDeco_ = shared.addDeco(pInventoryDeco_);

                    shared.updateDeco(pInventoryDeco_);
                    ShopManager.shared.setNeedToUpdateItemList();
                    ShopManager.shared.hide();
                    MenuManager.shared.showEditDeco();
                }
                else
                {
                    bSelectedTankIsFull_ = true;
                }
            }
            // The detail window closes after any use of this button, including when the full alert
            // was raised.
            hideInventoryDecoDetail();
        }
        
        // Aroma items show no sell button.
        if (!bAroma && GUI.Button(GUIManager.GetRectAResize(-89, 130, 181, 94, Anchor.eMC), string.Empty, pSellBtn_.guiStyle))
        {
            showSellInventoryDecoWindow();
        }
        
        if (GUI.Button(GUIManager.GetRectAResize(102, 130, 181, 94, Anchor.eMC), string.Empty, pCloseBtn_.guiStyle))
        {
            hideInventoryDecoDetail();
        }
        
        GUI.depth = 0;
    }

    //--------------
    public void sellInventoryDeco()
    {
        // Selling from the inventory removes the record from the shop list, pDecoInfos_ and the
        // server; no scene object exists to destroy.
        ShopManager.shared.removeInventoryDecoList(pInventoryDeco_);

        pDecoInfos_.Remove(pInventoryDeco_);
        removeDeco(pInventoryDeco_);
        StatManager.shared.updateValueWithName("deco_sell", 1);
        StatManager.shared.updateValueWithName("deco", -1);
        
        // Credits the sale price plus the buy experience, as sellDeco does.
        PlayerManager.shared.updatePlayerInfos(pInventoryDeco_.getSalePrice(), 0, pInventoryDeco_.pData_.iBuyExp_, 0, 0, false);
        TankManager.shared.updateStatMaxFullValue();

        if (pInventoryDeco_.pData_.bCash_)
        {
            J9LogManager.shared.sendLog(J9LogType.eJ9LogSell, pInventoryDeco_.pData_.sContentID_,
                                       PlayerManager.shared.iLevel_, shared.getTotalDecoCount(),
                                       PlayerManager.shared.iCoin_, 0, 0, null, null, null);
        }
        else
        {
            J9LogManager.shared.sendLog(J9LogType.eJ9LogSell, pInventoryDeco_.pData_.sContentID_,
                                        PlayerManager.shared.iLevel_, shared.getTotalDecoCount(),
                                        PlayerManager.shared.iCoin_, 0, 0, null, null, null);
        }
    }
    
    void sellInventoryDecoWindow(int iID)
    {
        // Confirmation popup. OK sells the item and closes both this popup and the detail window;
        // Cancel closes only this popup.
        GUI.depth = 0;
        GUI.Box(pPopupSmall_.rect, string.Empty, pPopupSmall_.guiStyle);
        GUI.Box(pSellPopupTitle_.rect, string.Empty, pSellPopupTitle_.guiStyle);
        
        int iPrice = pInventoryDeco_.getSalePrice();
        GUI.Label(GUIManager.GetRectAResize(25, 45, 200, 22, Anchor.eMC), iPrice.ToString("###,##0"), pNanum20WhiteML_.guiStyle);
        
        if (GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC), string.Empty, pOKButtonStyle_.guiStyle)) //"Button_OK"
        {
            sellInventoryDeco();
            hideSellInventoryDecoWindow();
            hideInventoryDecoDetail();
        }
        
        if (GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC), string.Empty, pCancelButtonStyle_.guiStyle))
        {
            hideSellInventoryDecoWindow();
        }
    }
    
    void sellDecoWindow(int iID)
    {
        // Draws nothing while no decoration is selected.
        if (pSelectedDeco_ == null)
        {
            return;
        }
        
        Deco cDeco = pSelectedDeco_.GetComponentInChildren<Deco>();
        
        GUI.depth = 0;
        GUI.Box(pPopupSmall_.rect, string.Empty, pPopupSmall_.guiStyle);
        GUI.Box(pSellPopupTitle_.rect, string.Empty, pSellPopupTitle_.guiStyle);
        
        int iPrice = cDeco.pDecoInfo_.getSalePrice();
        GUI.Label(GUIManager.GetRectAResize(25, 45, 200, 22, Anchor.eMC), iPrice.ToString("###,##0"), pNanum20WhiteML_.guiStyle);
        
        if (GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC), string.Empty, pOKButtonStyle_.guiStyle)) //"Button_OK"
        {
            sellDeco();
            hideSellDecoWindow();
        }
        
        if (GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC), string.Empty, pCancelButtonStyle_.guiStyle))
        {
            hideSellDecoWindow();
        }
    }
    
    public void showSellInventoryDecoWindow()
    {
        // Loads the confirmation styles that hideSellInventoryDecoWindow releases, then raises the
        // flag.
        pBackground_.load();
        pPopupSmall_.load();
        pSellPopupTitle_.load();
        pOKButtonStyle_.load();
        pCancelButtonStyle_.load();
        pNanum20WhiteML_.load();

        bSellInventoryDecoWindow_ = true;
    }
    
    public void hideSellInventoryDecoWindow()
    {
        bSellInventoryDecoWindow_ = false;
        pBackground_.release();
        pPopupSmall_.release();
        pSellPopupTitle_.release();
        pOKButtonStyle_.release();
        pCancelButtonStyle_.release();
        pNanum20WhiteML_.release();
    }
    
    public void showSellDecoWindow()
    {
        // No window opens without a selection or for an Aroma decoration.
        if (pSelectedDeco_ == null)
        {
            return;
        }
        
        Deco cDeco = pSelectedDeco_.GetComponent<Deco>();
        
        bool bAroma = cDeco.pDecoInfo_.sKind_.Contains("Aroma");
        if (bAroma)
        {
            return;
        }
        
        print ("show sell deco");
        
        pBackground_.load();
        pPopupSmall_.load();
        pSellPopupTitle_.load();
        pOKButtonStyle_.load();
        pCancelButtonStyle_.load();
        pNanum20WhiteML_.load();

        bSellDecoWindow_ = true;
    }
    
    public void hideSellDecoWindow()
    {
        print ("hide sell deco");
        
        bSellDecoWindow_ = false;
        
        pBackground_.release();
        pPopupSmall_.release();
        pSellPopupTitle_.release();
        pOKButtonStyle_.release();
        pCancelButtonStyle_.release();
        pNanum20WhiteML_.release();
    }

    //--------------
    public void showFullAlert(int iID)
    {
        // Alert for a full tank; its close button only clears bSelectedTankIsFull_.
        GUI.depth = 0;
        GUI.Box(pPopupSmall_.rect, string.Empty, pPopupSmall_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(-221, -25, 400, 25, Anchor.eMC), GUIManager.GetText("select_tank_full"), pNanum20WhiteMC_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(-221, 35, 400, 25, Anchor.eMC), GUIManager.GetText("tank_upgread_or_buy"), pNanum20WhiteMC_.guiStyle);
        
        if (GUI.Button(GUIManager.GetRectAResize(-110, 118, 181, 94, Anchor.eMC), string.Empty, pPopClose_.guiStyle))
        {
            SFXManager.shared.play(SFXKey.eButtonClick);
            bSelectedTankIsFull_ = false;
        }
    }

    //--------------
    public float getHappyBonus(string sKind)
    {
        // Sums bonuses over decorations instantiated in the loaded tank whose target is "all" or
        // equals sKind. One "all" deco with 1.5 and one matching deco with 2 give 3.5.
        // getCoinBonus and getExpBonus sum the same way.
        float fBonus = 0;
        foreach (Deco cScript in pDecoScripts_)
        {
            if (cScript.pDecoInfo_.pData_.sBonusTarget_ == "all" 
                || cScript.pDecoInfo_.pData_.sBonusTarget_ == sKind)
            {
                fBonus += cScript.pDecoInfo_.pData_.fHappyBonus_;
            }
        }
        return fBonus;
    }
    
    public int getCoinBonus(string sKind)
    {
        int iBonus = 0;
        foreach (Deco cScript in pDecoScripts_)
        {
            if (cScript.pDecoInfo_.pData_.sBonusTarget_ == "all" 
                || cScript.pDecoInfo_.pData_.sBonusTarget_ == sKind)
            {
                iBonus += cScript.pDecoInfo_.pData_.iCoinBonus_;
            }
        }
        return iBonus;
    }
    
    public int getExpBonus(string sKind)
    {
        int iBonus = 0;
        foreach (Deco cScript in pDecoScripts_)
        {
            if (cScript.pDecoInfo_.pData_.sBonusTarget_ == "all" 
                || cScript.pDecoInfo_.pData_.sBonusTarget_ == sKind)
            {
                iBonus += cScript.pDecoInfo_.pData_.iExpBonus_;
            }
        }
        return iBonus;
    }

    public bool doesExistAroma(string sTank)
    {
        // True if the tank holds an Aroma record whose cleaning time is still below its period.
        foreach(DecoInfo pDecoInfo in pDecoInfos_)
        {
            if (pDecoInfo.sTank_ == sTank
                && pDecoInfo.pData_.sKind_.Contains("Aroma")
                && pDecoInfo.fCleaningTime_ < pDecoInfo.pData_.fCleanPeriod_)
            {
                return true;
            }
        }
        return false;
    }

    public void registerDecoLocalNotification()
    {
        // Runs only after the tutorial. The existing cleaning notification is removed first.
        if (QuestManager.shared.bTutorialComplete_)
        {
            Plugin.RemoveNotification(NotificationID.iCleanDeco);
            
            // Takes the smallest remaining time, in whole units, among records not yet due. Each
            // value truncates period and time separately: 100.9 and 40.5 give 100 - 40 = 60.
            int iNoti = 99999999;
            bool bNeedRegiste = false;

            ArrayList arrDeco;
            if (PlayerManager.shared.bVisitFriend_)
            {
                arrDeco = pMyDecoInfos_;
            }
            else
            {
                arrDeco = pDecoInfos_;
            }

            foreach (DecoInfo pDecoInfo in arrDeco)
            {
                if (pDecoInfo.fCleaningTime_ < pDecoInfo.pData_.fCleanPeriod_)
                {
                    iNoti = Mathf.Min (iNoti, (int)pDecoInfo.pData_.fCleanPeriod_ - (int)pDecoInfo.fCleaningTime_);
                    bNeedRegiste = true;
                }
            }
            if (bNeedRegiste)
            {
            }
        }
    }

    public void removeDecoLocalNotification()
    {
        // Removes the cleaning notification unconditionally, tutorial or not.
        Plugin.RemoveNotification(NotificationID.iCleanDeco);
    }
}
//------------
