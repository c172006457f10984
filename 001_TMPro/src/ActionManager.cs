/*
 * Runs game actions and action sequences, keeping a list of actions to update every frame and a
 * list of delayed actions that get DelayedUpdate. Callers never change those two lists directly.
 * PushActiveAction, PopActiveAction, PushDelayedAction and PopDelayedAction queue changes, and
 * PushAndPopActions applies them after each frame's updates. Each ActionsSequence wraps one or
 * more IActivateAction objects and hands every one the same completion callback; when the last one
 * reports back, it calls ActionSequenceDone, and the manager unpauses once no sequence is left.
 * Changes from the inventory, state, player and quest managers are re-raised as a single
 * m_onRequirementsUpdated event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionManager : BaseGameManager
{
    private ActionSequence currentActionSequence;
    private List<ActionBase> activeActions = new List<ActionBase>();
    private List<ActionBase> delayedActions = new List<ActionBase>();
    private List<ActionBase> pushActiveActions = new List<ActionBase>();
    private List<ActionBase> popActiveActions = new List<ActionBase>();
    private List<ActionBase> pushDelayedActions = new List<ActionBase>();
    private List<ActionBase> popDelayedActions = new List<ActionBase>();
    private List<string> actionHistory = new List<string>();
    private ActionActivateMultipleActions.ActivationSequence m_currentSequenceType;

    /// <summary>
    /// The rectangle is computed from the screen size when the manager is constructed, so it does
    /// not follow later resolution changes.
    /// </summary>
    private Rect debugWindow = new Rect(Screen.width - 250, Screen.height - 500, 300, 500);

    public delegate void RequirementsUpdated();
    public event RequirementsUpdated m_onRequirementsUpdated;

    /// <summary>
    /// Must run after those four managers exist, since it dereferences each of them to add the same
    /// handler.
    /// </summary>
    public override void LateInit()
    {
        base.LateInit();

        //subscribe to updates..
        GameManager.InventoryManager.m_onInventoryUpdated += OnRequirementsUpdated;
        GameManager.StateManager.m_onStatesAndEventsUpdated += OnRequirementsUpdated;
        GameManager.PlayerManager.m_onPlayerUpdated += OnRequirementsUpdated;
        GameManager.QuestManager.m_onQuestsUpdated += OnRequirementsUpdated;
    }

    void OnRequirementsUpdated()
    {
        if (m_onRequirementsUpdated != null)
        {
            m_onRequirementsUpdated();
        }
    }

    public void ActivateActionSequence(ActionSequence sequence)
    {
        //keep a reference to the sequence.
        currentActionSequence = sequence;
        sequence.Activate();

        ActionSequenceStart();
    }

    /// <summary>
    /// Nothing runs while every list is empty. Membership changes requested during a frame take
    /// effect only after both lists have been updated.
    /// </summary>
    void Update()
    {
        if (IsActive())
        {
            activeActions.ForEach(x => x.Update());
            delayedActions.ForEach(x => x.DelayedUpdate());

            PushAndPopActions();
        }
    }

    public override void LevelLoaded()
    {
        base.LevelLoaded();

        PurgeActions();
    }

    void PurgeActions()
    {
        activeActions.Clear();
        delayedActions.Clear();

        pushActiveActions.Clear();
        popActiveActions.Clear();
        pushDelayedActions.Clear();
        popDelayedActions.Clear();

        m_activeActionSequences.Clear();
    }

    void PurgeActions(List<ActionBase> activeActions)
    {
        for (int i = 0; i < activeActions.Count; i++)
        {
            activeActions[i].Terminate();
        }
    }

    void PurgeSequences(List<ActionsSequence> activeActionSequences)
    {
        for (int i = 0; i < activeActionSequences.Count; i++)
        {
            activeActionSequences[i].Terminate();
        }
    }

    /// <summary>
    /// Pending queues count as well, so an action pushed while the manager was idle still wakes
    /// Update on the next frame.
    /// </summary>
    bool IsActive()
    {
        return activeActions.Count > 0 || delayedActions.Count > 0 ||
               pushActiveActions.Count > 0 || popActiveActions.Count > 0 ||
               pushDelayedActions.Count > 0 || popDelayedActions.Count > 0;
    }

    /// <summary>
    /// Resets the reported type to Instant only when no sequence is tracked. ActivateSequence calls
    /// this before adding its own sequence, so the count reflects earlier sequences only.
    /// </summary>
    void ActionSequenceStart()
    {
        if(m_activeActionSequences.Count == 0)
        {
            m_currentSequenceType = ActionActivateMultipleActions.ActivationSequence.Instant;
        }
    }

    /// <summary>
    /// Remove returns false for a sequence that was never tracked, so such a sequence cannot
    /// trigger the unpause.
    /// </summary>
    void ActionSequenceDone(ActionsSequence sequence)
    {
        if(m_activeActionSequences.Remove(sequence) && m_activeActionSequences.Count == 0)
        {
            GameManager.PauseManager.RegisterUnPause(this);
        }
    }

    //Push and Pop action use the rules that if it exist in a list already do not add it..
    //      We need this because of cases where enter and exit triggers go off at the same time due to player hold the inteact button.
    public void PushActiveAction(ActionBase action)
    {
        // The check covers both the pending queue and the live list. An action whose m_subActions
        // is non-empty switches CurrentSequenceType to Sequence.
        if (!pushActiveActions.Contains(action) && !activeActions.Contains(action))
        {
            if(action.m_subActions.Count > 0)
            {
                m_currentSequenceType = ActionActivateMultipleActions.ActivationSequence.Sequence;
            }

            pushActiveActions.Add(action);
        }
    }

    public void PopActiveAction(ActionBase action)
    {
        if (!popActiveActions.Contains(action))
        {
            popActiveActions.Add(action);
        }
    }

    public void PushDelayedAction(ActionBase action)
    {
        if (!pushDelayedActions.Contains(action) && !delayedActions.Contains(action))
        {
            // Queued here and moved into delayedActions by PushAndPopActions after the update
            // passes.
            pushDelayedActions.Add(action);
        }
    }

    public void PopDelayedAction(ActionBase action)
    {
        if (!popDelayedActions.Contains(action))
        {
            popDelayedActions.Add(action);
        }
    }

    void PushAndPopActions()
    {
        // Because i is decremented and incremented, it stays at 0, so each pass moves the head of
        // the queue and removes it until the queue is empty. Pushes are applied before pops, so an
        // action pushed and popped in the same frame is added and then removed in one pass.
        for (int i = 0; i < pushActiveActions.Count; i--, i++)
        {
            activeActions.Add(pushActiveActions[i]);
            pushActiveActions.RemoveAt(i);
        }
        for (int i = 0; i < pushDelayedActions.Count; i--, i++)
        {
            delayedActions.Add(pushDelayedActions[i]);
            pushDelayedActions.RemoveAt(i);
        }
        // Popped active actions go through RemoveActiveAction and are recorded in the history.
        // Popped delayed actions are removed without a record.
        for (int i = 0; i < popActiveActions.Count; i--, i++)
        {
            RemoveActiveAction(popActiveActions[i]);
            popActiveActions.RemoveAt(i);
        }
        for (int i = 0; i < popDelayedActions.Count; i--, i++)
        {
            delayedActions.Remove(popDelayedActions[i]);
            popDelayedActions.RemoveAt(i);
        }
    }

    void RemoveActiveAction(ActionBase action)
    {
        activeActions.Remove(action);

        //add action to action history for debug!
        actionHistory.Add(action.ActionName);
        // The history holds at most 10 names: the 11th entry drops the oldest, at index 0.
        if (actionHistory.Count > 10)
        {
            actionHistory.RemoveAt(0);
        }
    }

    /// <summary>
    /// Only asks each active action to cancel. Removal from the list happens only through
    /// PopActiveAction.
    /// </summary>
    public void CancelActiveActions()
    {
        for (int i = 0; i < activeActions.Count; i++)
        {
            activeActions[i].CancelAction();
        }
    }

    /// <summary>
    /// The sequence is added before Activate so that a sequence completing synchronously inside
    /// Activate can be found and removed by ActionSequenceDone.
    /// </summary>
    void ActivateSequence(ActionsSequence sequence)
    {
        ActionSequenceStart();

        m_activeActionSequences.Add(sequence);
        sequence.Activate();
    }

    public void ActivateAction(IActivateAction action, ActionCompleted actionCompletedHandler)
    {
        // A null action starts nothing, and its handler is never called.
        if (action != null)
        {
            ActionsSequence actions = new ActionsSequence(action, actionCompletedHandler);
            ActivateSequence(actions);
        }
    }

    public bool ActivateActivator(int activatorID, ActionCompleted actionCompletedHandler = null)
    {
        List<int> ids = new List<int>();
        ids.Add(activatorID);

        return ActivateActivators(ids, actionCompletedHandler);
    }

    public bool ActivateActivators(List<int> activatorIDs, ActionCompleted actionCompletedHandler = null)
    {
        // Lookup goes through the current level's own action manager.
        List<BaseAction> activators = GameManager.LevelManager.GetCurrentLevel().ActionManager.GetActivators(activatorIDs);

        ActionsSequence actions = new ActionsSequence(activators, actionCompletedHandler);
        ActivateSequence(actions);

        // The sequence is activated even when no activator matched. With zero actions, Activate
        // completes it at once, so for IDs that match nothing the handler still runs and this
        // method returns false.
        return activators.Count > 0;
    }

    public void ActivateActions(List<ActionBase> actions, ActionActivateMultipleActions.ActivationSequence activationSequence, ActionCompleted actionCompletedHandler)
    {
        // The sequence type is set after ActivateSequence, so it stays Sequence even if this
        // sequence already finished synchronously.
        ActionsSequence completeActions = new ActionsSequence(actions, activationSequence, actionCompletedHandler);
        ActivateSequence(completeActions);

        //keep track of our current sequence type...
        if(activationSequence == ActionActivateMultipleActions.ActivationSequence.Sequence)
        {
            m_currentSequenceType = ActionActivateMultipleActions.ActivationSequence.Sequence;
        }
    }

    public ActionActivateMultipleActions.ActivationSequence CurrentSequenceType
    {
        get
        {
            return m_currentSequenceType;
        }
    }

    public override void Reset()
    {
        base.Reset();

        currentActionSequence = null;
        // Clearing the event also drops every external subscriber, so listeners must subscribe
        // again after a reset.
        m_onRequirementsUpdated = null;

        PurgeActions();
        actionHistory.Clear();
        m_currentSequenceType = ActionActivateMultipleActions.ActivationSequence.Instant;
    }

    public override void Terminate()
    {
        base.Terminate();

        // Terminate is called on each tracked sequence's actions, but the list itself is not
        // cleared here.
        PurgeSequences(m_activeActionSequences);
    }

    public void OnDebugGUI()
    {
        debugWindow = GUI.Window(2048, debugWindow, OnDebugGUIHandler, "Action Manager");
    }

    public void OnDebugGUIHandler(int id)
    {
        // Only the top 20-pixel strip of the window acts as the drag handle.
        GUI.DragWindow(new Rect(0, 0, 300, 20));
        if (GUILayout.Button("X", GUILayout.Width(25)))
        {
            GameManager.DebugManager.ToggleGameMode(DebugManager.GameModes.Actions);
        }
        // Falls back to the "Non" label when no sequence reference is held.
        if (currentActionSequence)
        {
            GUILayout.Label("Current Action Sequence: " + currentActionSequence.name);
        }
        else
        {
            GUILayout.Label("Current Action Sequence: Non");
        }
        GUILayout.Space(10);
        GUILayout.Label("Current Active Actions");
        for (int i = 0; i < activeActions.Count; i++)
        {
            GUILayout.Label((i + 1) + ": " + activeActions[i].ActionName);
        }
        GUILayout.Space(10);
        GUILayout.Label("Current Delayed Actions");
        for (int i = 0; i < delayedActions.Count; i++)
        {
            GUILayout.Label((i + 1) + ": " + delayedActions[i].ActionName);
        }
        GUILayout.Space(10);
        GUILayout.Label("Actions History");
        for (int i = 0; i < actionHistory.Count; i++)
        {
            GUILayout.Label((i + 1) + ": " + actionHistory[i]);
        }
    }

    //ACTIVANT SEQUENCE
    public delegate void ActionCompleted();
    public interface IActivateAction
    {
        void ActivateAction(ActionCompleted completedHandler);
        void Terminate();
    }
    /// <summary>
    /// Holds sequences from ActivateSequence until their last action completes. LevelLoaded and
    /// Reset clear it without terminating the sequences.
    /// </summary>
    private List<ActionsSequence> m_activeActionSequences = new List<ActionsSequence>();
    /// <summary>
    /// Counts completion callbacks against the number of wrapped actions. It reports once to its
    /// handler and to the manager, then stops.
    /// </summary>
    public class ActionsSequence
    {
        //constructors
        private ActionsSequence(ActionCompleted actionsCompletedHandler)
        {
            //setup sequence..
            m_onActionsCompletedEvent = actionsCompletedHandler;

            //create sequence of actions..
            m_actions = new List<IActivateAction>();
        }

        public ActionsSequence(IActivateAction action, ActionCompleted actionsCompletedHandler) : this(actionsCompletedHandler)
        {
            m_actions.Add(action);
        }

        /// <summary>
        /// Instant starts all of the actions together. Sequence chains them so that only the first
        /// is started. Any other activation value adds nothing, so the sequence completes as soon
        /// as it is activated.
        /// </summary>
        public ActionsSequence(List<ActionBase> actions, ActionActivateMultipleActions.ActivationSequence activationSequence,
                               ActionCompleted actionsCompletedHandler) : this(actionsCompletedHandler)
        {
            //COMBINE IT
            if (activationSequence == ActionActivateMultipleActions.ActivationSequence.Instant)
            {
                for (int i = 0; i < actions.Count; i++)
                {
                    //start the following chain...
                    m_actions.Add(actions[i]);
                }
            }
            else if (activationSequence == ActionActivateMultipleActions.ActivationSequence.Sequence)
            {
                //if there is at least one in the list..
                if (actions.Count > 0)
                {
                    //make sure the first ons is set to start action!
                    actions[0].activationType = ActionBase.ActivationType.Start;

                    // For [A, B, C]: A.m_subActions becomes [B] and B.m_subActions becomes [C]; B
                    // and C are set to End, and A stays Start. The passed actions are changed in
                    // place, and each one's earlier sub-action list is replaced, except the last
                    // one's.
                    for (int i = 0; i < (actions.Count - 1); i++)
                    {
                        actions[i].m_subActions = new List<ActionBase>();
                        actions[i].m_subActions.Add(actions[i + 1]);
                        actions[i + 1].activationType = ActionBase.ActivationType.End;
                    }

                    //start the following chain...
                    m_actions.Add(actions[0]);
                }
            }
        }

        public ActionsSequence(List<BaseAction> activators, ActionCompleted actionsCompletedHandler) : this(actionsCompletedHandler)
        {
            for (int i = 0; i < activators.Count; i++)
            {
                //start the following chain...
                m_actions.Add(activators[i]);
            }
        }

        /// <summary>
        /// Every action is started before the completion check runs, so the sequence cannot finish
        /// partway through starting them.
        /// </summary>
        public void Activate()
        {
            //activate each activator
            for (int i = 0; i < m_actions.Count; i++)
            {
                //pass each activator the same chain walk hook so we know when its done...
                m_actions[i].ActivateAction(ActionComplete);
            }
            // This check covers the case where none of the actions report completion during
            // Activate. An empty sequence satisfies 0 == 0 here and completes immediately.
            FinishSequence();
        }

        /// <summary>
        /// With two wrapped actions, the first callback raises the count to 1 and does nothing; the
        /// second raises it to 2, and the sequence completes.
        /// </summary>
        void ActionComplete()
        {
            m_actionsCompleted++;
            FinishSequence();
        }

        void FinishSequence()
        {
            // m_finished stops a second completion if the check is reached again after the count
            // already matched.
            if (m_actionsCompleted == m_actions.Count && !m_finished)
            {
                AllActionsCompleted();
            }
        }

        void AllActionsCompleted()
        {
            // Set before the handler runs, so a re-entrant completion during the callback is
            // ignored.
            m_finished = true;

            //dispatch event...
            if (m_onActionsCompletedEvent != null)
            {
                m_onActionsCompletedEvent();
            }

            // Reports back through the GameManager instance, so removal depends on this being the
            // same manager that tracks the sequence.
            GameManager.ActionManager.ActionSequenceDone(this);
        }

        public void Terminate()
        {
            for (int i = 0; i < m_actions.Count; i++)
            {
                m_actions[i].Terminate();
            }
        }

        //member variables
        //*************************************

        private List<IActivateAction> m_actions;
        private int m_actionsCompleted = 0;
        private bool m_finished = false;
        private ActionCompleted m_onActionsCompletedEvent;
    }
}
