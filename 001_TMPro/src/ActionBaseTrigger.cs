/*
 * Base for interactive triggers that run an active or a deactive path and track when the actions
 * they start have all completed. Trigger checks the requirement; InitTriggerActivate then pauses
 * at the configured level, resets the counters and marks the trigger activated. Subclasses start
 * actions through ActivateAction and ActivateActivators, each raising the expected count and
 * reporting back through ActionCompleted. When completed equals expected, SetFinished unpauses and
 * re-evaluates the optional indicator, which is also refreshed on each requirement update from the
 * action manager.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ActionBaseTrigger : SaveStateObject
{
    public PauseManager.PauseLevel m_pauseLevel;
    private bool m_activated;
    private int m_actionsCompleted;
    private int m_totalActivatedActions;
    public Transform m_indicatorPrefab;
    public Transform m_indicatorPosition;

    private bool m_indicatorActive;
    private Transform m_currentIndicator;
    

    public bool IsActivated
    {
        get
        {
            return m_activated;
        }
    }

    public bool ShowIndicator
    {
        get
        {
            return GetIndicatorPrefab() != null;
        }
    }

    public bool CouldShowIndicator
    {
        get
        {
            return HasIndicator();
        }
    }

    protected override void StartChild()
    {
        InitIndicator();
    }

    /// <summary>
    /// Subscribes only when an indicator is possible, so triggers without one never react to
    /// requirement updates; OnDisable removes the handler.
    /// </summary>
    private void InitIndicator()
    {
        if( CouldShowIndicator )
        {
            GameManager.ActionManager.m_onRequirementsUpdated += UpdateIndicator;
            UpdateIndicator();
        }
    }
    /// <summary>
    /// The indicator shows while the trigger could fire and is not busy; it acts on transitions
    /// only, so repeated calls in the same state create no extra instances.
    /// </summary>
    protected void UpdateIndicator()
    {
        if( ShowIndicator )
        {
            bool nextState = CanTrigger() && !IsActivated;

            if( !m_indicatorActive && nextState != false )
            {
                ActivateIndicator();
            }
            else if( m_indicatorActive && !nextState )
            {
                DisableIndicator();
            }
        }
        else if( m_indicatorActive )
        {
            DisableIndicator();
        }

    }

    void OnDisable()
    {
        if( GameManager.ActionManager )
        {
            GameManager.ActionManager.m_onRequirementsUpdated -= UpdateIndicator;
        }            
    }

    private void ActivateIndicator()
    {
        if( m_indicatorPosition != null && GetIndicatorPrefab() != null )
        {
            Transform position = m_indicatorPosition ? m_indicatorPosition : transform;

            m_currentIndicator = Instantiate( GetIndicatorPrefab(), position, false );
            m_indicatorActive = true;
        }
    }

    protected virtual Transform GetIndicatorPrefab()
    {
        return m_indicatorPrefab;
    }

    protected virtual bool HasIndicator()
    {
        return m_indicatorPrefab != null;
    }
    private void DisableIndicator()
    {
        if( m_currentIndicator )
        {
            Destroy( m_currentIndicator.gameObject );
            m_currentIndicator = null;
        }
        m_indicatorActive = false;
    }

    protected void ActivateAction( ActionManager.IActivateAction action )
    {
        if( action != null )
        {
            m_totalActivatedActions++;
            GameManager.ActionManager.ActivateAction( action, ActionCompleted );
        }

    }

    /// <summary>
    /// Counts one expected completion for the whole list, however many IDs it holds.
    /// </summary>
    protected void ActivateActivators( List<int> actions )
    {
        m_totalActivatedActions++;
        GameManager.ActionManager.ActivateActivators( actions, ActionCompleted );
    }

    protected void ActionCompleted()
    {
        m_actionsCompleted++;
        FinishTrigger();
    }

    /// <summary>
    /// Example: two actions started and one reported gives 1 against 2, so the trigger stays
    /// activated.
    /// </summary>
    private bool IsActionsCompleted()
    {
        return m_actionsCompleted == m_totalActivatedActions;
    }

    protected void FinishTrigger()
    {
        if( IsActionsCompleted() )
        {
            SetFinished();
        }
    }

    protected bool CanTrigger()
    {
        return CanTriggerChild() && triggerRequirement.IsRequirementMet();
    }

    protected virtual bool CanTriggerChild()
    {
        return true;
    }

    /// <summary>
    /// Returns true only when the active path ran. A failed requirement still runs the deactive
    /// path and keeps the trigger activated until that path finishes, and calls made while
    /// activated are ignored.
    /// </summary>
    public bool Trigger()
    {
        if( !IsActivated )
        {
            if( CanTrigger() )
            {
                TriggerActiveActions();
                return true;
            }
            else
            {
                TriggerDeactiveActions();
                return false;
            }
        }
        return false;
    }

    private void TriggerActiveActions()
    {
        InitTriggerActivate();
        m_activeAudio.Activate();
        TriggerActiveChildActions();
    }

    private void TriggerDeactiveActions()
    {
        InitTriggerActivate();
        m_deactiveAudio.Activate();
        TriggerDeactiveChildActions();
    }

    /// <summary>
    /// Counters are reset before any child action starts, so completions from this run are matched
    /// against this run's total.
    /// </summary>
    private void InitTriggerActivate()
    {
        if( m_pauseLevel != PauseManager.PauseLevel.Non )
        {
            GameManager.PauseManager.RegisterPause( m_pauseLevel, this );
        }
        
        m_totalActivatedActions = 0;
        m_actionsCompleted = 0;
        m_activated = true;
        

        DisableIndicator();
    }

    /// <summary>
    /// With no actions started, 0 equals 0 and the trigger finishes at once; overrides call this
    /// after starting their own actions.
    /// </summary>
    protected virtual void TriggerActiveChildActions()
    {
        FinishTrigger();
    }

    protected virtual void TriggerDeactiveChildActions()
    {
        FinishTrigger();
    }

    /// <summary>
    /// Skips the IsActivated and requirement checks but otherwise runs the same steps as a normal
    /// activation.
    /// </summary>
    public void TriggerActiveActionsForced()
    {
        TriggerActiveActions();
    }

    public void TriggerDeactiveActionsForced()
    {
        TriggerDeactiveActions();
    }

    /// <summary>
    /// Undoes InitTriggerActivate: clears the busy flag and this object's pause, then lets the
    /// indicator reappear if the trigger can still fire.
    /// </summary>
    protected void SetFinished()
    {
        m_activated = false;
        GameManager.PauseManager.RegisterUnPause( this );
        UpdateIndicator();
    }

    public ActionRequirement triggerRequirement = new ActionRequirement();

    public AudioActivator m_activeAudio = new AudioActivator();
    public AudioActivator m_deactiveAudio = new AudioActivator();
}
