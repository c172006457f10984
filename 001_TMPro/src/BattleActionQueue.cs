/*
 * Runs battle actions one at a time from a first-in, first-out list, and advances only from its
 * own Update. AddAction rejects duplicate ready or turn actions, then sets a deferred flag. Update
 * clears that flag and starts the head action, with climax and completion callbacks, once nothing
 * is current and prompts and the GUI allow it. A climax (when climaxing is enabled) or a
 * completion ends the current action and asks the owner's action-finished handler whether to go
 * on. When the list drains, the queue-finished handler fires once; every executed action is kept
 * in history.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleActionQueue
{
    public delegate void QueueFinishedEvent();

    /// <summary>
    /// The return value decides whether the next queue step is scheduled; false leaves the queue
    /// stopped.
    /// </summary>
    public delegate bool ActionFinishedEvent();

    /// <summary>
    /// The single action the queue is waiting on; while it is set, ShouldContinue blocks the next
    /// action.
    /// </summary>
    private BattleAction currentAction;

    /// <summary>
    /// Actions that passed their climax but have not completed; they keep getting Update calls
    /// until ActionCompleted removes them.
    /// </summary>
    private List<BattleAction> m_activeActions = new List<BattleAction>();

    private event BattleActionQueue.QueueFinishedEvent OnQueueFinishedEvent;

    private event BattleActionQueue.ActionFinishedEvent OnActionFinishedEvent;

    public List<BattleAction> queuedActions = new List<BattleAction>();

    public List<BattleAction> history = new List<BattleAction>();

    /// <summary>
    /// Starts true so an idle queue never fires the finished event; AddAction clears it and
    /// UpdateActionQueue sets it again on drain, so the event fires once per drain.
    /// </summary>
    private bool m_queueFinished = true;

    /// <summary>
    /// Consumed by Update, so queue progress happens in the frame loop rather than inside action
    /// callbacks.
    /// </summary>
    private bool m_updateActionQueue;

    public BattleActionQueue(BattleActionQueue.QueueFinishedEvent queueFinishedHandler, BattleActionQueue.ActionFinishedEvent actionFinishedHandler)
    {
        this.OnQueueFinishedEvent = queueFinishedHandler;
        this.OnActionFinishedEvent = actionFinishedHandler;
    }

    public void AddAction(BattleAction action)
    {
        if (this.ValidateAction(action))
        {
            this.queuedActions.Add(action);
            this.m_queueFinished = false;
            // Only an add that turns an empty list into one entry schedules a step; adds to a
            // non-empty list rely on a later ActionFinished or ScheduleActionQueueUpdate to reach
            // the new entry.
            if (this.queuedActions.Count == 1)
            {
                this.ScheduleActionQueueUpdate();
            }
        }
    }

    public void ScheduleActionQueueUpdate()
    {
        this.m_updateActionQueue = true;
    }

    private void UpdateActionQueue()
    {
        // A blocked step does not retry on its own, because Update has already cleared the flag.
        if (this.ShouldContinue() && !this.m_queueFinished)
        {
            if (this.queuedActions.Count > 0)
            {
                this.ExecuteActionQueue();
            }
            else
            {
                this.m_queueFinished = true;
                this.OnQueueFinishedEvent();
            }
        }
    }

    /// <summary>
    /// Null is rejected. A ready action fails if a ready or turn action for the same character is
    /// queued, and a turn action fails if a turn action for that character is queued. Other action
    /// types pass.
    /// </summary>
    private bool ValidateAction(BattleAction action)
    {
        if (action == null)
        {
            return false;
        }
        if (action is BattleActionReadyCharacter)
        {
            BattleActionReadyCharacter battleActionReadyCharacter = action as BattleActionReadyCharacter;
            return this.CheckForReadyCharacter(battleActionReadyCharacter.Character);
        }
        return !(action is BattleActionCharacterTurn) || this.CheckForTurnCharacter((action as BattleActionCharacterTurn).Character);
    }

    private bool CheckForTurnCharacter(BattleCharacter battleCharacter)
    {
        for (int i = 0; i < this.queuedActions.Count; i++)
        {
            if (this.queuedActions[i] is BattleActionCharacterTurn)
            {
                BattleActionCharacterTurn battleActionCharacterTurn = this.queuedActions[i] as BattleActionCharacterTurn;
                if (battleActionCharacterTurn.Character == battleCharacter)
                {
                    Debug.LogError("Adding duplicate Turn Action for character: " + battleCharacter.Name);
                    return false;
                }
            }
        }
        return true;
    }

    private bool CheckForReadyCharacter(BattleCharacter battleCharacter)
    {
        for (int i = 0; i < this.queuedActions.Count; i++)
        {
            if (this.queuedActions[i] is BattleActionReadyCharacter)
            {
                BattleActionReadyCharacter battleActionReadyCharacter = this.queuedActions[i] as BattleActionReadyCharacter;
                if (battleActionReadyCharacter.Character == battleCharacter)
                {
                    Debug.LogError("Adding duplicate Ready Action for character: " + battleCharacter.Name);
                    return false;
                }
            }
        }
        // A queued turn action also blocks a new ready action for the same character.
        return this.CheckForTurnCharacter(battleCharacter);
    }

    private bool ShouldContinue()
    {
        if (this.HasActiveAction())
        {
            return false;
        }
        if (BattleManager.Instance.promptManager.WaitForRemainingPrompts)
        {
            return false;
        }
        if (!GameManager.GUIManager.m_guiCallManager.CanBattleContinue())
        {
            return false;
        }
        return true;
    }

    private bool HasActiveAction()
    {
        return this.currentAction != null;
    }

    public void ExecuteActionQueue()
    {
        if (this.queuedActions.Count > 0)
        {
            BattleAction battleAction = this.queuedActions[0];
            // The head stays in the list while it must wait and is removed only when it actually
            // runs.
            if (!this.WaitForCompletion(battleAction))
            {
                this.queuedActions.RemoveAt(0);
                this.ExecuteAction(battleAction);
            }
        }
        else
        {
            // An empty list goes through ExecuteAction(null), which clears the current action and
            // schedules a step; that step finds the list empty and fires the finished event.
            this.ExecuteAction(null);
        }
    }

    private void ExecuteAction(BattleAction action)
    {
        // Null actions and actions whose IsValid is false are dropped without entering history,
        // and the queue moves straight on.
        if (this.IsValidAction(action))
        {
            // Set before Execute so ActionFinished can match this action, since it ignores
            // callbacks for anything but the current action.
            this.currentAction = action;
            action.Execute(new BattleAction.BattleActionEvent(this.ActionClimaxed), new BattleAction.BattleActionEvent(this.ActionCompleted));
            this.history.Add(action);
        }
        else
        {
            this.currentAction = null;
            this.ScheduleActionQueueUpdate();
        }
    }

    /// <summary>
    /// A ready action waits while the same character's ability action is still running past its
    /// climax. The queue hooks that ability's completion and resumes then; every other action runs
    /// at once.
    /// </summary>
    private bool WaitForCompletion(BattleAction action)
    {
        if (action is BattleActionReadyCharacter)
        {
            for (int i = 0; i < this.m_activeActions.Count; i++)
            {
                if (this.m_activeActions[i] is BattleActionAbility)
                {
                    BattleActionAbility battleActionAbility = this.m_activeActions[i] as BattleActionAbility;
                    if (battleActionAbility.Character == (action as BattleActionReadyCharacter).Character)
                    {
                        // On completion ExecuteActionQueue is called directly, without the
                        // ShouldContinue checks or a deferred step.
                        battleActionAbility.onActionCompleteEvent += new BattleAction.BattleActionEvent(this.OnCharacterActionCompleted);
                        return true;
                    }
                }
            }
            return false;
        }
        return false;
    }

    private void OnCharacterActionCompleted(BattleAction action)
    {
        this.ExecuteActionQueue();
    }

    /// <summary>
    /// With climaxing off, the climax is ignored and only completion frees the queue. With it on,
    /// the action keeps running in the active list while the queue moves on.
    /// </summary>
    private void ActionClimaxed(BattleAction action)
    {
        if (GameManager.BattleManager.turnManager.UseClimaxing)
        {
            this.ActionContinue(action);
        }
    }

    private void ActionContinue(BattleAction action)
    {
        this.m_activeActions.Add(action);
        this.ActionFinished(action);
    }

    /// <summary>
    /// If the action already finished at its climax it is no longer current, so this only removes
    /// it from the active list.
    /// </summary>
    private void ActionCompleted(BattleAction action)
    {
        this.m_activeActions.Remove(action);
        this.ActionFinished(action);
    }

    /// <summary>
    /// Only the current action's end counts, so a climax followed by a completion advances the
    /// queue once.
    /// </summary>
    private void ActionFinished(BattleAction action)
    {
        if (action == this.currentAction)
        {
            this.currentAction = null;
            if (this.OnActionFinishedEvent())
            {
                this.ScheduleActionQueueUpdate();
            }
        }
    }

    private bool IsValidAction(BattleAction action)
    {
        return action != null && action.IsValid();
    }

    /// <summary>
    /// Actions update before the deferred step runs, so an action started by that step first
    /// updates on the next Update call.
    /// </summary>
    public void Update()
    {
        if (this.HasActiveAction())
        {
            this.currentAction.Update();
        }
        for (int i = 0; i < this.m_activeActions.Count; i++)
        {
            this.m_activeActions[i].Update();
        }
        if (this.m_updateActionQueue)
        {
            this.m_updateActionQueue = false;
            this.UpdateActionQueue();
        }
    }

    public void TimeOutCurrentAction()
    {
        if (this.currentAction != null)
        {
            this.currentAction.TimeOut();
        }
    }

    public List<BattleActionCharacter> GetHistoryForCharacter(BattleCharacter character)
    {
        List<BattleActionCharacter> list = new List<BattleActionCharacter>();
        for (int i = 0; i < this.history.Count; i++)
        {
            if (this.history[i] is BattleActionCharacter)
            {
                BattleActionCharacter battleActionCharacter = this.history[i] as BattleActionCharacter;
                if (battleActionCharacter.Character == character)
                {
                    list.Add(battleActionCharacter);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// True only while the current action is a turn action of a player-side character.
    /// </summary>
    public bool CanDebugEndBattle()
    {
        return this.currentAction != null && this.currentAction is BattleActionCharacterTurn && (this.currentAction as BattleActionCharacterTurn).Character.Side == BattleSide.Player;
    }

    /// <summary>
    /// Ending is held off while any queued action is marked RequiredBeforeEnd; an empty list allows
    /// it.
    /// </summary>
    public bool CanEnd()
    {
        for (int i = 0; i < this.queuedActions.Count; i++)
        {
            if (this.queuedActions[i].RequiredBeforeEnd)
            {
                return false;
            }
        }
        return true;
    }

    public void OnDebugGUI()
    {
        GUILayout.BeginVertical(new GUILayoutOption[0]);
        GUILayout.BeginVertical(new GUILayoutOption[0]);
        GUILayout.Label("Current Action", new GUILayoutOption[0]);
        if (this.currentAction != null)
        {
            this.currentAction.OnDebugGUI();
        }
        GUILayout.Space(20f);
        GUILayout.Label("Queue Finished: " + this.m_queueFinished, new GUILayoutOption[0]);
        GUILayout.Label("Update Queue: " + this.m_updateActionQueue, new GUILayoutOption[0]);
        GUILayout.EndVertical();
        GUILayout.BeginVertical(new GUILayoutOption[0]);
        GUILayout.Label("Active Actions", new GUILayoutOption[0]);
        if (this.m_activeActions != null)
        {
            for (int i = 0; i < this.m_activeActions.Count; i++)
            {
                this.m_activeActions[i].OnDebugGUI();
                GUILayout.Space(10f);
            }
        }
        GUILayout.EndVertical();
        GUILayout.BeginVertical(new GUILayoutOption[0]);
        GUILayout.Label("Queued Actions", new GUILayoutOption[0]);
        if (this.queuedActions != null)
        {
            for (int j = 0; j < this.queuedActions.Count; j++)
            {
                this.queuedActions[j].OnDebugGUILight();
                GUILayout.Space(10f);
            }
        }
        GUILayout.EndVertical();
        GUILayout.EndVertical();
        GUILayout.BeginVertical(new GUILayoutOption[0]);
        GUILayout.Label("History", new GUILayoutOption[0]);
        if (this.history != null)
        {
            // Shows at most the 25 newest history entries, newest first; with 30 entries, k runs
            // from 29 down to 5.
            for (int k = this.history.Count - 1; k >= this.history.Count - Mathf.Min(25, this.history.Count); k--)
            {
                this.history[k].OnDebugGUILight();
                GUILayout.Space(10f);
            }
        }
        GUILayout.EndVertical();
    }
}
