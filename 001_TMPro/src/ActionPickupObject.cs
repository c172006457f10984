/*
 * One-time pickup: interacting adds pickupItem to the inventory, optionally shows a notice, saves,
 * then hides the object and removes it from the manager's activation triggers. Any saved
 * activation hides it again on load.
 */
using UnityEngine;

public class ActionPickupObject : ActionActivateTrigger 
{
	public GameItem pickupItem = new GameItem();
	public bool includeNotification = true;

	bool disabled = false;

	protected virtual void Clear()
	{
		
	}

	protected override void TriggerActiveChildActions ()
	{
        GameManager.InventoryManager.AddItem(pickupItem);

        if (includeNotification)
        {
            GameManager.TextWindowManager.ShowItemPickedUpText(pickupItem, null);
        }

        SaveState();
        // Hook for subclasses to tear down extra objects before the GameObject is deactivated.
        Clear();
        SetDisabled(true);
		// The deactivated object is removed from the manager explicitly, with the same call made
		// when the player leaves the trigger.
		GameManager.ActionObjectManager.ExitedActivationTrigger(this);
        base.TriggerActiveChildActions();
	}

    public override void LoadState()
    {
		if(GetSavedActivation().HasValue)
		{
			SetDisabled(true);
		}
    }
	
	void SetDisabled(bool disabled)
	{
		this.disabled = disabled;
		gameObject.SetActive(!disabled);
	}

	protected override bool GetEnabled()
	{
		return !disabled;
	}

    protected override bool CanInteract()
    {
        return !disabled;
    }

	protected override bool CanTriggerChild()
	{
		return !disabled || base.CanTriggerChild();
	}
}
