using UnityEngine;
using Xunit;

// J9: a battle the party flees ends as a draw; a lost one opens the death menu.
public class BattleEndTests
{
    // On the player's turn the party flees as the battle controls' Flee does; the battle ends as a
    // draw, counted as a flee, and the game plays on in the level.
    [Fact]
    public void AFledBattleIsCountedAsAFleeAndTheGamePlaysOn()
    {
        BattleTests.BattleData();
        using (var run = new GameRun())
        {
            BattleTests.StartBattle(run);
            TurnManager turns = GameManager.BattleManager.turnManager;
            bool fled = false;
            turns.OnReadyForTurnEvent += character =>
            {
                if (fled || character.Side != BattleSide.Player) return;
                fled = true;
                turns.AddAction(new BattleActionFlee(character, AbilityFlee.FleeType.Feign_Death));
            };
            EngineLoop.Step(600);

            Assert.Equal(1, GameManager.StatisticsManager.GlobalStats.TotalFlees);
            Assert.Equal(0, GameManager.StatisticsManager.GlobalStats.TotalVictories);
            Assert.False(GameManager.BattleManager.IsBattleActive());
            Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentGameState);
            Assert.True(GameScene.InLevel());
            Assert.Empty(run.Exceptions);
        }
    }

    // A lost battle is counted as a defeat and opens the death menu.
    [Fact]
    public void ALostBattleOpensTheDeathMenu()
    {
        BattleTests.BattleData();
        using (var run = new GameRun())
        {
            BattleTests.StartBattle(run);

            GameManager.BattleManager.EndBattle(BattleResult.Defeat);
            EngineLoop.Step(300);

            Assert.Equal(1, GameManager.StatisticsManager.GlobalStats.TotalDefeats);
            Assert.Equal(MenuID.Death, GameManager.GUIManager.CurrentMenu.ID);
            Assert.NotNull(Object.FindObjectOfType<DeathMenu>());
            Assert.Empty(run.Exceptions);
        }
    }
}
