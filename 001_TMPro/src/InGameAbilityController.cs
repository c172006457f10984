/*
 * Base for player abilities bound to the alt-action button. On Start it finds the owning player
 * controller and calls Init. Input then calls AbilityBegin and AbilityEnd, which subclasses
 * override while calling base to register with and release from the player manager. Destroying the
 * component ends an active ability.
 */
using UnityEngine;

public class InGameAbilityController : MonoBehaviour 
{
	public bool requireButtonHold = false;
	protected FoMPlayerController controller;

    public bool AbilityActive { get; protected set; }

    void Start () 
    {
		controller = GetComponentInParent<FoMPlayerController>();
		Init();
	}

	void OnDestroy()
	{
		if (AbilityActive)
		{
			AbilityEnd();
		}
	}

	private void HandleInput()
	{
		// Input is ignored with no controller, a disabled controller, or while the player manager
		// is paused.
		if (controller == null || !controller.enabled || GameManager.PlayerManager.IsPaused) 
		{
			return;
		}

		if (CanUse()) 
		{
			// Hold mode starts the ability when the button is pressed and ends it when the button
			// is released.
			if (requireButtonHold)
			{
				if (FoMInput.GetButton(InputManager.ButtonType.AltAction, InputManager.ButtonState.Down))
				{
					AbilityBegin();
                    AbilityActive = true;
                }

				if (FoMInput.GetButton(InputManager.ButtonType.AltAction, InputManager.ButtonState.Up))
				{
					AbilityEnd();
                    AbilityActive = false;
                }
			}
			else
			{
				// Toggle mode flips the active state on each press.
				if (FoMInput.GetButton(InputManager.ButtonType.AltAction, InputManager.ButtonState.Down))
				{
					if (!AbilityActive)
                    {
                        AbilityBegin();
                        AbilityActive = true;
                    }
                    else
                    {
                        AbilityEnd();
                        AbilityActive = false;
                    }
				}
			}
		}
		else
		{
			// Losing CanUse ends an active ability, so its effects are not left applied.
			if(AbilityActive)
			{
				AbilityEnd();
				AbilityActive = false;
			}
		}
	}

	public virtual void Init()
	{
	}
	
	public virtual bool CanUse() {return true;}
	public virtual void AbilityBegin() 
	{
		GameManager.PlayerManager.RegisterAbility(this);
	}

	public virtual void AbilityEnd() 
	{
		GameManager.PlayerManager.AbilityFinished();
	}
}
