using UnityEngine;
using Xunit;

// J9: a battle the party flees ends as a draw; a lost one opens the death menu.
public class BattleEndTests
{
    // Runs frames until the party's turn has come (at most limit frames).
    static void UntilThePartysTurn(int limit = 600)
    {
        for (int frame = 0; frame < limit && !(GameManager.BattleManager.IsBattleActive() && GameManager.BattleManager.turnManager.currentCharacter.Side == BattleSide.Player); frame++)
            EngineLoop.Step();
        EngineLoop.Step(30);
    }

    // On the party's turn the player opens the utilities (Right), picks the flee (Action's slot)
    // and confirms it; the battle ends as a draw, counted as a flee, and the game plays on in the
    // level.
    [Fact]
    public void APartyFleeingWithThePlayersButtonsIsCountedAsAFleeAndTheGamePlaysOn()
    {
        TestGame.Fight();
        using (var run = new GameRun())
        {
            BattleTests.StartBattle(run);
            UntilThePartysTurn();
            TestGame.Press(InputManager.ButtonType.Right);
            TestGame.Press(InputManager.ButtonType.Action);
            TestGame.Press(InputManager.ButtonType.Action);
            EngineLoop.Step(600);

            Assert.Equal(1, GameManager.StatisticsManager.GlobalStats.TotalFlees);
            Assert.Equal(0, GameManager.StatisticsManager.GlobalStats.TotalVictories);
            Assert.False(GameManager.BattleManager.IsBattleActive());
            Assert.True(GameScene.InLevel());
            Assert.Empty(run.Exceptions);
        }
    }

    // The party waits (Right, then Cancel's slot, twice) until the enemy's maul has felled it; the
    // defeat is counted and the death menu opens; its Return (Action, with no save to continue
    // from) takes the game to the title menu.
    [Fact]
    public void ALostBattleOpensTheDeathMenuWhoseReturnReachesTheTitleMenu()
    {
        TestGame.Fight();
        using (var run = new GameRun())
        {
            BattleTests.StartBattle(run, TestGame.DoomPartyID);
            for (int turn = 0; turn < 5 && GameManager.BattleManager.IsBattleActive(); turn++)
            {
                UntilThePartysTurn();
                TestGame.Press(InputManager.ButtonType.Right);
                TestGame.Press(InputManager.ButtonType.Cancel);
                TestGame.Press(InputManager.ButtonType.Cancel);
            }
            EngineLoop.Step(600);

            Assert.Equal(1, GameManager.StatisticsManager.GlobalStats.TotalDefeats);
            Assert.Equal(MenuID.Death, GameManager.GUIManager.CurrentMenu.ID);
            TestGame.Press(InputManager.ButtonType.Action);
            for (int frame = 0; frame < 600 && !GameScene.TitleMenuOpen(); frame++) EngineLoop.Step();
            Assert.True(GameScene.TitleMenuOpen());
            Assert.Empty(run.Exceptions);
        }
    }
}
