using UnityEngine;
using Xunit;

// J17: a party member's talent grid. Its authored start node holds its default rune from the
// start; buying the next node with a skill point and placing a rune there (as the rune menu does)
// teaches the rune's stat, and taking the rune off unlearns it.
public class RuneTests
{
    const int RuneID = 1701;

    [Fact]
    public void ARuneBoughtOntoTheNextNodeTeachesItsStatAndFillsTheGrid()
    {
        using (var run = new GameRun())
        {
            TestGame.HostAssets();
            var rune = TestGame.Asset<RuneItem>("Database/Items/Rune/Health_" + RuneID, RuneID);
            rune.m_stanceIndependent = true;
            rune.m_content.m_stats.Add(new RuneItem.RuneStat { m_stat = Stats.Main.Health, m_statValue = 5 });
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            DatabaseItems.ItemList<RuneItem>().LoadList();

            // A party member whose grid starts at (2, 0) with the rune and goes on to (2, 1).
            GameCharacter hero = Assert.Single(GameManager.PartyManager.GetMainParty());
            BaseCharacter runed = Object.Instantiate(hero.character);
            runed.m_useRuneGrid = true;
            runed.m_runeGrid = new DatabaseRuneGrid();
            runed.m_runeGrid.AddNode(new DatabaseRuneNode(2, 0) { m_runeTypeRequirements = GameRuneNode.RuneType.Stat, m_activated = true, m_attachedRuneID = RuneID });
            runed.m_runeGrid.AddNode(new DatabaseRuneNode(2, 1) { m_runeTypeRequirements = GameRuneNode.RuneType.Stat });
            var character = new GameCharacter(runed, 1, 0, SlotManager.Slots.Front_Right);
            GameRuneGrid grid = character.RuneGrid;
            int health = character.GetStat(Stats.Main.Health);
            var next = new RuneGridPosition(2, 1);

            Assert.True(grid.IsActivated(new RuneGridPosition(2, 0)));
            Assert.True(grid.HasRune(RuneID));
            Assert.False(grid.CanActivate(next));
            character.ModifyStat(Stats.Utility.SkillPoints, 1, Stats.Range.Current);
            Assert.True(grid.CanActivate(next));
            character.ModifyStat(Stats.Utility.SkillPoints, -grid.GetNode(next).Settings.m_activateCost, Stats.Range.Current);
            grid.ActivateNode(next);
            grid.ActivateRune(next, RuneID);

            Assert.True(grid.IsActivated(next));
            Assert.Equal(2, grid.GetRuneQuantity(RuneID));
            Assert.Equal(2f / 40f, grid.GetFillRate());
            Assert.Equal(health + 5, character.GetStat(Stats.Main.Health));
            Assert.Equal(rune, grid.RemoveRune(next));
            Assert.Equal(1f / 40f, grid.GetFillRate());
            Assert.Equal(health, character.GetStat(Stats.Main.Health));
            Assert.Empty(run.Exceptions);
        }
    }
}
