/*
 * A battle player that chooses every action through AIHeuristics; Init must run before DoTurn
 * because it creates the heuristics. On each turn it queues the fittest action for the current
 * state and then calls the handler passed to DoTurn.
 */
using UnityEngine;

public class MonsterPartyAI : IBattlePlayer
{
    BattleManager battleManager;
    AIHeuristics heuristics;
    TurnManager.TurnActionChosen OnActionChosenEvent;
    
    public MonsterPartyAI()
    {
    }
    
    public void Init()
    {
        heuristics = new AIHeuristics();
        heuristics.InitFitnessFunctions();
    }
    
    public void DoTurn(BattleCharacter readyCharacter, TurnManager.TurnActionChosen actionChosenHandler)
    {
        OnActionChosenEvent = actionChosenHandler;
        battleManager = GameManager.BattleManager;
        DoTurnSteps();
    }

    void DoTurnSteps()
    {
        BattleManager.BattleState state = battleManager.GetCurrentState();

        // The settings are swapped every turn, so one heuristics object serves whichever
        // character's turn it is.
        heuristics.aiSettings = state.currentCharacter.gameCharacter.character.aiSettings;

        BattleAction action = heuristics.ChooseFittestAction(state);

        battleManager.turnManager.AddAction(action);

        if (OnActionChosenEvent != null)
        {
            OnActionChosenEvent();
        }
    }
}
