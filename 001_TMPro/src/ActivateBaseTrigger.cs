/*
 * Base for triggers the player uses through a prompt. It registers itself with the action object
 * manager when the player enters or leaves its collider, and exposes prompt settings, interaction
 * checks and Interact through IActivateTrigger. Interactable and RequiresPlayer choose between the
 * active and deactive outcomes via CanTrigger, and CanTriggerChild adds an optional check that a
 * specific player is in control. Subclasses customise CanInteract and add their own actions to the
 * activation step, while deactivation runs deactiveAction and deactiveActions.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ActivateBaseTrigger : ActionBaseTrigger, IActivateTrigger
{
    public PlayerType m_playerType = PlayerType.Any;
    public List<int> m_playersID = new List<int>();
    public bool m_showPlayerPrompt = false;
    public PlayerManager.InteractionAnimation interactionType = PlayerManager.InteractionAnimation.Non;
    public bool hidePrompt = false;
    public bool forceInteraction = false;
    public bool m_stopPlayerDuringInteraction = true;

    public PositionType m_positionType = PositionType.Non;
    public bool usePosition = false;
    public Transform position = null;
    public float m_positionDistance = 0.5f;
    public bool m_lookAt = false;

    public bool m_showText = false;
    public int m_textLocalizationID = 0;
    public bool directional = true;

    public ActionBase deactiveAction = null;
    public List<int> deactiveActions = new List<int>();

    public float radius = 0.5f;

    /// <summary>
    /// Own cached field that hides the component's transform; it stays null until AwakeChild fills
    /// it.
    /// </summary>
    Transform transform = null;
    SphereCollider collider = null;

    /// <summary>
    /// One-shot bypass: RequiresPlayer clears it so the next CanPlayerTrigger passes without
    /// checking the player, and that call sets it back.
    /// </summary>
    bool m_checkPlayer = true;

	public LocalizationSelection m_textSelection = new LocalizationSelection();

	public List<int> RequiredPlayers
	{
        get
        {
            return m_playersID;
        }
	}

    public bool ShowPlayerPrompt
    {
        get
        {
            return m_showPlayerPrompt;
        }
    }

	protected ActivateBaseTrigger()
	{
	}

    public string Name
    {
        get
        {
            return base.Name;
        }
    }

    public Transform Transform
    {
        get
        {
            // Before AwakeChild this still returns null, with a warning.
            if (transform == null)
            {
                Debug.LogWarning("Activate Base Trigger Object is not valid but is still in use");
            }

            return transform;
        }
    }

    public SphereCollider Collider
    {
        get
        {
			// First use looks for an existing SphereCollider, used as it is, and otherwise adds a
			// new one set as a trigger.
			if(!collider)
			{
	            collider = GetComponent<SphereCollider>();

	            if (!collider)
	            {
	                collider = this.gameObject.AddComponent<SphereCollider>();
	                collider.isTrigger = true;
	            }
			}

            return collider;
        }
    }

    public bool Enabled
    {
        get
        {
            return enabled;
        }
    }

    public bool Directional
    {
        get
        {
            return directional;
        }
    }

    public float InteractableDistance
    {
        get
        {
            return radius;
        }
    }

    public bool HidePrompt
    {
        get
        {
            return hidePrompt;
        }
    }

    public virtual bool ShowText
    {
        get
        {
            return m_showText;
        }
    }

    public virtual LocalizationInfo Text
    {
        get
        {
            // An empty localisation id falls back to the text chosen through m_textSelection.
            if (FoMGUID.IsEmpty(m_textLocalizationID))
			{
				return new LocalizationInfo(m_textSelection);
			}
			else
			{
            	return new LocalizationInfo(LocalizationManager.UtilityType.GUI, m_textLocalizationID, UtilityLocalizationData.BaseLocalization.Info.Name);
			}
        }
    }

	protected override void AwakeChild()
	{
        transform = GetComponent<Transform>();
        base.AwakeChild();
	}

    protected override void StartChild()
    {
        // Only specific-player triggers that show an indicator subscribe UpdateIndicator to the
        // player manager's player-updated event.
        if (ShowIndicator && m_playerType == PlayerType.Specific)
        {
            GameManager.PlayerManager.m_onPlayerUpdated += UpdateIndicator;
        }

        base.StartChild();
    }

	protected override void OnDestroyChild()
	{
        base.OnDestroyChild();

        //Check instance to ensure GameManager hasn't been destroyed when scene is unloaded
        if(GameManager.Instance)
        {
            // Removing a delegate that was never added has no effect, so this runs whether or not
            // StartChild subscribed.
            GameManager.PlayerManager.m_onPlayerUpdated -= UpdateIndicator;
        }
	}

    public void Trigger()
    {
        base.Trigger();
    }

    protected override bool CanTriggerChild()
    {
        return base.CanTriggerChild() && CanPlayerTrigger();
    }

    protected bool CanPlayerTrigger()
    {
        if (!m_checkPlayer)
        {
            m_checkPlayer = true;
            return true;
        }

        // Any, or any other type, passes; Specific passes only when one of m_playersID is the
        // current player, so an empty list never passes.
        switch(m_playerType)
        {
            case PlayerType.Any:
                return true;
            case PlayerType.Specific:
                break;
            default:
                return true;
        }

        for (int i = 0; i < m_playersID.Count; i++)
        {
            if (GameManager.PlayerManager.IsPlayer(m_playersID[i]))
            {
                return true;
            }
        }

        return false;
    }
	
    public bool Interactable()
    {
        // Already activated triggers are never interactable. A forced interaction with an
        // animation is offered regardless of other checks; otherwise the active path asks
        // CanInteract, and the deactive path needs activatable deactivate ids or a deactiveAction.
        if (!IsActivated)
        {
            if (interactionType != PlayerManager.InteractionAnimation.Non && forceInteraction)
            {
                return true;
            }

            if (CanTrigger())
            {
                return CanInteractActive();
            }
            else
            {
                return CanInteractDeactive();
            }
        }
        return false;
    }

    public bool RequiresPlayer()
    {
        if (!IsActivated)
        {
            // Cleared before CanTrigger so that the player check is skipped for this query; if
            // CanTrigger does not reach CanPlayerTrigger, the flag stays cleared until a later
            // check.
            m_checkPlayer = false;

            if (CanTrigger())
            {
                return CanInteractActive();
            }
        }
        return false;
    }

    public bool Interact()
    {
        // Picks one positioning mode in priority order: usePosition, then Node, then Distance,
        // otherwise in place with an optional turn toward the trigger. With no interaction
        // animation it does nothing and returns false.
        if (interactionType != PlayerManager.InteractionAnimation.Non)
        {
            if (usePosition)
            {
                // usePosition always looks at the target, unlike Node, which follows m_lookAt;
                // both move to position.
                GameManager.PlayerManager.Interact(position, true, interactionType);
            }
            else if (m_positionType == PositionType.Node)
            {
                GameManager.PlayerManager.Interact(position, m_lookAt, interactionType);
            }
            else if (m_positionType == PositionType.Distance)
            {
                // Distance mode places the player m_positionDistance from this trigger's
                // transform.
                GameManager.PlayerManager.Interact(Transform, m_positionDistance, m_lookAt, interactionType);
            }
            else
            {
                GameManager.PlayerManager.Interact(interactionType, m_stopPlayerDuringInteraction);

                if (m_lookAt)
                {
                    GameManager.PlayerManager.RotateTo(Transform);
                }
            }

            return true;
        }

        return false;
    }
	
	public void OnTriggerEnter(Collider c) 
	{
		if(FoMUtility.IsPlayer(c.gameObject))
		{
			GameManager.ActionObjectManager.EnteredActivationTrigger(this);
		}
	}

	public void OnTriggerExit(Collider c) 
	{
		if(FoMUtility.IsPlayer(c.gameObject))
		{
			GameManager.ActionObjectManager.ExitedActivationTrigger(this);
		}
	}

    bool CanInteractActive()
    {
        return CanInteract();
    }

    bool CanInteractDeactive()
    {
        // Interactable if the deactivate ids can be activated or a single deactiveAction is set.
        return CanInteract(deactiveActions) || deactiveAction != null;
    }

    protected bool CanInteract(List<int> actions)
    {
		return GameManager.LevelManager.GetCurrentLevel().ActionManager.CanActivateActions(actions);
    }

    protected virtual bool CanInteract()
    {
        return true;
    }

    protected override void TriggerDeactiveChildActions()
    {
        // Deactivation runs the single action, then the id list, then the base step.
        ActivateAction(deactiveAction);
        ActivateActivators(deactiveActions);
        base.TriggerDeactiveChildActions();
    }

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		// base.transform is the component's own transform, used because the hiding field is only
		// set in AwakeChild and may be unset when gizmos draw.
		Gizmos.DrawWireSphere(base.transform.position, InteractableDistance);
	}

    public enum PlayerType
    {
        Any,
        Specific
    }

    public enum PositionType
    {
        Non,
        Distance,
        Node
    }
}
