/*
 * A one-shot loot pile. The first activation rolls the drop list into the inventory, with item
 * text at the pile. If the currency is positive it also adds money, with a swirling popup at the
 * spawner. It then completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionScrapPileObject : ActionBaseObject
{
    public int m_currency;
    public DropList m_itemDrop = new DropList();
    private bool m_opened = false;
    private Transform m_spawner;

    /// <summary>
    /// m_spawner is used only for the money popup, so it must be set whenever m_currency is above
    /// zero, since the popup reads its position.
    /// </summary>
    public void InitScrap(Transform spawner, DropList itemDrop, int currency)
    {
        m_spawner = spawner;
        m_itemDrop = itemDrop;
        m_currency = currency;
    }

    protected override void ActivateChild()
    {
        if (!m_opened)
        {
            m_opened = true;

            List<GameItem> items = m_itemDrop.GetDrop();
            GameManager.InventoryManager.AddItems(items);
            GameManager.TextManager.SpawnItemsReceivedTextLinear(items, transform, transform.position);

            // Zero or negative currency skips both the money gain and its popup.
            if (m_currency > 0)
            {
                GameManager.InventoryManager.AddMoney(m_currency);
                GameManager.TextManager.PopUpText.SpawnText(m_spawner, 
                                                            m_spawner.position, 
                                                            Color.white,
                                                            BattleDamagePrompt.MovementType.Swirl, 
                                                            GameManager.TextWindowManager.GetMoneyText(m_currency), 
                                                            DatabaseLoader.GlobalSettings.gui.m_dalerIcon, 
                                                            1f);
            }

            Completed();
        }
    }

    public override bool CanActivate()
    {
        return !m_opened;
    }
}
