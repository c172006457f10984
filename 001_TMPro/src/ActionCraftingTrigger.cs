/// <summary>
/// Activate trigger that looks up a crafting shop by m_craftingShopID, starts crafting with it,
/// then runs its configured actions; always interactable.
/// </summary>
public class ActionCraftingTrigger : ActionActivateTrigger
{
    protected override void TriggerActiveChildActions()
    {
        CraftingShopInfo craftingShop = DatabaseLoader.CraftingShops.GetAsset( m_craftingShopID );

        GameManager.CraftingManager.BeginCrafting( craftingShop );

        base.TriggerActiveChildActions();
    }

    protected override bool CanInteract()
    {
        return true;
    }

    public int m_craftingShopID;
}
