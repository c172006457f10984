/*
 * Runtime stock for one shop, built either from the sale list of the shop asset or, for a loaded
 * game, from saved items alone. GetBuyItems hands out copies of the stock with non-zero quantity.
 * GetSellItems pairs each item the asset accepts with how many the player holds. Purchased and
 * Sold then adjust the stored quantities after a trade. Prices are passed through to the ShopInfo,
 * which is looked up by ID in DatabaseLoader.Shops.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameShop
{
	private ShopInfo m_shopInfo = null;
	private List<GameItem> m_itemsForSale = new List<GameItem>();

	public int ShopID{ get{ return m_shopInfo.ID; } }

	public GameShop( ShopInfo shop )
	{
		// The asset is fetched again by ID, so the stored ShopInfo is whatever the database
		// returns for that ID, not the argument itself.
		m_shopInfo = DatabaseLoader.Shops.GetAsset( shop.ID );
		Init();
	}

	/// <summary>
	/// For loading a saved shop
	/// </summary>
	public GameShop( ShopSave shopSave )
	{
		// Init is not called here, so stock comes only from the saved items and ignores the
		// asset's current sale list.
		m_shopInfo = DatabaseLoader.Shops.GetAsset( shopSave.ShopID );
		m_itemsForSale = new List<GameItem>();
		for( int i = 0; i < shopSave.ItemsForSale.Length; ++i )
		{
			m_itemsForSale.Add( new GameItem( shopSave.ItemsForSale[i] ));
		}
	}

	private void Init()
	{
		for( int i = 0; i < m_shopInfo.itemsForSale.Count; ++i )
		{
			m_itemsForSale.Add( new GameItem( m_shopInfo.itemsForSale[i] ));
		}
	}

	/// <summary>
	/// Items the shop has in stock
	/// </summary>
	public List<GameItem> GetBuyItems()
	{
		List<GameItem> items = new List<GameItem>();
		for( int i = 0; i < m_itemsForSale.Count; ++i )
		{
			GameItem item = m_itemsForSale[i];
			// Only zero stock is hidden; any other quantity is listed, negative values included.
			if( item.Quantity != 0 )
			{
				// New objects are returned, so edits a caller makes to them do not change
				// m_itemsForSale.
				items.Add( new GameItem( item.type, item.id, item.Quantity ));
			}
		}
		return items;
	}

	/// <summary>
	/// Items the shop accepts, with the quantity the player owns
	/// </summary>
	public List<GameItem> GetSellItems()
	{
		List<GameItem> items = new List<GameItem>();
		for( int i = 0; i < m_shopInfo.itemsForPurchase.Count; ++i )
		{
			GameItem item = m_shopInfo.itemsForPurchase[i];
			// The quantity is the player's current inventory count, and items the player owns none
			// of are still listed with 0.
			items.Add( new GameItem( item.type, item.id, GameManager.InventoryManager.GetItemQuantity( item.type, item.id, false, InventoryManager.InventoryType.Current )));
		}
		return items;
	}

	public void Purchased( GameItem gameItem, int count )
	{
		for( int i = 0; i < m_itemsForSale.Count; ++i )
		{
			if( gameItem == m_itemsForSale[i] )
			{
				m_itemsForSale[i].Quantity -= count;
				break;
			}
		}
	}

	public void Sold( GameItem item, int count )
	{
		for( int i = 0; i < m_itemsForSale.Count; ++i )
		{
			if( m_itemsForSale[i] == item )
			{
				// A negative stock quantity is left unchanged. The method still returns here, so
				// no second entry is added for the item.
				if( m_itemsForSale[i].Quantity >= 0 )
				{
					m_itemsForSale[i].Quantity += count;
				}
				return;
			}
		}
		// An item the shop did not list before becomes new stock with the sold count as its
		// quantity.
		m_itemsForSale.Add( new GameItem( item.type, item.id, count ));
	}

	public int GetSellValue( BaseItem item )
	{
		return m_shopInfo.GetSellCost( item );
	}

	public int GetBuyCost( BaseItem item )
	{
		return m_shopInfo.GetBuyCost( item );
	}

	public LocalizationInfo GetName()
	{
		return m_shopInfo.GetLocalizationSelectionName();
	}
}
