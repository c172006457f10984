/*
 * Trigger that chooses what to run from a list of requirement-gated states, falling back to legacy
 * single-action and activator-list fields whenever those are filled. Each override asks IsLegacy
 * first. Otherwise GetActiveState picks the first state whose requirement is met, and that state
 * supplies the text, the interactability check and the actions started in
 * TriggerActiveChildActions. The base trigger counts the started actions and finishes once all of
 * them report back.
 */
using System;
using System.Collections.Generic;
public class ActionActivateTrigger : ActivateBaseTrigger
{
    /// <summary>
    /// One selectable configuration; its requirement decides whether it is the active state, and
    /// m_actionsActivate holds activator IDs handed to the action manager.
    /// </summary>
    [Serializable]
    public class ActionTriggerState
    {
        public bool m_showText = false;
        public int m_textLocalizationID;
        public ActionRequirement m_requirement = new ActionRequirement();
        public LocalizationSelection m_textSelection = new LocalizationSelection();
        public ActionBase m_singleAction = null;
        public List<int> m_actionsActivate = new List<int>();
    }

    public override bool ShowText
    {
        get
        {
            if( IsLegacy )
            {
                return base.ShowText;
            }
            else
            {
                ActionTriggerState activeState = GetActiveState();
                return activeState != null && activeState.m_showText;
            }
        }
    }

    public override LocalizationInfo Text
    {
        get
        {
            if( IsLegacy )
            {
                return base.Text;
            }
            else
            {

                ActionTriggerState activeState = GetActiveState();
                if( activeState != null )
                {
					// A non-empty localization ID takes precedence over m_textSelection; with no
					// active state the text is null.
					if( !FoMGUID.IsEmpty( activeState.m_textLocalizationID ) )
					{
						return new LocalizationInfo( LocalizationManager.UtilityType.GUI, activeState.m_textLocalizationID, UtilityLocalizationData.BaseLocalization.Info.Name );
					}
					else
					{
                	    return new LocalizationInfo( activeState.m_textSelection );
					}
                }
                else
                {
                    return null;
                }

            }
        }
    }

    /// <summary>
    /// Each started action raises the base completion count, and the base call comes last so a
    /// trigger that started nothing, for example one with no active state, still finishes.
    /// </summary>
    protected override void TriggerActiveChildActions()
    {
        if( IsLegacy )
        {
            ActivateAction( singleAction );
            ActivateActivators( actionsActivate );
        }
        else
        {
            ActionTriggerState activeState = GetActiveState();
            if( activeState != null )
            {
                ActivateAction( activeState.m_singleAction );
                ActivateActivators( activeState.m_actionsActivate );
            }
        }

        base.TriggerActiveChildActions();
    }

    /// <summary>
    /// Order matters: if states 0 and 2 both meet their requirements, state 0 is used. Returns null
    /// when none qualifies.
    /// </summary>
    private ActionTriggerState GetActiveState()
    {
        for( var i = 0;i < m_triggerStates.Count;i++ )
        {
            if( m_triggerStates[i].m_requirement.IsRequirementMet() )
            {
                return m_triggerStates[i];
            }
        }
        return null;
    }

    protected override bool CanInteract()
    {
        if( IsLegacy )
        {
            // Interactable when any listed activator can activate or a single action is set.
            return CanInteract( actionsActivate ) || singleAction != null;
        }
        else
        {
            ActionTriggerState activeState = GetActiveState();
            if( activeState != null )
            {
                return CanInteract( activeState.m_actionsActivate ) || activeState.m_singleAction != null;
            }
            else
            {
                return false;
            }
            
        }
    }
    protected override bool CanTriggerChild()
    {
        if( IsLegacy )
        {
            return base.CanTriggerChild();
        }
        else
        {

            ActionTriggerState activeState = GetActiveState();
            if( activeState != null )
            {
                return activeState.m_requirement.IsRequirementMet() && base.CanTriggerChild();
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Any legacy data switches the whole trigger to legacy mode, so m_triggerStates is ignored
    /// while actionsActivate has entries or singleAction is set.
    /// </summary>
    public bool IsLegacy
    {
        get
        {
            return actionsActivate.Count > 0 || singleAction != null;
        }
    }

    public List<ActionTriggerState> m_triggerStates = new List<ActionTriggerState>();

    public List<int> actionsActivate = new List<int>();
    public ActionBase singleAction;
}
