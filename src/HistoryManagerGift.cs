/*
 * Adds the gift notification window to HistoryManager: initGiftWindowGUI, called from Start, looks
 * up its five styles, showGiftWindow loads them and hideGiftWindow releases them, and Draw passes
 * windowGift to GUI.Window while bShowGiftWindow_ is set. Update opens it once bGiftWindowWait_ is
 * set and other popups have closed.
 */
using UnityEngine;

public partial class HistoryManager {
	
	private UIStyle pBackground_;
	private UIStyle pGiftWindow_;
	private UIStyle pGiftTitle_;
	private UIStyle pInventoryBtn_;
	private UIStyle pCloseBtn_;
	
	public bool bShowGiftWindow_;
	/// <summary>
	/// True while the window is queued but not yet opened; getBeShowing reports it along with
	/// bShowGiftWindow_.
	/// </summary>
	public bool bGiftWindowWait_;
	
	private void initGiftWindowGUI()
	{
		pBackground_ = GUIManager.shared.getUIStyle("s_background");
		pGiftWindow_ = GUIManager.shared.getUIStyle("s_pop_bg_sc2_gift");
		pGiftTitle_ = GUIManager.shared.getUIStyle("s_gift_title");
		pInventoryBtn_ = GUIManager.shared.getUIStyle("s_btn_inventory");
		pCloseBtn_ = GUIManager.shared.getUIStyle("s_btn_close");
	}
	
	private void windowGift(int iID)
	{
		GUI.Box( pGiftWindow_.rect, string.Empty, pGiftWindow_.guiStyle );
		GUI.Box( pGiftTitle_.rect, string.Empty, pGiftTitle_.guiStyle );
		
		if ( GUI.Button( GUIManager.GetRectAResize( 303, 374, 181, 94, Anchor.eUL ), string.Empty, pInventoryBtn_.guiStyle ) )
		{
			hideGiftWindow();
			// The inventory button also clears all fish-present entries from the visitor XML and
			// server before opening the shop's fish inventory.
			removeGiftHistories();

			MenuManager.shared.showShop();
			ShopManager.shared.showInventoryFish();
		}
		if ( GUI.Button( GUIManager.GetRectAResize( 488, 374, 181, 94, Anchor.eUL ), string.Empty, pCloseBtn_.guiStyle ) )
		{
			hideGiftWindow();
		}
		
	}

    

    
	private void showGiftWindow()
	{
        // Returns early while a wait is pending, so Update clears bGiftWindowWait_ before calling
        // this.
        if( bShowGiftWindow_ == true || bGiftWindowWait_ == true)
        {
            return;
        }
		pBackground_.load();
		pGiftWindow_.load();
		pGiftTitle_.load();
		pInventoryBtn_.load();
		pCloseBtn_.load();
		bShowGiftWindow_ = true;
        
	}

	private void hideGiftWindow()
	{
		pBackground_.release();
		pGiftWindow_.release();
		pGiftTitle_.release();
		pInventoryBtn_.release();
		pCloseBtn_.release();
		bShowGiftWindow_ = false;
	}

	public bool getBeShowing()
	{
		return bShowGiftWindow_ || bGiftWindowWait_;
	}
}
