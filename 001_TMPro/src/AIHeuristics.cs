/*
 * Chooses a battle AI's action for the current character by scoring candidate stance changes,
 * abilities and targets and picking one. The entry point is ChooseFittestAction(state). It asks
 * ChooseFittestMove for a stance switch scored by the weighted move heuristics, and
 * ChooseWeightedAbility for an ability picked by the character's program or by a random draw
 * weighted by aiWeight. Abilities that need a target are then given one, checked in this order:
 * aggro, program, random enemy, fittest target. InitFitnessFunctions must run before any scoring,
 * because GetTotalFitness reads the battleManager field and the weight dictionaries it fills. The
 * generic ChooseFittestAction<T> filters by sign, difficulty and randomness, and it edits both its
 * list and the fitness values.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIHeuristics
{
    /// <summary>
    /// The AI settings to use when calculating fitness.
    /// </summary>
    public AISettings aiSettings;

    /// <summary>
    /// The default AI settings to use, if one hasn't been passed in externally.
    /// </summary>
    public static AISettings defaultAISettings = new AISettings();

    /// <summary>
    /// Logs the action choices to the console.
    /// </summary>
    public static bool logToConsole = true;

    public float randomFitness = 1f;

    #region Fitness Chapters
    /// <summary>
    /// Returned by TargetFitness for a taunting target, so that target outscores any normal per-hit
    /// fitness.
    /// </summary>
    private const float goodFit = 9999f;
    /// <summary>
    /// Returned by GetAbilityFitness when an ability has no AI targets, which pulls down any stance
    /// or character total that includes it.
    /// </summary>
    private const float badFit = -9999f;
    #endregion Fitness Chapters

    #region Classes

    /// <summary>
    /// The fitness field is read by ChooseFittestAction&lt;T&gt;, which may overwrite it in place
    /// when randomness is applied, so a caller's objects do not keep their original scores.
    /// </summary>
    public abstract class FitnessAction
    {
        public float fitness;
        
        public virtual string GetFitnessLog()
        {
            return "No Fitness";
        }
    }

    public class FitnessWait : FitnessAction
    {
        public override string GetFitnessLog()
        {
            return "Waiting";
        }
    }

    public class FitnessMove : FitnessAction
    {
        public BattleCharacter character;
        /// <summary>
        /// Holds the stance value produced by BattleCharacter.GetOtherStance; ChooseFittestMove
        /// passes it to BattleActionChangeStance.
        /// </summary>
        public int move;

        public override string GetFitnessLog()
        {
            string messageFormat = "{0} fitness ({1}) = {2}";
            return string.Format(messageFormat, "Move", move, fitness);
        }
    }

    public class FitnessAbility : FitnessAction
    {
        public BattleCharacter character;
        public BaseAbility ability;

        public override string GetFitnessLog()
        {
            string messageFormat = "{0} fitness ({1}) = {2}";
            return string.Format(messageFormat, "Ability", ability, fitness);
        }
    }

    /// <summary>
    /// Has no acting character; target heuristics use state.currentCharacter for that role instead.
    /// </summary>
    public class FitnessTarget : FitnessAction
    {
        public BattleCharacter target;
        public BaseAbility ability;

        public override string GetFitnessLog()
        {
            string messageFormat = "{0} fitness ({1}) = {2}";
            return string.Format(messageFormat, "Target", target, fitness);
        }
    }
    #endregion Classes

    #region Delegates

    /// <summary>
    /// Returns a raw score that GetTotalFitness multiplies by the function's weight and adds to the
    /// total.
    /// </summary>
    public delegate float ActionFitness<T>(BattleManager.BattleState state, T action) where T : FitnessAction;

    public delegate bool ActionFilter(BattleManager.BattleState state, FitnessAction action);

    #endregion Delegates

    #region Fitness Instantiated Methods
    /// <summary>
    /// A dictionary of Move fitness functions, pointing to their weight.
    /// To add more move fitness functions, simply add a new entry in this list.
    /// </summary>
    public Dictionary<ActionFitness<FitnessMove>, float> moveFitnessFunctions;

    /// <summary>
    /// A dictionary of Ability fitness functions, pointing to their weight.
    /// To add more ability fitness functions, simply add a new entry in this list.
    /// </summary>
    public Dictionary<ActionFitness<FitnessAbility>, float> abilityFitnessFunctions;

    /// <summary>
    /// A dictionary of Target fitness functions, pointing to their weight
    /// To add more target fitness functions, simple add a new entry in this list.
    /// </summary>
    public Dictionary<ActionFitness<FitnessTarget>, float> targetFitnessFunctions;

    /// <summary>
    /// Assigned in InitFitnessFunctions; GetTotalFitness uses it to fetch the state passed to every
    /// heuristic.
    /// </summary>
    private BattleManager battleManager;
    /// <summary>
    /// Both predicates are created the first time they are needed and cached statically, so every
    /// instance shares them.
    /// </summary>
    private static System.Predicate<AbilityComponent> isDamageComponent;
    private static System.Predicate<AbilityComponent> isRestoreComponent;

    /// <summary>
    /// Also resets aiSettings to the static default, replacing any value assigned before this call.
    /// </summary>
    public void InitFitnessFunctions()
    {
        battleManager = GameManager.BattleManager;
        aiSettings = defaultAISettings;

        // Support heuristics weigh 1.2 against 1 for aggressive ones. Each of them returns -1 for
        // abilities on the other side, so the weighting tilts totals toward self-side abilities.
        moveFitnessFunctions = new Dictionary<ActionFitness<FitnessMove>, float>
        {
          { AggressiveMoveFitness , 1 },
          { SupportMoveFitness , 1.2f }
        };

        abilityFitnessFunctions = new Dictionary<ActionFitness<FitnessAbility>, float>
        {
          { AggressiveAbilityFitness , 1 },
          { SupportAbilityFitness , 1.2f }
        };

        // Aggro counts ten times as much as hit fitness. Example: a taunting target with aggro 3
        // scores 9999 + 30 = 10029.
        targetFitnessFunctions = new Dictionary<ActionFitness<FitnessTarget>, float>
        {
          { TargetFitness , 1 },
          { TargetAggroFitness, 10 }
        };
    }
    #endregion Fitness Instantiated Methods

    #region Ranking Player Methods

    /// <summary>
    /// Returns the living players in the order of state.players; no ordering by threat or fitness
    /// is applied.
    /// </summary>
    public List<BattleCharacter> GetEnemyRanking(BattleManager.BattleState state)
    {
        List<BattleCharacter> characterRanking = new List<BattleCharacter>();
        foreach (BattleCharacter player in state.players)
        {
            if (player.IsDead)
                continue;

            characterRanking.Add(player);
        }

        return characterRanking;
    }

    /// <summary>
    /// Uses the character's best stance-change score. Randomness is on by default in
    /// ChooseFittestAction&lt;T&gt;, so repeated calls can give different results.
    /// </summary>
    public float GetThreat(BattleManager.BattleState state, BattleCharacter character)
    {
        float characterHealth = character.CurrentHealth;

        BattleActionChangeStance bestMove = ChooseFittestMove(state, character);
        float characterFitness = bestMove != null ? bestMove.fitness : 0f;

        // Divides by health, so weaker characters score higher. Example: fitness 50 at 25 health
        // gives 2, while at 100 health it gives 0.5.
        float threat = characterFitness / characterHealth;
        return threat;
    }
    #endregion Ranking Player Methods

    #region Weighted Move Methods
    /// <summary>
    /// Returns a list of all possible moves the current character can make.
    /// </summary>
    public List<FitnessMove> GetPossibleMoves(BattleCharacter character)
    {
        List<FitnessMove> possibleMoves = new List<FitnessMove>();

        // cannot change stance (e.g. if Python is Gulping Nahraan)
        if (character.m_program != null && !character.m_program.CanChangeStance)
            return possibleMoves;

        // At most one candidate is produced, the switch to the other stance; its fitness is the
        // weighted sum of the move heuristics.
        if (character.gameCharacter.CanChangeStance)
        {
            int move = BattleCharacter.GetOtherStance(character.gameCharacter.BattleStance);
            FitnessMove possibleMove = new FitnessMove
            {
                character = character,
                move = move
            };
            possibleMove.fitness = GetTotalFitness<FitnessMove>(possibleMove, moveFitnessFunctions);

            possibleMoves.Add(possibleMove);
        }

        return possibleMoves;
    }
    #endregion Weighted Move Methods

    #region Weighted Ability Methods

    /// <summary>
    /// Get the number of turns since a given ability was used.
    /// </summary>
    public int GetTurnsSinceAbility(BattleCharacter character, BaseAbility ability)
    {
        // Walks the character's ability actions from newest to oldest and counts those passed
        // before reaching the given ability. Non-ability actions are not counted. If the ability
        // is never found, the result is the count of all ability actions in the history.
        List<BattleActionCharacter> actions = 
            GameManager.BattleManager.turnManager.m_battleActionQueue.GetHistoryForCharacter(character);
        // Reverses the returned list in place so that index 0 is the most recent action.
        actions.Reverse();

        int turns = 0;
        for (int i = 0; i < actions.Count; i++)
        {
            BattleActionAbility abilityAction = actions[i] as BattleActionAbility;
            if (abilityAction != null && abilityAction.ability != null)
            {
                // Example: newest-first abilities C, B, A, searching for A: C makes turns 1, B
                // makes turns 2, then A returns 2.
                if (abilityAction.ability == ability)
                    return turns;
                turns++;
            }
        }

        return turns;
    }

    /// <summary>
    /// Can an ability be used now, based on the last tiem it was used by this character
    /// and the ability min turns between actions setting?
    /// </summary>
    public bool AllowActionsBetweenMinTurns(BattleCharacter character, BaseAbility ability, AbilityInfoStat info)
    {
        // Example: minTurnsBetweenActions 2 with one other ability used since gives 1 < 2, so the
        // ability is blocked.
        if (GetTurnsSinceAbility(character, ability) < info.minTurnsBetweenActions)
            return false;

        return true;
    }
    
    /// <summary>
    /// Returns a list of all possible weighted abilities the target character can make.
    /// </summary>
    public List<FitnessAbility> GetWeightedAbilities(BattleManager.BattleState state, BattleCharacter character)
    {
        // The lottery used for ability choice. Candidates that are null, have no asset, are
        // special and blocked by the program, are still within their turn spacing, or would
        // self-damage at low health are dropped. Each remaining usable ability gets fitness
        // Random.value * aiWeight, so the heuristic functions play no part here.
        List<AbilityInfoStat> possibleAbilities = character.GetPossibleAbilities();

        List<FitnessAbility> fitnessList = new List<FitnessAbility>();

        foreach (AbilityInfoStat ability in possibleAbilities)
        {
            if (ability == null)
                continue;

            BaseAbility baseAbility = DatabaseLoader.Abilities.GetAsset(ability.ability);
            if (baseAbility == null)
                continue;

            // A program only restricts special abilities when one is attached; characters with no
            // program skip this check.
            if (character.m_program != null && baseAbility.IsSpecial && !character.m_program.CanUseSpecial)
                continue;

            if (!AllowActionsBetweenMinTurns(character, baseAbility, ability))
                continue;

            // don't self damage if lower than max hp - selfDamageLimit
            if (baseAbility.side == BaseAbility.TargetSide.Self)
            {
                List<AbilityComponent> components = baseAbility.components;
                if (isDamageComponent == null)
                    isDamageComponent = (AbilityComponent x) => { return x.m_statAttack.m_modifyStatType == BaseAbility.ModifyStatType.Damage; };
                AbilityComponent damageAbility = components.Find(isDamageComponent);
                // Skips self-targeted damage when the health ratio is at or below the limit.
                // Example: 30/100 = 0.3 with selfDamageLimit 0.5 is skipped.
                if (damageAbility != null &&
                    (float)character.CurrentHealth / (float)character.GetMaxHealth() <=
                    aiSettings.selfDamageLimit)
                    continue;
            }

            if (character.CanUse(baseAbility))
            {
                // The fitness lies between 0 and aiWeight. A zero weight gives 0, which
                // ChooseFittestAction<T> drops whenever other candidates remain.
                FitnessAbility weightedAbility = new FitnessAbility
                {
                    character = character,
                    ability = baseAbility,
                    fitness = Random.value * ability.aiWeight
                };

                fitnessList.Add(weightedAbility);
            }
        }

        return fitnessList;
    }

    /// <summary>
    /// Estimates how often weight A beats weight B under the same Random.value * weight draw used
    /// for abilities. Example: weights 2 and 1 give about 0.75 for A and 0.25 for B.
    /// </summary>
    public static void WeightTest(float aWeight, float bWeight)
    {
        int aCount = 0;
        int bCount = 0;

        // Run the weighted test 10,000 times
        for (int i = 0; i < 10000; i++)
        {
            float aTest = Random.value * aWeight;
            float bTest = Random.value * bWeight;

            // Ties count as wins for B.
            if (aTest > bTest)
            {
                aCount++;
            }
            else
            {
                bCount++;
            }
        }

        // Convert to a 0 - 1 range
        float aPercent = aCount / 10000f;
        float bPercent = bCount / 10000f;

        // Output the numbers
        Debug.LogFormat("AI Weight test: A: {0}  B: {1}", aPercent, bPercent);
    }

    /// <summary>
    /// Returns a list of all possible abilities the target character can make.
    /// </summary>
    public List<FitnessAbility> GetPossibleAbilities(BattleManager.BattleState state, BattleCharacter character)
    {
        // Unlike GetWeightedAbilities, applies no special, turn-spacing or self-damage filters,
        // and scores each ability with the weighted ability heuristics instead of a random draw.
        List<AbilityInfoStat> possibleAbilities = character.GetPossibleAbilities();

        List<FitnessAbility> fitnessList = new List<FitnessAbility>();

        foreach (AbilityInfoStat ability in possibleAbilities)
        {
            if (ability == null)
                continue;

            BaseAbility baseAbility = DatabaseLoader.Abilities.GetAsset(ability.ability);
            if (baseAbility == null)
                continue;

            if (character.CanUse(baseAbility))
            {
                FitnessAbility fitnessAbility = new FitnessAbility
                {
                    character = character,
                    ability = baseAbility
                };
                // Example: an enemy-side ability whose GetAbilityFitness is 40 gets 40 * 1 from
                // the aggressive heuristic plus -1 * 1.2 from the support heuristic, giving 38.8.
                fitnessAbility.fitness = GetTotalFitness<FitnessAbility>(fitnessAbility, abilityFitnessFunctions);

                fitnessList.Add(fitnessAbility);
            }
        }

        return fitnessList;
    }

    public List<FitnessTarget> GetPossibleTargets(BattleManager.BattleState state, BaseAbility ability)
    {
        return GetPossibleTargets(state, state.currentCharacter, ability);
    }

    public List<FitnessTarget> GetPossibleTargets(BattleManager.BattleState state, BattleCharacter character, BaseAbility ability)
    {
        // The overload taking only the state passes state.currentCharacter here.
        List<BattleCharacter> possibleTargets = AbilityManager.GetAITargets(ability, character); // This uses AI-specific logic to get all possible targets

        List<FitnessTarget> fitnessList = new List<FitnessTarget>();

        foreach (BattleCharacter target in possibleTargets)
        {
            FitnessTarget bestTarget = new FitnessTarget
            {
                ability = ability,
                target = target
            };
            // The heuristics receive battleManager's current state, not the state argument.
            // Targets whose weighted total is negative are dropped, while zero is kept.
            bestTarget.fitness = GetTotalFitness<FitnessTarget>(bestTarget, targetFitnessFunctions);

            // Add only those that are selectable
            if (bestTarget.fitness >= 0)
                fitnessList.Add(bestTarget);
        }

        return fitnessList;
    }

    /// <summary>
    /// Chooses the fittest action from the given list of possible actions.
    /// </summary>
    /// <returns>The fittest action.</returns>
    public FitnessAction ChooseFittestAction<T>(BattleManager.BattleState state, List<T> possibleActions, bool applyRandomness = true)
      where T : FitnessAction
    {
        // Removes entries from the caller's list and may rewrite their fitness values.
        if (possibleActions.Count == 0)
            return null;

        float maxFitness = Mathf.NegativeInfinity;
        float minFitness = Mathf.Infinity; // Used for calculating Randomness only
        T fittestAction = null;
        for (int i = 0; i < possibleActions.Count; i++)
        {
            T possibleAction = possibleActions[i];

            // While more than one entry remains, entries with zero or negative fitness are
            // removed. The last survivor is kept whatever its score. Example: [-1, -2] drops -1
            // and keeps -2.
            if (possibleActions.Count > 1 && possibleAction.fitness <= 0)
            {
                possibleActions.RemoveAt(i);
                i--;
                continue;
            }

            if (possibleAction.fitness > maxFitness)
            {
                maxFitness = possibleAction.fitness;
                fittestAction = possibleAction;
            }

            if (possibleAction.fitness < minFitness)
            {
                minFitness = possibleAction.fitness;
            }
        }

        if (possibleActions.Count == 0) // The AI has decided no action is suitable
        {
            return fittestAction;
        }

        // Keeps entries whose ratio to the best fitness is at or below difficulty, always leaving
        // at least one.
        float difficulty = aiSettings.difficulty;

        for (int i = 0; i < possibleActions.Count; i++)
        {
            // Use the difficulty multiplier to base the relative fitness of each actions to the fittest
            float relativeFitness = possibleActions[i].fitness / maxFitness;

            // Example with difficulty 0.8 and fitness [10, 5, 9]: the ratio 1 entry is removed,
            // 0.5 is kept and 0.9 is removed, leaving 5. At difficulty 1 or above nothing is
            // removed, because no ratio exceeds 1.
            if (possibleActions.Count > 1 && relativeFitness > difficulty)
            {
                possibleActions.RemoveAt(i);
                i--;
            }
        }
        
        if (applyRandomness && aiSettings.randomness > 0.0f)
        {
            // Shuffling changes which of several equal scores wins, because the final search keeps
            // the first maximum it sees.
            FoMUtility.Shuffle<T>(possibleActions);

            foreach (T possibleAction in possibleActions)
            {
                // Uses the min and max from the first pass, taken before the difficulty filter
                // ran.
                possibleAction.fitness = ApplyRandomFitness(possibleAction.fitness, minFitness, maxFitness);
            }
        }

        // Redo the search for maxFitness because we either removed some or randomised some
        maxFitness = Mathf.NegativeInfinity;
        fittestAction = null;
        // Strict comparison keeps the earliest of equal maxima.
        foreach (T possibleAction in possibleActions)
        {
            if (possibleAction.fitness > maxFitness)
            {
                maxFitness = possibleAction.fitness;
                fittestAction = possibleAction;
            }
        }

        return fittestAction;
    }

    /// <summary>
    /// Chooses the fittest action for the current character: a stance change,
    /// an ability, or waiting if neither is available.
    /// </summary>
    public BattleAction ChooseFittestAction(BattleManager.BattleState state)
    {
        // At 0, the move beats a chosen ability only when the move's fitness is positive and the
        // ability's fitness is zero or less.
        float specialWeightMultiplier = 0;

        BattleCharacter character = state.currentCharacter;
        BattleActionChangeStance fittestMove = ChooseFittestMove(state);
        BattleActionAbilityReady fittestWeightedAbility = ChooseWeightedAbility(state);

        if (fittestWeightedAbility != null)
        {
            if (fittestMove != null && character.m_program == null)
            {
                // Prevent chatacters from fleeing if they are Forced into current stance (e.g. if Python is Gulping Nahraan forever)
                GameStance forcedStance = character.gameCharacter.GetForcedStance();
                // For characters without a program, a forced stance that differs from the current
                // one makes the stance change win over any ability.
                if (forcedStance != null && forcedStance != character.gameCharacter.Stance)
                    return fittestMove;

                if (fittestMove.fitness > 0 && fittestWeightedAbility.fitness <= fittestMove.fitness * specialWeightMultiplier)
                    return fittestMove;
            }

            return fittestWeightedAbility;
        }
        // Reached only when no ability could be prepared, including when an ability that needs a
        // target found none.
        if (fittestMove != null)
        {
            return fittestMove;
        }

        // If nothing else, wait
        return new BattleActionWait(state.currentCharacter);
    }

    public BattleActionChangeStance ChooseFittestMove(BattleManager.BattleState state)
    {
        return ChooseFittestMove(state, state.currentCharacter);
    }

    /// <summary>
    /// Converts the winning FitnessMove into a stance-change action for the given character, or
    /// returns null when no move is possible.
    /// </summary>
    private BattleActionChangeStance ChooseFittestMove(BattleManager.BattleState state, BattleCharacter character)
    {
        List<FitnessMove> possibleMoves = GetPossibleMoves(character);

        FitnessMove fittestMove = ChooseFittestAction<FitnessMove>(state, possibleMoves) as FitnessMove;

        if (fittestMove != null)
        {
            return new BattleActionChangeStance(character, fittestMove.move);
        }

        return null;
    }

    public BattleActionAbilityReady ChooseWeightedAbility(BattleManager.BattleState state)
    {
        return ChooseWeightedAbility(state, state.currentCharacter);
    }

    /// <summary>
    /// A program's own choice takes priority. The weighted lottery is used only when there is no
    /// program or the program returns null.
    /// </summary>
    private BattleActionAbilityReady ChooseWeightedAbility(BattleManager.BattleState state, BattleCharacter character)
    {
        FitnessAbility fittestWeightedAbility = null;
        BattleActionAbilityReady fittestAbilityReady = null;
        AIProgramInstance m_program = character.m_program;

        if (m_program != null)
        {
            fittestWeightedAbility = m_program.ChooseAbility(state);
        }

        if (fittestWeightedAbility == null)
        {
            List<FitnessAbility> possibleAbilities =
              GetWeightedAbilities(state, character);

            // Randomness is off here because the lottery fitness is already random.
            fittestWeightedAbility = ChooseFittestAction<FitnessAbility>(state, possibleAbilities, false) as FitnessAbility;
        }

        if (fittestWeightedAbility != null)
        {
            // Target lookup order is aggro, then the program's choice, then a uniform random pick
            // for enemy-side abilities or the fittest target for the others.
            if (fittestWeightedAbility.ability.RequiresTarget)
            {
                FitnessTarget fittestTarget = null;

                // Attempt to use aggro
                fittestTarget = ChooseAggroTarget(state, fittestWeightedAbility.ability);

                // If we haven't found an aggro target, try a normal target
                if (fittestTarget == null)
                {
                    if (m_program != null)
                    {
                        fittestTarget = m_program.ChooseTarget(state, fittestWeightedAbility.ability);
                    }

                    if (fittestTarget == null)
                    {
                        if (fittestWeightedAbility.ability.side == BaseAbility.TargetSide.Enemy)
                            fittestTarget = ChooseRandomTarget(state, fittestWeightedAbility.ability);
                        else
                            fittestTarget = ChooseFittestTarget(state, fittestWeightedAbility.ability);
                    }
                }

                if (fittestTarget != null)
                {
                    fittestAbilityReady = new BattleActionAbilityReady(character, fittestWeightedAbility.ability, fittestTarget.target);
                    // The fitness is carried over so ChooseFittestAction(state) can compare it
                    // with the move's fitness.
                    fittestAbilityReady.fitness = fittestWeightedAbility.fitness;
                    return fittestAbilityReady;
                }

                // No target - abort ability
            }
            else
            {
                fittestAbilityReady = new BattleActionAbilityReady(character, fittestWeightedAbility.ability);
                fittestAbilityReady.fitness = fittestWeightedAbility.fitness;
                return fittestAbilityReady;
            }
        }

        // A null result makes the caller fall back to a stance change or to waiting.
        return null;
    }
    
    /// <summary>
    /// Runs the target list through the full filter, so difficulty and randomness affect which
    /// target wins.
    /// </summary>
    private FitnessTarget ChooseFittestTarget(BattleManager.BattleState state, BaseAbility ability)
    {
        List<FitnessTarget> possibleTargets = GetPossibleTargets(state, ability);
        FitnessTarget fittestTarget = ChooseFittestAction<FitnessTarget>(state, possibleTargets) as FitnessTarget;

        return fittestTarget;
    }

    private FitnessTarget ChooseRandomTarget(BattleManager.BattleState state, BaseAbility ability)
    {
        List<FitnessTarget> possibleTargets = GetPossibleTargets(state, ability);

        if (possibleTargets.Count > 0)
        {
            // Random.Range with integer bounds excludes the upper bound, so every index in the
            // list is possible.
            int randomIndex = Random.Range(0, possibleTargets.Count);
            return possibleTargets[randomIndex];
        }

        return null;
    }

    /// <summary>
    /// Returns the first target, in GetPossibleTargets order, that has positive aggro affinity in
    /// either direction.
    /// </summary>
    private FitnessTarget ChooseAggroTarget(BattleManager.BattleState state, BaseAbility ability)
    {
        BattleCharacter currentCharacter = state.currentCharacter;
        List<FitnessTarget> possibleTargets = GetPossibleTargets(state, ability);

        for (int i = 0; i < possibleTargets.Count; i++)
        {
            BattleCharacter target = possibleTargets[i].target;
            // Checks affinity from the target toward the current character first. The reverse
            // direction is checked only when this is exactly zero, so a negative value here also
            // skips it.
            int aggroAffinity = currentCharacter.GetCharacterAffinity(target, currentCharacter, Stats.CharacterAffinity.Types.Aggro);
            if(aggroAffinity == 0)
            {
                aggroAffinity = currentCharacter.GetCharacterAffinity(currentCharacter, target, Stats.CharacterAffinity.Types.Aggro);
            }

            if(aggroAffinity > 0)
            {
                return possibleTargets[i];
            }
        }

        return null;
    }

    #endregion Weighted Ability Methods

    #region Fitness Evaluation
        
    public float GetTotalFitness<T>(T action, Dictionary<ActionFitness<T>, float> functions)
      where T : FitnessAction
    {
        // Needs InitFitnessFunctions to have set battleManager. An empty dictionary gives 0.
        BattleManager.BattleState state = battleManager.GetCurrentState();

        float fitness = 0;
        foreach (ActionFitness<T> function in functions.Keys)
        {
            float weight = functions[function];
            // Each heuristic's score is scaled by its weight and added. Example: TargetFitness 20
            // * 1 plus aggro 2 * 10 gives 40.
            fitness += function(state, action) * weight;
        }

        return fitness;
    }

    #region Randomisation

    #endregion Randomisation

    /// <summary>
    /// Applies a random fitness weighting to the specified fitness,
    /// but takes into account the minFitness and maxFitness available.
    /// </summary>
    public float ApplyRandomFitness(float fitness, float minFitness, float maxFitness)
    {
        // Example: min 2, max 10 and randomness 0.25 give a range of 8 * 0.25 = 2, so the fitness
        // moves by up to 2 either way.
        float fitnessRange = maxFitness - minFitness;

        // We base the randomness on the max range of fitness, in case we
        // are are using a highly negative minfitness, in which case
        // the ratio maybe be increased too much randomly
        fitnessRange *= aiSettings.randomness;

        // Random.value is in [0, 1] inclusive, so this spans -1 to +1 inclusive.
        float randomValue = (Random.value - 0.5f) * 2f; // -1 to +1
        fitness += fitnessRange * randomValue;

        return fitness;
    }
    #endregion Randomisation

    #region Heuristic Functions

    #region Move

    /// <summary>
    /// Scores switching to a stance by summing GetAbilityFitness over that stance's enemy-side
    /// abilities. Each of them with no AI targets contributes -9999.
    /// </summary>
    public float AggressiveMoveFitness(BattleManager.BattleState state, FitnessMove action)
    {
        int move = action.move;
        List<AbilityInfoStat> possibleStanceAbilities = action.character.GetStanceAbilities(move);

        float totalFitness = 0;
        foreach (AbilityInfoStat info in possibleStanceAbilities)
        {
            if (info == null)
                continue;

            BaseAbility baseAbility = DatabaseLoader.Abilities.GetAsset(info.ability);

            // Only enemy-side abilities count here; self-side ones are scored by
            // SupportMoveFitness.
            if (baseAbility.side != BaseAbility.TargetSide.Enemy)
                continue;

            totalFitness += GetAbilityFitness(baseAbility, action.character);
        }
        
        return totalFitness;
    }

    /// <summary>
    /// Returns -1 for abilities that are not enemy-side, so the weighted sum penalises them
    /// slightly instead of skipping them.
    /// </summary>
    public float AggressiveAbilityFitness(BattleManager.BattleState state, FitnessAbility action)
    {
        if (action.ability.side != BaseAbility.TargetSide.Enemy)
            return -1;

        return GetAbilityFitness(action.ability, action.character);
    }

    /// <summary>
    /// Mirrors AggressiveMoveFitness for self-side abilities of the stance, and its result is
    /// weighted 1.2.
    /// </summary>
    public float SupportMoveFitness(BattleManager.BattleState state, FitnessMove action)
    {
        int move = action.move;
        List<AbilityInfoStat> possibleStanceAbilities = action.character.GetStanceAbilities(move);

        float totalFitness = 0;
        foreach (AbilityInfoStat info in possibleStanceAbilities)
        {
            if (info == null)
                continue;

            BaseAbility baseAbility = DatabaseLoader.Abilities.GetAsset(info.ability);

            if (baseAbility.side != BaseAbility.TargetSide.Self)
                continue;

            totalFitness += GetAbilityFitness(baseAbility, action.character);
        }

        return totalFitness;
    }

    /// <summary>
    /// Returns -1 for abilities that are not self-side.
    /// </summary>
    public float SupportAbilityFitness(BattleManager.BattleState state, FitnessAbility action)
    {
        if (action.ability.side != BaseAbility.TargetSide.Self)
            return -1;

        return GetAbilityFitness(action.ability, action.character);
    }
    #endregion Move

    #region Target

    /// <summary>
    /// A taunting target gets goodFit. Otherwise the score is the ability's hit fitness on that
    /// single target.
    /// </summary>
    public float TargetFitness(BattleManager.BattleState state, FitnessTarget action)
    {
        // Obey taunt/decoy status
        if (action.target.gameCharacter.statuses.ContainsTag(BaseStatus.StatusTag.Taunting))
            return goodFit;

        List<BattleCharacter> target = new List<BattleCharacter>();
        target.Add(action.target);

        return GetPathFitness(action.ability, target);
    }

    /// <summary>
    /// Uses the same argument order as the first lookup in ChooseAggroTarget. The raw affinity is
    /// returned and then weighted 10 in GetTotalFitness.
    /// </summary>
    public float TargetAggroFitness(BattleManager.BattleState state, FitnessTarget action)
    {
        BattleCharacter currentCharacter = state.currentCharacter;
        int aggroStat = currentCharacter.GetCharacterAffinity(action.target, currentCharacter, Stats.CharacterAffinity.Types.Aggro);

        return aggroStat;
    }
    #endregion Target

    #region Static

    #region Character Methods
    /// <summary>
    /// Scores an ability over every target AbilityManager.GetAITargets yields for the source, or
    /// badFit when there are none.
    /// </summary>
    public static float GetAbilityFitness(BaseAbility ability, BattleCharacter source)
    {
        List<BattleCharacter> hits = AbilityManager.GetAITargets(ability, source);

        if (hits.Count > 0)
        {
            return GetPathFitness(ability, hits);
        }
     
        return badFit;
    }

    /// <summary>
    /// Adds the per-hit fitness of each character hit; an empty list gives 0.
    /// </summary>
    public static float GetPathFitness(BaseAbility ability, List<BattleCharacter> hits)
    {
        float fitness = 0;
        for (int i = 0; i < hits.Count; i++)
        {
            fitness += GetHitFitness(ability, hits[i]);
        }

        return fitness;
    }

    /// <summary>
    /// Starts from the ability's TotalPower. Restore abilities add healing fitness, and status
    /// abilities without restore add status fitness; restore wins when both apply.
    /// </summary>
    public static float GetHitFitness(BaseAbility ability, BattleCharacter characterHit)
    {
        // Base fitness on the total power, plus healing or status fitness
        int totalPower = ability.TotalPower;

        List<AbilityComponent> components = ability.components;
        if (isRestoreComponent == null)
            isRestoreComponent = (AbilityComponent x) => { return x.DoesRestore; };
        bool doesRestore = components.Find(isRestoreComponent) != null;

        List<int> statusIDs = ability.GetAllStatusIDs();
        bool hasStatus = statusIDs.Count > 0;

        // Heal or do damage
        if (doesRestore)
        { 
            // The bonus is floored to an integer before it is added, because totalPower is an int.
            totalPower += Mathf.FloorToInt(GetHealingFitness(ability, characterHit, totalPower));
        }
        else if (hasStatus)
        {
            totalPower += Mathf.FloorToInt(GetStatusFitness(ability, characterHit, totalPower));
        }

        return totalPower;
    }

    public static float GetHealingFitness(BaseAbility ability, BattleCharacter characterHit, int damage)
    {
        // The missing health of the target; this is zero at full health.
        int maxRecoverableDamage = characterHit.GetMaxHealth() - characterHit.CurrentHealth;

        // maxstat, potency and missing damage are different things, because our healing may be higher or lower than
        // the target's damage, or our healing would heal more than is available for healing
        int realDamage = Mathf.Min(damage, maxRecoverableDamage);

        // Protects against divide by zero on full health
        maxRecoverableDamage = Mathf.Clamp(maxRecoverableDamage, 1, int.MaxValue);

        // Fitness is proportional to power but exponentially fitter for lower health targets.
        // Multiply by 2 to prevent low healing
        float healthFactor = 1 - realDamage / maxRecoverableDamage;

        // Example: power 20 on a target missing 50 health gives realDamage 20; at full health
        // realDamage is 0, so the result is 0.
        return Mathf.FloorToInt(realDamage * (healthFactor * 2));
    }

    /// <summary>
    /// Returns 0 when the ability applies no statuses or when the target already has any one of
    /// them. Otherwise it returns the ability's power, raised to at least 10, times the total
    /// activation count of its statuses.
    /// </summary>
    public static float GetStatusFitness(BaseAbility ability, BattleCharacter characterHit, int damage)
    {
        List<int> statusIDs = ability.GetAllStatusIDs();
        if (statusIDs.Count <= 0)
        { return 0; }

        // Example: power 4 with two statuses of 3 and 2 activations gives max(4, 10) * 5 = 50.
        float statusFitness = Mathf.Max(damage, 10);

        // Favour status attacks on target
        bool hasStatus = characterHit.gameCharacter.statuses.ContainsAny(statusIDs);

        // Weight by the total number of status activations
        if (!hasStatus)
        {
            int totalActivations = 0;
            foreach (int statusID in statusIDs)
            {
                ActiveStatus status = DatabaseLoader.ActiveStatuses.GetAsset(statusID);
                totalActivations += status.endConditionSystem.m_numberOfActivations;
            }

            statusFitness *= totalActivations;
        }
        // Don't reapply a status the target already has
        else
        {
            return 0;
        }

        return statusFitness;
    }

    /// <summary>
    /// Sums GetAbilityFitness over every possible ability regardless of side. Each ability with no
    /// AI targets adds -9999.
    /// </summary>
    public static float GetCharacterFitness(BattleCharacter character)
    {
        List<AbilityInfoStat> possibleAbilities = character.GetPossibleAbilities();


        float fitness = 0;
        foreach (AbilityInfoStat ability in possibleAbilities)
        {
            if (ability == null)
                continue;

            BaseAbility baseAbility = DatabaseLoader.Abilities.GetAsset(ability.ability);

            fitness += GetAbilityFitness(baseAbility, character);
        }

        return fitness;
    }
    #endregion Character Methods

    #endregion Static
    #endregion Heuristic Functions
}
