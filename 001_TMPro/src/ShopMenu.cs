/*
 * Drives a two-tab shop with a Buy tab and a Sell tab. Start registers HandleInput as a menu input
 * handler and fills the shop name, the tab strip, the item list and the item details. Each input
 * frame, Cancel or Exit closes the menu; any other action goes to the list controller and the tab
 * header, and changing tabs rebuilds the list. A normal click trades one of the selected item and
 * an alt click trades ten. A successful trade is pushed onto undoQueue and then triggers a full
 * refresh of the list, the details and the money display. m_items must stay in step with the list
 * shown, because the controller's index and the clicked button numbers index into it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopMenu : MonoBehaviour {

	public GameShop shop;

    [SerializeField]
    GUIMenuController controller;
    /// <summary>
    /// Buy Panel component
    /// </summary>
    [SerializeField]
    GameObject m_buyPanel;
    /// <summary>
    /// Sell panel component
    /// </summary>
    [SerializeField]
    GameObject m_sellPanel;
   
    /// <summary>
    /// Top panel.
    /// </summary>
    [SerializeField]
    GUITemplate tabs;

    /// <summary>
    /// Displays the selected item's details.
    /// </summary>
    [SerializeField]
    GUITemplate itemDetail;

    /// <summary>
    /// Buy List.
    /// </summary>
    [SerializeField]
    GUITemplateList buyList;

	/// <summary>
	/// Items of the current tab, rebuilt from the shop whenever the tab changes or a trade
	/// succeeds.
	/// </summary>
	List<GameItem> m_items;

    GUITemplate mainTemplate;
    
	/// <summary>
	/// Items traded successfully, newest last; UndoBuy consumes from the end.
	/// </summary>
	private List<GameItem> undoQueue = new List<GameItem>();

 
	enum ShopType : int
	{
		Buy,
		Sell
	}
	
	ShopType m_currentShopType;	
	/// <summary>
	/// Tab index: 0 is Buy and 1 is Sell. HandleTabHeader changes it within a strip length of 2.
	/// </summary>
	int m_typeIndex;

    void Start()
    {
        GameManager.InputManager.PushInputHandler(HandleInput, InputManager.Mode.Menu);

        controller.OnFocus();
        
        mainTemplate = GetComponent<GUITemplate>();
        mainTemplate.OnUpdateGUI(GUIStrings.ShopName, shop.GetName());

        OnUpdateShopTypeGUI();
        OnUpdateGUI();
    }

    private void Close()
    {
        GameManager.InputManager.PopHandler(HandleInput);
    }

    private void HandleInput()
    {
        MenuAction menuEvent = GUIManager.GetMenuAction();

        if (menuEvent == MenuAction.Cancel || menuEvent == MenuAction.Exit)
        {
            OnExitClicked(null);
            return;
        }

        controller.HandleMenuAction(menuEvent);

        // When the tab index changes, the panels, the list and the menu are rebuilt before the
        // details are updated.
        bool indexChanged = PartyMenu.HandleTabHeader(menuEvent, ref m_typeIndex, 2);

        if (indexChanged)
        {
            OnShopTypeChanged();
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Move);
        }
      
        // The detail panel is refreshed on any action, so the highlighted item's details follow
        // the cursor.
        if (menuEvent != MenuAction.None)
        {
            OnUpdateCurrentItem();
        }
    }

    void OnUpdateShopTypeGUI()
    {
        m_currentShopType = GetShopType(m_typeIndex);        

        tabs.OnUpdateGUI(GUIStrings.ItemList, ShopMenu.ToggleStripView(m_typeIndex, 2));

        switch (m_currentShopType)
        {
            case ShopType.Buy:
                m_buyPanel.SetActive(true);
                m_sellPanel.SetActive(false);
                break;
            case ShopType.Sell:
                m_buyPanel.SetActive(false);
                m_sellPanel.SetActive(true);
                break;
        }
    }

    void OnShopTypeChanged()
    {
        OnUpdateShopTypeGUI();

        m_items = RefreshItemData();

        UpdateGUI();

        NewMenu();
    }

    void UpdateGUI()
    {
        switch (m_currentShopType)
        {
            case ShopType.Buy:
                buyList.OnUpdateGUI(FoMViews.BuyItemsView(shop));
                break;
            case ShopType.Sell:
                buyList.OnUpdateGUI(FoMViews.SellItemsView(shop));
                break;            
        }
    }
	
	void NewMenu()
	{
        controller.UpdateMenu(true);
	}
	
	/// <summary>
	/// Builds one entry per tab, keyed by the index as a string. Only the current tab is set active
	/// with a white icon; all others are inactive and gray. For index 1 and length 2, key "0" is
	/// inactive and gray and key "1" is active and white.
	/// </summary>
	public static Hashtable ToggleStripView(int currentIndex,  int stripLength)
    {
        Hashtable stripData = new Hashtable();

        for (int i = 0; i < stripLength; i++)
        {
            Hashtable item = new Hashtable();
            item.Add(GUIStrings.Active, new ViewData(ViewData.Action.SetActive,(i == currentIndex)));

            if (i == currentIndex)
            {
                item.Add(GUIStrings.Icon, new ViewData(ViewData.Action.Color, Color.white));
            }
            else
            {
                item.Add(GUIStrings.Icon, new ViewData(ViewData.Action.Color, Color.gray));
            }

            stripData.Add(i.ToString(), item);
        }

        return stripData;
    }
    /// <summary>
    /// Index 1 maps to Sell; every other value falls back to Buy.
    /// </summary>
    ShopType GetShopType(int m_typeIndex)
	{
		switch (m_typeIndex)
		{
		case 1:
			return ShopType.Sell;
		}
		
		return ShopType.Buy;
	}
	
	List<GameItem> RefreshItemData()
	{
		switch (m_currentShopType)
		{
		case ShopType.Buy:			
			return shop.GetBuyItems();
		case ShopType.Sell:
			return shop.GetSellItems();
		}
		
		// Not reached for the two enum values above.
		return null;
	}
	
	void OnPointerEnter(int index)
	{
		OnUpdateCurrentItem();
	}
	
	void OnUpdateGUI()
	{
		m_items = RefreshItemData();
		
		UpdateGUI();
		
        // After a trade, the menu is updated with false; a tab change goes through NewMenu, which
        // passes true.
        controller.UpdateMenu(false);    

		OnUpdateCurrentItem();
        itemDetail.OnUpdateGUI(GUIStrings.Daler, GameManager.InventoryManager.GetMoney().ToString());
	}
	
	void OnUpdateCurrentItem()
	{
		// Assumes controller.CurrentIndex is a valid index into m_items. An empty list instead
		// sends null to the sell detail view.
		if (m_items.Count > 0)
		{
			GameItem currentItem = m_items[controller.CurrentIndex];
			
            switch (m_currentShopType)
			{
			case ShopType.Buy:
				itemDetail.OnUpdateGUI(FoMViews.ShopItemBuyDetailView(currentItem));
				break;
			case ShopType.Sell:
                itemDetail.OnUpdateGUI(FoMViews.ShopItemSellDetailView(currentItem));
			    break;
			}		
		}
		else
		{
            itemDetail.OnUpdateGUI(FoMViews.ShopItemSellDetailView(null));
		}
	}
    void OnAltClicked(MenuButtonEvent menuEvent)
    {
        // The button number indexes m_items directly; an alt click trades a batch of 10.
        GameItem currentItem = m_items[menuEvent.buttonNumber];
 
        switch (m_currentShopType)
        {
            case ShopType.Buy:
                TryBuy(currentItem, 10);
                break;
            case ShopType.Sell:
                TrySell(currentItem, 10);
                break;
        }
    }

	void OnButtonClicked(MenuButtonEvent menuEvent)
	{
		GameItem currentItem = m_items[menuEvent.buttonNumber];

        switch (m_currentShopType)
        {
            case ShopType.Buy:
                TryBuy(currentItem);
                break;
            case ShopType.Sell:
                TrySell(currentItem);
                break;
        }

	}

    void OnCancelClicked(MenuButtonEvent menuEvent)
    {
        OnExitClicked(menuEvent);
    }

    private void OnExitClicked(MenuButtonEvent menuEvent)
    {
        GameManager.GUIManager.CloseMenu(MenuID.Shop);
    }

    private void TryBuy(GameItem currentItem, int count = 1)
    {
        // The shop manager decides whether the trade succeeds. The item is recorded once per
        // successful call, whatever the count.
        bool successfulPurchase = GameManager.ShopManager.PurchaseItem(currentItem, count);
        if (successfulPurchase)
        {
            undoQueue.Add(currentItem);
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Buy_Item);
            OnUpdateGUI();
        }
        else
        {
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Error);
        }
    }

    private void TrySell(GameItem currentItem, int count = 1)
    {
        bool successfulSale = GameManager.ShopManager.SellItem(currentItem, count);

        if (successfulSale)
        {
            undoQueue.Add(currentItem);
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Buy_Item);
            OnUpdateGUI();
        }
        else
        {
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Error);
        }
    }

    private void UndoBuy()
    {
        // Reverses the newest entry: it takes one from the inventory copy with the same id, adds
        // one back to the shop item unless that item's quantity is -1, and refunds the buy cost.
        // If there is no entry or no inventory copy, the entry is kept and an error sound plays.
        if (undoQueue.Count > 0)
        {
            GameItem item = undoQueue[undoQueue.Count-1];

            GameItem itemCopy = GameManager.InventoryManager.GetItemList(item.type).items.Find(x => x.id == item.id);

            if (itemCopy != null)
            {
                itemCopy.Quantity--;

                if (item.Quantity != -1)
                {
                    item.Quantity++;
                }

                GameManager.InventoryManager.AddMoney(shop.GetBuyCost(item.DatabaseItem));

                undoQueue.RemoveAt(undoQueue.Count-1);
                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Confirm);
                return;
            }
        }

        GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Error);
        
    }
}
