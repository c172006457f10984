using UnityEngine;
using System.Collections.Generic;

public class ShopManager : BaseGameManager 
{
	private enum State
	{
		Idle,
		Shopping
	}
	
	private enum ShopState
	{
		Buy,
		Sell
	}
	
	private State state = State.Idle;
	private ShopState shopState = ShopState.Buy;
	private GameShop currentShop = null;
	private InventoryManager.ItemType itemState = InventoryManager.ItemType.Consumable;
	public List<GameShop> shops = null;

	public GameShop CurrentShop{ get{ return currentShop; } }

	/// <summary>
	/// First Load Time Only Init
	/// </summary>
	public override void InitLoad()
	{
		base.InitLoad();
		Load( GameManager.SaveGame.CurrentSave.ShopsSave );
	}
	
	/// <summary>
	/// Touch a shopkeeper, load the menu
	/// </summary>
	/// <param name="shopID">Shop ID.</param>
	public void BeginShopping( int shopID )
	{
		// Shops the player hasn't visited yet are created from the database on first visit. An
		// unknown ID leaves the state Idle and opens no menu.
		currentShop = shops.Find( x => x.ShopID == shopID );
		if( currentShop == null )
		{
			ShopInfo shopInfo = DatabaseLoader.Shops.GetAsset( shopID );
			if( shopInfo != null )
			{
				GameShop gameShop = new GameShop( shopInfo );
				shops.Add( gameShop );
				currentShop = gameShop;
			}
		}
		
		if( currentShop != null )
		{
			state = State.Shopping;
			GameManager.GUIManager.OpenShop( currentShop );
		}
	}
	
	/// <summary>
	/// Sell an item from the player to the shop
	/// </summary>
	public bool SellItem( GameItem item, int quantity )
	{
		// The item is removed first, so if removal fails no money is paid and the shop's stock is
		// unchanged.
		if( GameManager.InventoryManager.RemoveItem( item.type, item.id, quantity ) )
		{
			// Total is the unit sell value times quantity: unit 3 times 4 gives 12.
			int totalValue = CurrentShop.GetSellValue( item.DatabaseItem ) * quantity;
			GameManager.InventoryManager.AddMoney( totalValue );

			CurrentShop.Sold( item, quantity );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Buy an item from the shop for the player
	/// </summary>
	public bool PurchaseItem( GameItem gameItem, int count = 1 )
	{
		BaseItem item = gameItem.DatabaseItem;

		//Don't allow purchase if the count is more than the shop has in stock
		if( gameItem.Quantity != -1 )
		{
			if( count > gameItem.Quantity )
			{
				count = Mathf.Clamp( count, 0, gameItem.Quantity );
			}
		}

		//Ajust count to fit inventory limits
		int currentInventorySize = GameManager.InventoryManager.GetItemQuantity( gameItem.type, gameItem.id, false, InventoryManager.InventoryType.Current );
		int inventoryLimit = DatabaseLoader.GlobalSettings.m_itemQuantityLimit;
		// With a limit of 99 and 95 held, at most 4 can be bought. If the player already holds
		// more than the limit, availableCount is negative and Clamp then yields that negative
		// value, which fails the count > 0 check below.
		int availableCount = inventoryLimit - currentInventorySize;
		count = Mathf.Clamp( count, 0, availableCount );

		if( count > 0 )
		{
			// Get how many we want to purchase, and calculate their total cost
			int purchaseCost = ( CurrentShop.GetBuyCost( item ) * count );
			// Check if the player can afford the selected amount of item(s)
			if( GameManager.InventoryManager.CanAfford( purchaseCost ) ) 
			{
				// Money is spent before the item is added. Both happen only after CanAfford
				// succeeds, so the purchase is all or nothing on cost.
				GameManager.InventoryManager.UsedMoney( purchaseCost );
				GameManager.InventoryManager.AddItem( gameItem.type, gameItem.id, count, true, InventoryManager.InventoryType.Current );
				if( gameItem.Quantity != -1 )
				{
					// This decrements the caller's copy (the GetBuyItems list holds copies), while
					// Purchased updates the shop's stored stock.
					gameItem.Quantity -= count;
				}
				CurrentShop.Purchased( gameItem, count );
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Ends the shopping
	/// </summary>
	public void EndShopping()
	{
		state = State.Idle;
	}

	public ShopsSave Save()
	{
		return new ShopsSave( shops );
	}
	
	public void Load( ShopsSave savedShops )
	{
		// The list is always replaced, so an empty or null save still leaves a non-null empty shop
		// list.
		shops = new List<GameShop>();
		if( savedShops != null && savedShops.HasContent )
		{
			for( int i = 0; i < savedShops.ShopSaves.Length; ++i )
			{
				shops.Add( new GameShop( savedShops.ShopSaves[i] ));
			}
		}
	}

	public override void Reset()
	{
		base.Reset();
		// Leaving shopping resets the buy/sell tab and item filter. currentShop and the shop list
		// are cleared in either case.
		if( state != State.Idle )
		{
			//If we were shopping, turn off shopping
			state = State.Idle;
			shopState = ShopState.Buy;
			itemState = InventoryManager.ItemType.Consumable;
		}
		currentShop = null;
		if( shops != null )
		{
			shops.Clear();
		}
	}
}
