/*
 * Base for level actions that can be enabled, disabled and gated by a configurable logic gate,
 * with the enabled flag and gate inputs kept in the save state. ActivateAction stores the caller's
 * completion callback and checks CanActivate. If allowed, it disables and saves a one-shot action,
 * then runs ActivateChild; subclasses must eventually call Finish. A blocked action reports back
 * at once. Each public mutator of the flag or the inputs saves immediately, and LoadState rebuilds
 * both from saved values.
 */
using System;
using System.Collections.Generic;
public abstract class BaseAction : SaveStateObject, ActionManager.IActivateAction
{
    [Serializable]
    public class ActionInputGate
    {
        [Serializable]
        public class GateInput
        {
            public bool IsActive()
            {
                return m_active;
            }

            public void Activate()
            {
                m_active = true;
            }

            public void DeActivate()
            {
                m_active = false;
            }

            public void Toggle()
            {
                m_active = !m_active;
            }

            public bool m_active;
        }

        public enum Type
        {
            Legacy,
            AND,
            OR,
            NAND,
            NOR,
            XOR,
            XNOR
        }

        public Type m_type = Type.Legacy;
        public List<GateInput> m_inputs = new List<GateInput>();

        public bool IsLegacy()
        {
            return m_type == Type.Legacy;
        }

        /// <summary>
        /// Out-of-range indices are ignored silently; deactivate and toggle do the same.
        /// </summary>
        public void ActivateInput( int index )
        {
            if( index < 0 || index >= m_inputs.Count )
            {
                return;
            }

            m_inputs[index].Activate();

        }

        public void DeactivateInput( int index )
        {
            if( index < 0 || index >= m_inputs.Count )
            {
                return;
            }
            m_inputs[index].DeActivate();
        }

        public void ToggleInput( int index )
        {
            if( index < 0 || index >= m_inputs.Count )
            {
                return;
            }
            m_inputs[index].Toggle();
        }

        /// <summary>
        /// Legacy, and any value without a case, falls through to false.
        /// </summary>
        public bool IsActive()
        {
            switch( m_type )
            {
                case Type.AND:
                    return IsAndActive();
                case Type.OR:
                    return IsOrActive();
                case Type.NAND:
                    return IsNandActive();
                case Type.NOR:
                    return IsNorActive();
                case Type.XOR:
                    return IsXorActive();
                case Type.XNOR:
                    return IsXnorActive();
                default:
                    return false;
            }
        }

        /// <summary>
        /// An empty input list counts as active for AND and inactive for NAND, while OR reports
        /// inactive.
        /// </summary>
        private bool IsAndActive()
        {
            for( var i = 0;i < m_inputs.Count;i++ )
            {
                if( !m_inputs[i].IsActive() )
                {
                    return false;
                }
            }
            return true;
        }

        private bool IsOrActive()
        {
            for( var i = 0;i < m_inputs.Count;i++ )
            {
                if( m_inputs[i].IsActive() )
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsNandActive()
        {
            return !IsAndActive();
        }

        private bool IsNorActive()
        {
            return !IsOrActive();
        }
        
        /// <summary>
        /// Parity, not exactly-one: three active inputs give 3 % 2 = 1, so XOR is active; two give
        /// 0, so it is not.
        /// </summary>
        private bool IsXorActive()
        {
            int activeCount = 0;
            for( var i = 0; i < m_inputs.Count; i++ )
            {
                if( m_inputs[i].IsActive() )
                {
                    activeCount++;
                }
            }
            return activeCount % 2 != 0;
        }

        private bool IsXnorActive()
        {
            return !IsXorActive();
        }


        public void RemoveLastInput()
        {
            if( m_inputs.Count > 0 )
            {
                m_inputs.RemoveAt( m_inputs.Count-1 );
            }
        }

        public void AddInput()
        {
            m_inputs.Add( new GateInput() );
        }

        /// <summary>
        /// Stores the indices of active inputs, for example on, off, on saves [0, 2]; LoadState
        /// reads these back.
        /// </summary>
        public int[] Save()
        {
            List<int> saveStates = new List<int>();

            for( var i = 0; i < m_inputs.Count; i++ )
            {
                if( m_inputs[i].IsActive() )
                {
                    saveStates.Add( i );
                }
            }

            return saveStates.ToArray();
        }
    }

    protected BaseAction()
    {
    }

    protected override void AwakeChild()
    {
        base.AwakeChild();

        Init();
    }

    /// <summary>
    /// A non-legacy gate always starts enabled and ignores enabledAtStart, leaving the inputs to
    /// decide.
    /// </summary>
    private void Init()
    {
        if( m_inputGate.IsLegacy() )
        {
            actionEnabled = enabledAtStart;
        }
        else
        {
            actionEnabled = true;
        }
    }

    public bool CanActivate()
    {
        if( m_inputGate.IsLegacy() )
        {
            return actionEnabled;
        }
        else
        {
            return actionEnabled && m_inputGate.IsActive();
        }
    }

    /// <summary>
    /// The handler is stored before the check so Finish can notify the caller even when the action
    /// is blocked. A one-shot action disables and saves itself before ActivateChild runs, so a
    /// second call made meanwhile is already blocked.
    /// </summary>
    public void ActivateAction( ActionManager.ActionCompleted actionCompletedHandler = null )
    {
        m_onActionCompletedEvent = actionCompletedHandler;
        if( CanActivate() )
        {
            if( oneShot )
            {
                actionEnabled = false;
                SaveState();
            }

            ActivateChild();
        }
        else
        {
            Finish();
        }
    }

    /// <summary>
    /// Calls the handler stored by the latest ActivateAction; assigning with = there replaces the
    /// previous handler instead of adding to it.
    /// </summary>
    protected void Finish()
    {
        if( m_onActionCompletedEvent != null )
        {
            m_onActionCompletedEvent();
        }
    }

    /// <summary>
    /// Default completes immediately; overrides that start longer work must call Finish themselves.
    /// </summary>
    protected virtual void ActivateChild()
    {
        Finish();
    }

    /// <summary>
    /// Applies only when saved data exists, otherwise the values from Init stay. All inputs are
    /// cleared first so only saved indices end up active, and indices beyond the current input
    /// count, such as after inputs were removed, are skipped.
    /// </summary>
    public override void LoadState()
    {        
        var enabled = GetSavedActivation();
        if( enabled != null )
        {
            actionEnabled = (bool)enabled;

            for( var i = 0; i < m_inputGate.m_inputs.Count; i++ )
            {
                m_inputGate.m_inputs[i].DeActivate();
            }

            int[] states = GetSavedStates();
            for( var i = 0;i < states.Length;i++ )
            {
                if( states[i] >= 0 && states[i] < m_inputGate.m_inputs.Count )
                {
                    m_inputGate.m_inputs[states[i]].Activate();
                }
            }
        }
    }

    protected override bool GetEnabled()
    {
        return actionEnabled;
    }
    /// <summary>
    /// Together with GetEnabled this supplies the two values LoadState reads back through
    /// GetSavedActivation and GetSavedStates.
    /// </summary>
    protected override int[] GetStates()
    {
        return m_inputGate.Save();
    }

    /// <summary>
    /// Each mode writes the enabled flag directly and then persists it.
    /// </summary>
    public void ToggleAction( ActionToggleActivateAction.ToggleType toggleType )
    {
        switch( toggleType )
        {
            case ActionToggleActivateAction.ToggleType.Enabled:
                actionEnabled = true;
                break;
            case ActionToggleActivateAction.ToggleType.Disabled:
                actionEnabled = false;
                break;
            case ActionToggleActivateAction.ToggleType.Toggle:
                actionEnabled = !actionEnabled;
                break;
        }
        SaveState();
    }

    public void ActivateInput( int index )
    {
        m_inputGate.ActivateInput( index );
        SaveState();
    }

    public void DeactivateInput( int index )
    {
        m_inputGate.DeactivateInput( index );
        SaveState();
    }

    public void ToggleInput( int index )
    {
        m_inputGate.ToggleInput( index );
        SaveState();
    }

    public void Terminate()
    {
    }

    public bool enabledAtStart = true;
    public ActionInputGate m_inputGate = new ActionInputGate();
    public bool oneShot = true;

    /// <summary>
    /// Holds only the latest caller's callback.
    /// </summary>
    private event ActionManager.ActionCompleted m_onActionCompletedEvent;

    private bool actionEnabled;
}
