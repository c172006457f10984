/*
 * Drives the battle's turn loop on top of an action queue and a time-based turn queue. Init builds
 * both queues and the side-to-controller map. After a start delay, InitiateBattle enables the
 * component and queues a ready action for the first character. When the action queue drains,
 * MoveNext counts actions and charges every active character the finished turn's time. After a
 * short delay it then rebuilds the turn queue and starts the next character's turn. After each
 * finished action, ContinueBattle ends the battle once a side has no living characters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TurnManager : MonoBehaviour
{
    public delegate void OnReadyForTurn(BattleCharacter readyCharacter);

    public delegate void TurnActionChosen();

    /// <summary>
    /// Snapshot of a turn: the character and its turn-queue time when the turn started, later
    /// charged to every active character.
    /// </summary>
    private class TurnInfo
    {
        private BattleCharacter m_character;

        private float m_turnTime;

        public BattleCharacter Character
        {
            get
            {
                return this.m_character;
            }
        }

        public float TurnTime
        {
            get
            {
                return this.m_turnTime;
            }
        }

        public TurnInfo(BattleCharacter character)
        {
            this.m_character = character;
            this.m_turnTime = this.m_character.GetCurrentTurnQueueTime();
        }
    }

    public BattleManager battleManager;

    public TurnQueueManager m_turnQueueManager;

    public BattleActionQueue m_battleActionQueue;

    [SerializeField]
    private bool m_useClimaxing;

    private bool m_queueActive;

    private int turnNumber;

    public Dictionary<BattleSide, IBattlePlayer> players;

    public MonsterPartyAI currentEnemyAI;

    /// <summary>
    /// Replaced by StartNewTurn; currentCharacter, currentParty and currentPlayer read it, so they
    /// need a started turn.
    /// </summary>
    private TurnManager.TurnInfo m_currentTurn;

    /// <summary>
    /// Set by MoveNext and cleared by DoTurn, so queue-finished calls during a turn change are
    /// ignored.
    /// </summary>
    private bool m_isUpdatingToNextAction;

    public bool UseClimaxing
    {
        get
        {
            return this.m_useClimaxing;
        }
    }

    public TurnQueue visualQueue
    {
        get
        {
            return this.m_turnQueueManager.GetVisualQueue();
        }
    }

    public BattleCharacter previousCharacter
    {
        get;
        private set;
    }

    public bool IsFirstTurn
    {
        get
        {
            // Also true before any turn; DoTurn raises the count to 1 for the first turn.
            return this.turnNumber <= 1;
        }
    }

    public int TurnNumber
    {
        get
        {
            return this.turnNumber;
        }
    }

    public BattleCharacter currentCharacter
    {
        get
        {
            return this.m_currentTurn.Character;
        }
    }

    public IBattlePlayer currentPlayer
    {
        get
        {
            return this.players[this.currentParty];
        }
    }

    /// <summary>
    /// Uses the character's ControlType rather than Side, and currentPlayer looks up the controller
    /// by this value.
    /// </summary>
    public BattleSide currentParty
    {
        get
        {
            return this.currentCharacter.ControlType;
        }
    }

    public event TurnManager.OnReadyForTurn OnReadyForTurnEvent;

    private void Awake()
    {
        // Kept disabled so Update does not drive the action queue until DelayInitiateBattle
        // enables it.
        base.enabled = false;
        this.m_queueActive = false;
    }

    public void Init(BattleModifier modifier)
    {
        // The queue reports a drained list to MoveNext and each finished action to ContinueBattle.
        this.m_battleActionQueue = new BattleActionQueue(new BattleActionQueue.QueueFinishedEvent(this.MoveNext), new BattleActionQueue.ActionFinishedEvent(this.ContinueBattle));
        this.m_turnQueueManager = new TurnQueueManager();
        this.turnNumber = 0;
        this.m_turnQueueManager.Init(modifier.intialiseContext);
        this.currentEnemyAI = new MonsterPartyAI();
        this.currentEnemyAI.Init();
        // Must follow creation of currentEnemyAI, which it maps to the enemy side.
        this.ForceHumanVsAI();
        // Plain assignment, so any handlers added earlier are dropped.
        this.OnReadyForTurnEvent = new TurnManager.OnReadyForTurn(this.ReadyForTurn);
    }

    public void UpdateTurn()
    {
        // The step runs on the action queue's next Update, not immediately.
        this.m_battleActionQueue.ScheduleActionQueueUpdate();
    }

    public void InitiateBattle()
    {
        base.StartCoroutine(this.DelayInitiateBattle(DatabaseLoader.GlobalSettings.battle.battleStartDelay));
    }

    private System.Collections.IEnumerator DelayInitiateBattle(float delay)
    {
        yield return new WaitForSeconds(delay);
        GameManager.BattleManager.DoBattleEvent(BattleEvent.MainEvent.Begun);
        base.enabled = true;
        this.m_queueActive = true;
        this.m_isUpdatingToNextAction = false;
        // The turn queue built in Init already holds the first character, so no rebuild is needed
        // here.
        this.StartNewTurn();
        this.DoTurn();
        GameManager.SocialManager.LoadingComplete();
        yield break;
    }

    public void SkipCurrentCharacterTurn()
    {
        this.AddAction(new BattleActionWait(this.currentCharacter));
    }

    /// <summary>
    /// Blocks a second turn change while one is pending through the 0.1 second delay.
    /// </summary>
    private void MoveNext()
    {
        if (!this.m_isUpdatingToNextAction)
        {
            this.m_isUpdatingToNextAction = true;
            this.CountActions();
            this.FinishTurn();
            this.DelayContinueTurn();
        }
    }

    private void DelayContinueTurn()
    {
        base.StartCoroutine(this.ContinueTurnDelay(0.1f));
    }

    private System.Collections.IEnumerator ContinueTurnDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        this.ContinueTurn();
        yield break;
    }

    private void ContinueTurn()
    {
        // Times consumed in FinishTurn change the order, so the queue is rebuilt before the next
        // character is read.
        this.m_turnQueueManager.UpdateTurnQueue();
        this.StartNewTurn();
        // Characters with IsActive true get the configured turn delay first; others start their
        // turn immediately.
        if (this.currentCharacter.IsActive)
        {
            this.DoDelayedTurn(GlobalSettings.Instance.battle.battleTurnDelay);
        }
        else
        {
            this.DoTurn();
        }
    }

    private void FinishTurn()
    {
        for (int i = 0; i < this.battleManager.characterManager.activeCharacters.Count; i++)
        {
            // Every active character, the current one included, is charged the time snapshotted
            // when this turn began.
            this.battleManager.characterManager.activeCharacters[i].ConsumeTime(this.m_currentTurn.TurnTime);
        }
        this.currentCharacter.FinishTurn();
        // previousCharacter only tracks characters whose IsActive is true.
        if (this.currentCharacter.IsActive)
        {
            this.previousCharacter = this.currentCharacter;
        }
    }

    private bool ContinueBattle()
    {
        // The end check is skipped while a queued action is marked RequiredBeforeEnd.
        if (this.CanEnd())
        {
            bool playersAlive = GameManager.BattleManager.characterManager.players.Exists((BattleCharacter x) => !x.IsDead);
            bool enemiesAlive = GameManager.BattleManager.characterManager.enemies.Exists((BattleCharacter x) => !x.IsDead);
            if (!playersAlive || !enemiesAlive)
            {
                // Victory needs living players, no living enemies and a non-empty enemy list.
                // Defeat needs no living players and no inactive players. Anything else is a Draw,
                // such as both sides dead with inactive players left.
                BattleResult result = BattleResult.Draw;
                if (playersAlive && !enemiesAlive && GameManager.BattleManager.characterManager.enemies.Count > 0)
                {
                    result = BattleResult.Victory;
                }
                else if (!playersAlive && GameManager.BattleManager.characterManager.inactivePlayers.Count <= 0)
                {
                    result = BattleResult.Defeat;
                }
                GameManager.BattleManager.EndBattle(result);
                // False tells the action queue not to schedule another step.
                return false;
            }
        }
        return true;
    }

    private bool CanEnd()
    {
        return this.m_battleActionQueue.CanEnd();
    }

    private void StartNewTurn()
    {
        this.m_currentTurn = new TurnManager.TurnInfo(this.m_turnQueueManager.GetCurrentCharacter());
    }

    private void DoDelayedTurn(float delay)
    {
        base.StartCoroutine(this.DelayTurn(delay));
    }

    private System.Collections.IEnumerator DelayTurn(float delay)
    {
        yield return new WaitForSeconds(delay);
        this.DoTurn();
        yield break;
    }

    private void DoTurn()
    {
        this.turnNumber++;
        // The action queue rejects a second ready action for a character that already has one
        // queued.
        this.AddAction(new BattleActionReadyCharacter(this.currentCharacter));
        if (this.OnReadyForTurnEvent != null)
        {
            this.OnReadyForTurnEvent(this.currentCharacter);
        }
        // Clearing the guard here lets the next drained queue start a new turn change.
        this.m_isUpdatingToNextAction = false;
    }

    private void CountActions()
    {
        // Only turns of player-side characters are counted, once on the battle manager and once
        // for each player character.
        if (this.currentCharacter.Side == BattleSide.Player)
        {
            GameManager.BattleManager.CountEnemyAction();
            for (int i = 0; i < GameManager.BattleManager.characterManager.players.Count; i++)
            {
                GameManager.BattleManager.characterManager.players[i].CountEnemyAction();
            }
        }
    }

    /// <summary>
    /// Unlike Reset, this keeps the queues and the player map.
    /// </summary>
    public void End()
    {
        this.OnReadyForTurnEvent = null;
        base.enabled = false;
        this.m_queueActive = false;
    }

    private void ReadyForTurn(BattleCharacter readyCharacter)
    {
    }

    public void ForceHumanVsHuman()
    {
        this.players = new Dictionary<BattleSide, IBattlePlayer>();
        this.players.Add(BattleSide.Player, GameManager.BattleManager.controls);
        this.players.Add(BattleSide.Enemy, GameManager.BattleManager.controls);
    }

    public void ForceHumanVsAI()
    {
        this.players = new Dictionary<BattleSide, IBattlePlayer>();
        this.players.Add(BattleSide.Player, GameManager.BattleManager.controls);
        this.players.Add(BattleSide.Enemy, this.currentEnemyAI);
    }

    /// <summary>
    /// Builds the action only; it is not enqueued.
    /// </summary>
    public BattleAction CreateChangeStanceAction(BattleCharacter character)
    {
        int newStance = BattleCharacter.GetOtherStance(character.gameCharacter.BattleStance);
        return new BattleActionChangeStance(character, newStance);
    }

    public void AddAction(BattleAction action)
    {
        this.m_battleActionQueue.AddAction(action);
    }

    private void Update()
    {
        if (this.m_queueActive && this.m_battleActionQueue != null)
        {
            this.m_battleActionQueue.Update();
        }
    }

    public bool CanDebugEndBattle()
    {
        return this.m_battleActionQueue.CanDebugEndBattle();
    }

    public void TimeOutCurrentAction()
    {
        this.m_battleActionQueue.TimeOutCurrentAction();
    }

    /// <summary>
    /// Drops both queues and the enemy AI, so Init must run again before another battle.
    /// </summary>
    public void Reset()
    {
        base.enabled = false;
        this.m_queueActive = false;
        this.m_turnQueueManager = null;
        this.m_battleActionQueue = null;
        this.turnNumber = 0;
        this.previousCharacter = null;
        this.OnReadyForTurnEvent = null;
        if (this.players != null)
        {
            this.players.Clear();
        }
        this.currentEnemyAI = null;
        this.m_currentTurn = null;
        this.m_isUpdatingToNextAction = false;
    }

    public void OnDebugTurnGUI()
    {
        if (this.m_turnQueueManager != null)
        {
            this.m_turnQueueManager.OnDebugGUI();
        }
        if (this.m_battleActionQueue != null)
        {
            this.m_battleActionQueue.OnDebugGUI();
        }
    }
}
