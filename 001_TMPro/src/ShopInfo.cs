/*
 * Shop asset holding the price multipliers and the sale and accepted-item lists that GameShop
 * starts from.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopInfo : BaseAsset
{
	public float purchaseFactor = 1.0f;
	public float sellFactor = 1.0f;
	public List<GameItem> itemsForSale = new List<GameItem>();
	public List<GameItem> itemsForPurchase = new List<GameItem>();
	
	public int GetBuyCost( BaseItem baseItem )
	{
		return (int)( baseItem.baseValue * purchaseFactor );
	}
	
	public int GetSellCost( BaseItem baseItem )
	{
		// The result is truncated. A zero base value gives 0, and any other result below 1 becomes
		// 1: 3 * 0.2 = 0.6 gives 1.
		if( baseItem.baseSellValue == 0 )
		{
			return 0;
		}
		int price = (int)( baseItem.baseSellValue * sellFactor );
		if( price < 1 )
		{
			return 1;
		}
		return price;
	}
}
