using UnityEngine;
using Xunit;

// A battle the party flees ends as a draw; a lost one opens the death menu.
public class BattleEndTests
{
    // Runs frames until the party's turn has come (at most limit frames); false if the battle
    // has ended instead.
    internal static bool UntilThePartysTurn(int limit = 600)
    {
        for (int frame = 0; frame < limit && GameManager.BattleManager.IsBattleActive() && GameManager.BattleManager.turnManager.currentCharacter.Side != BattleSide.Player; frame++)
            EngineLoop.Step();
        EngineLoop.Step(30);
        return GameManager.BattleManager.IsBattleActive();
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
            TestGame.PressAndWait(InputManager.ButtonType.Right);
            TestGame.PressAndWait(InputManager.ButtonType.Action);
            TestGame.PressAndWait(InputManager.ButtonType.Action);
            EngineLoop.Step(600);

            Assert.Equal(1, GameManager.StatisticsManager.GlobalStats.TotalFlees);
            Assert.Equal(0, GameManager.StatisticsManager.GlobalStats.TotalVictories);
            Assert.False(GameManager.BattleManager.IsBattleActive());
            Assert.True(GameScene.InLevel());
            Assert.Empty(run.Exceptions);
        }
    }

    // A new game (with what inLevel does in its level) whose party waits (Right, then Cancel's
    // slot, twice) until the enemy's maul has felled it; the defeat is counted and the death menu
    // opens, taking the buttons after its game-over lead-in.
    static void LoseABattle(GameRun run, System.Action inLevel = null)
    {
        TestGame.Fight();
        BattleTests.StartBattle(run, TestGame.DoomPartyID, inLevel);
        for (int turn = 0; turn < 5 && UntilThePartysTurn(); turn++)
        {
            TestGame.PressAndWait(InputManager.ButtonType.Right);
            TestGame.PressAndWait(InputManager.ButtonType.Cancel);
            TestGame.PressAndWait(InputManager.ButtonType.Cancel);
        }
        for (int frame = 0; frame < 600 && GameManager.GUIManager.CurrentMenu == null; frame++) EngineLoop.Step();
        Assert.Equal(1, GameManager.StatisticsManager.GlobalStats.TotalDefeats);
        Assert.Equal(MenuID.Death, GameManager.GUIManager.CurrentMenu.ID);
        EngineLoop.Step(300);
    }

    // The beast's other form with an instant death (the death status, no damage) in place of its
    // maul: the hero it fells has no Health left, and the battle is lost (the battle's end lifts
    // death with 1 Health).
    [Fact]
    public void AnInstantDeathLeavesItsTargetWithNoHealth()
    {
        const int DoomID = 6;
        TestGame.Fight();
        if (Resources.Load<BaseAbility>("Database/Abilities/Abilities/Doom_6") == null)
            TestGame.Ability("Database/Abilities/Abilities/Doom_6", DoomID, BaseAbility.ModifyStatType.Damage, 0, TestGame.DeathID);
        var jaws = Resources.Load<DatabaseCharacterStance>("Database/Player/Stances/Jaws_3");
        jaws.abilities[0].ability = DoomID;
        try
        {
            using (var run = new GameRun())
            {
                LoseABattle(run);
                Assert.Equal(1, GameManager.PartyManager.GetCharacter(GameScene.StartCharacterID).GetHealth());
                Assert.Empty(run.Exceptions);
            }
        }
        finally { jaws.abilities[0].ability = TestGame.MaulID; }
    }

    // With no save to continue from, the death menu's Action returns to the title menu.
    [Fact]
    public void ALostBattleOpensTheDeathMenuWhoseReturnReachesTheTitleMenu()
    {
        using (var run = new GameRun())
        {
            LoseABattle(run);
            TestGame.PressAndWait(InputManager.ButtonType.Action);
            for (int frame = 0; frame < 600 && !GameScene.TitleMenuOpen(); frame++) EngineLoop.Step();
            Assert.True(GameScene.TitleMenuOpen());
            Assert.Empty(run.Exceptions);
        }
    }

    // After a save (a level's save action at a trigger) the death menu's Action continues: the saved
    // game is loaded, without the money gained after the save.
    [Fact]
    public void TheDeathMenusContinueLoadsTheLatestSave()
    {
        using (var run = new GameRun())
        {
            LoseABattle(run, () =>
            {
                GameManager.InventoryManager.AddMoney(500);
                TestGame.Save();
                GameManager.InventoryManager.AddMoney(100);
            });
            TestGame.PressAndWait(InputManager.ButtonType.Action);
            Assert.True(GameScene.PlayUntilInLevel(s => { }));
            Assert.Equal(500, GameManager.InventoryManager.GetMoney());
            Assert.Empty(run.Exceptions);
        }
    }
}
