/// <summary>
/// Trigger that opens the harvest GUI for its field, its tile, or both when both are set, then
/// finishes through the base trigger; always interactable.
/// </summary>
public class ActionHarvestingTrigger : ActivateBaseTrigger
{
    protected override void TriggerActiveChildActions()
    {
        if( field != null )
        {
            GameManager.GUIManager.OpenHarvestField( field );
        }

        if( tile != null )
        {
            GameManager.GUIManager.OpenHarvestTile( tile );
        }

        base.TriggerActiveChildActions();
    }

    protected override bool CanInteract()
    {
        return true;
    }

    public SpudHarvestField field;

    public SpudTile tile;
}
