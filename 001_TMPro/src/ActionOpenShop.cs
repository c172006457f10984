/*
 * When a menu may open, starts shopping for m_shopID and defers EndAction to the GUI manager's
 * menu-closed event. Otherwise the action ends at once.
 */
using UnityEngine;

[ActionAttribute(Action="GUI/Open Shop", Type = ActionAttribute.ActionType.Script)] 
public class ActionOpenShop : ActionBase
{
    [SerializeField]
    [DatabaseListAttribute("Utility/Shops/", false, false)]
    public int m_shopID = 0;

	protected override void Activate()
	{
        if (GameManager.GUIManager.CanOpenMenu())
        {
            GameManager.ShopManager.BeginShopping(m_shopID);

            GameManager.GUIManager.RegisterForMenuClosedEvent(EndAction);
        }
        else
        {
            EndAction();
        }
	}
}
