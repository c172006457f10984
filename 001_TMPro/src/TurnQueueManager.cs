/*
 * Works out battle turn order from each character's turn-queue time. Init sets starting times by
 * initiative context, shifts them so the earliest is zero, then builds the queues. Each character
 * contributes a run of future turns spaced by its delta time. Merged and sorted, these runs form a
 * full real queue, whose head is the current character, and a visual queue of active characters
 * cut to the display length.
 */
using System;
using UnityEngine;

public class TurnQueueManager
{
    public enum BattleInitialiseContext
    {
        Standard,
        SneakAttack,
        Ambushed,
        NonRandom
    }

    /// <summary>
    /// Pairs a character with an action cost whose scaled delta time is added to that character's
    /// start time when a queue is computed.
    /// </summary>
    public struct TurnQueueCharacterDelay
    {
        public BattleCharacter m_character;

        public BattleAction.ActionCost m_delay;

        public TurnQueueCharacterDelay(BattleCharacter character, BattleAction.ActionCost delay)
        {
            this.m_character = character;
            this.m_delay = delay;
        }
    }

    private TurnQueue m_turnQueue;

    private TurnQueue m_visualQueue;

    public TurnQueueManager()
    {
        this.m_turnQueue = new TurnQueue();
        this.m_visualQueue = new TurnQueue();
    }

    public void UpdateTurnQueue()
    {
        // Both queues are rebuilt with no extra costs.
        this.m_turnQueue = this.ComputeTurnQueue(false, new TurnQueueManager.TurnQueueCharacterDelay[0]);
        this.m_visualQueue = this.ComputeTurnQueue(true, new TurnQueueManager.TurnQueueCharacterDelay[0]);
    }

    public TurnQueue ComputeTurnQueue(bool visual, params TurnQueueManager.TurnQueueCharacterDelay[] timeCosts)
    {
        TurnQueue turnQueue = new TurnQueue();
        System.Collections.Generic.List<BattleCharacter> activeCharacters = GameManager.BattleManager.characterManager.activeCharacters;
        for (int i = 0; i < activeCharacters.Count; i++)
        {
            // The real queue includes every character in activeCharacters; the visual one skips
            // those whose IsActive is false.
            if ((visual && activeCharacters[i].IsActive) || !visual)
            {
                TurnQueue characterQueue = this.ComputeTurnQueueForCharacter(activeCharacters[i], timeCosts);
                turnQueue.AddTurnQueue(characterQueue);
            }
        }
        turnQueue.SortTurnSequence();
        if (visual)
        {
            // Clamped after sorting, so the earliest entries are kept.
            turnQueue.ClampToLength(GlobalSettings.Instance.battle.m_visualQueueLength);
        }
        return turnQueue;
    }

    private TurnQueue ComputeTurnQueueForCharacter(BattleCharacter character, params TurnQueueManager.TurnQueueCharacterDelay[] timeCosts)
    {
        TurnQueue turnQueue = new TurnQueue();
        float startTime = character.GetCurrentTurnQueueTime();
        startTime += this.GetTimeCostOffset(character, timeCosts);
        int visualQueueLength = GlobalSettings.Instance.battle.m_visualQueueLength;
        // Each character gets m_visualQueueLength entries, even in the real queue. For example,
        // start time 1 and spacing 2 give 1, 3, 5 and so on.
        for (int i = 0; i < visualQueueLength; i++)
        {
            // Spacing is the character's delta time times the Normal cost factor.
            float time = startTime + this.GetTurnQueueDeltaTime(character, BattleAction.ActionCost.Normal) * (float)i;
            turnQueue.AddEntryToTurnQueue(time, character);
        }
        return turnQueue;
    }

    private BattleAction.ActionCost GetActionCost(BattleCharacter character, TurnQueueManager.TurnQueueCharacterDelay[] timeCosts)
    {
        for (int i = 0; i < timeCosts.Length; i++)
        {
            if (character == timeCosts[i].m_character)
            {
                return timeCosts[i].m_delay;
            }
        }
        return BattleAction.ActionCost.Non;
    }

    private float GetTimeCostOffset(BattleCharacter character, TurnQueueManager.TurnQueueCharacterDelay[] characters)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            if (character == characters[i].m_character)
            {
                // Only the first matching entry for a character counts; characters without an
                // entry get no offset.
                return character.GetTurnQueueDeltaTime(false) * GlobalSettings.Instance.battle.m_actionSettings.GetCost(characters[i].m_delay);
            }
        }
        return 0f;
    }

    private float GetTurnQueueDeltaTime(BattleCharacter character, BattleAction.ActionCost cost)
    {
        return character.GetTurnQueueDeltaTime(false) * GlobalSettings.Instance.battle.m_actionSettings.GetCost(cost);
    }

    private void ComputeBattleInitiative(TurnQueueManager.BattleInitialiseContext battleInit)
    {
        switch (battleInit)
        {
            case TurnQueueManager.BattleInitialiseContext.SneakAttack:
                this.ApplySneakAttackInitiative();
                break;
            case TurnQueueManager.BattleInitialiseContext.Ambushed:
                this.ApplyAmbushedInitiative();
                break;
            case TurnQueueManager.BattleInitialiseContext.NonRandom:
                this.ApplyNonRandomInitiative();
                break;
            default:
                // Standard and any other unlisted context use random initiative.
                this.ApplyStandardRandomInitiative();
                break;
        }
    }

    private void ApplyNonRandomInitiative()
    {
        System.Collections.Generic.List<BattleCharacter> activeCharacters = GameManager.BattleManager.characterManager.activeCharacters;
        for (int i = 0; i < activeCharacters.Count; i++)
        {
            BattleCharacter battleCharacter = activeCharacters[i];
            // Each start time is the character's own delta time, with no randomness.
            battleCharacter.SetInitialQueueTime(battleCharacter.GetTurnQueueDeltaTime(true));
        }
    }

    private void ApplyStandardRandomInitiative()
    {
        System.Collections.Generic.List<BattleCharacter> activeCharacters = GameManager.BattleManager.characterManager.activeCharacters;
        for (int i = 0; i < activeCharacters.Count; i++)
        {
            BattleCharacter battleCharacter = activeCharacters[i];
            // Random.value lies in [0, 1], so each start time falls between zero and the
            // character's delta time.
            battleCharacter.SetInitialQueueTime(battleCharacter.GetTurnQueueDeltaTime(true) * UnityEngine.Random.value);
        }
    }

    private void ApplyAmbushedInitiative()
    {
        this.ApplyStandardRandomInitiative();
        System.Collections.Generic.List<BattleCharacter> enemies = GameManager.BattleManager.characterManager.enemies;
        System.Collections.Generic.List<BattleCharacter> players = GameManager.BattleManager.characterManager.players;
        this.ApplyTimeAdvantage(enemies, players);
    }

    private void ApplySneakAttackInitiative()
    {
        this.ApplyStandardRandomInitiative();
        System.Collections.Generic.List<BattleCharacter> enemies = GameManager.BattleManager.characterManager.enemies;
        System.Collections.Generic.List<BattleCharacter> players = GameManager.BattleManager.characterManager.players;
        this.ApplyTimeAdvantage(players, enemies);
    }

    /// <summary>
    /// Gives each advantaged character a random time from zero up to just below the earliest
    /// unfavoured time. For a non-negative earliest time this puts all of them first; an earliest
    /// time of 3 gives times in [0, 3 − 1e-8].
    /// </summary>
    private void ApplyTimeAdvantage(System.Collections.Generic.List<BattleCharacter> advantaged, System.Collections.Generic.List<BattleCharacter> unfavoured)
    {
        float earliestTime = float.MaxValue;
        for (int i = 0; i < unfavoured.Count; i++)
        {
            float currentTurnQueueTime = unfavoured[i].GetCurrentTurnQueueTime();
            if (currentTurnQueueTime < earliestTime)
            {
                earliestTime = currentTurnQueueTime;
            }
        }
        // The margin keeps advantaged times below the earliest unfavoured one even when
        // Random.value is 1.
        float margin = 1E-08f;
        float startLimit = earliestTime - margin;
        for (int j = 0; j < advantaged.Count; j++)
        {
            float time = startLimit * UnityEngine.Random.value;
            advantaged[j].SetInitialQueueTime(time);
        }
    }

    public void Init(TurnQueueManager.BattleInitialiseContext battleInit)
    {
        // Order matters: normalizing needs the initiative times, and the queues need the
        // normalized times.
        this.ComputeBattleInitiative(battleInit);
        this.NormalizeCharactersTime();
        this.UpdateTurnQueue();
    }

    private void NormalizeCharactersTime()
    {
        System.Collections.Generic.List<BattleCharacter> activeCharacters = GameManager.BattleManager.characterManager.activeCharacters;
        float earliestTime = float.MaxValue;
        for (int i = 0; i < activeCharacters.Count; i++)
        {
            float currentTurnQueueTime = activeCharacters[i].GetCurrentTurnQueueTime();
            if (currentTurnQueueTime < earliestTime)
            {
                earliestTime = currentTurnQueueTime;
            }
        }
        // For example, times 2.5, 4 and 7 become 0, 1.5 and 4.5. When the earliest time is zero or
        // below, times are left unchanged.
        if (earliestTime > 0f)
        {
            for (int j = 0; j < activeCharacters.Count; j++)
            {
                activeCharacters[j].SetInitialQueueTime(activeCharacters[j].GetCurrentTurnQueueTime() - earliestTime);
            }
        }
    }

    public TurnQueue GetVisualQueue()
    {
        return this.m_visualQueue;
    }

    /// <summary>
    /// Head of the sorted real queue, which is the entry with the smallest time.
    /// </summary>
    public BattleCharacter GetCurrentCharacter()
    {
        return this.m_turnQueue[0].m_character;
    }

    /// <summary>
    /// Second entry of the real queue; this can be the current character again when its next turn
    /// comes before anyone else's.
    /// </summary>
    public BattleCharacter GetNextCharacter()
    {
        return this.m_turnQueue[1].m_character;
    }

    public void OnDebugGUI()
    {
        GUILayout.BeginVertical(new GUILayoutOption[0]);
        GUILayout.Label("Real Queue", new GUILayoutOption[0]);
        this.m_turnQueue.OnDebugGUI();
        GUILayout.EndVertical();
        GUILayout.BeginVertical(new GUILayoutOption[0]);
        GUILayout.Label("Visual Queue", new GUILayoutOption[0]);
        this.m_visualQueue.OnDebugGUI();
        GUILayout.EndVertical();
    }
}
