/*
 * Adds the given money to the inventory and, if asked, floats a swirling money text with an icon
 * above the player's head. The action does not wait for the text and ends straight after.
 */
using UnityEngine;

[ActionAttribute("Party/Add Money", ActionAttribute.ActionType.Normal | ActionAttribute.ActionType.Local | ActionAttribute.ActionType.Sequence)]
public class ActionAddMoney : ActionBase
{
    public int m_Money;
    public bool m_showNotification = false;

    protected override void Activate()
    {
        GameManager.InventoryManager.AddMoney(m_Money);

        if (m_showNotification)
        {
            GameManager.TextManager.PopUpText.SpawnText(GameManager.PlayerManager.fomPlayer.HeadSocket, GameManager.PlayerManager.fomPlayer.HeadSocket.position,
                   Color.white, BattleDamagePrompt.MovementType.Swirl, GameManager.TextWindowManager.GetMoneyText(m_Money), DatabaseLoader.GlobalSettings.gui.m_dalerIcon);
        }
        EndAction();
    }
}
