using UnityEngine;
using Xunit;

// The hero's talent grid on the party menu's runes page, worked with the player's buttons: the
// cursor starts on the grid's top middle node (2, 0), the hero's first, activated; Down and Up
// move it, Action on a node opens the list of the runes it takes and Action there places the one
// chosen, buying the node with a skill point; AltAction takes the rune off again.
public class RuneTests
{
    const int RuneID = 1701;

    // A Health +5 rune, and the hero's grid: (2, 0) activated, (2, 1) taking stat runes. Once per
    // process.
    static void RuneData()
    {
        TestGame.RuneGrid(true);
        if (Resources.Load<RuneItem>("Database/Items/Rune/Health_" + RuneID) != null) return;
        var rune = TestGame.Asset<RuneItem>("Database/Items/Rune/Health_" + RuneID, RuneID);
        rune.m_stanceIndependent = true;
        rune.m_content.m_stats.Add(new RuneItem.RuneStat { m_stat = Stats.Main.Health, m_statValue = 5 });
        DatabaseItems.ItemList<RuneItem>().LoadList();
        var grid = DatabaseLoader.PlayerCharacters.GetAsset(GameScene.StartCharacterID).m_runeGrid;
        grid.AddNode(new DatabaseRuneNode(2, 0) { m_runeTypeRequirements = GameRuneNode.RuneType.Stat, m_activated = true });
        grid.AddNode(new DatabaseRuneNode(2, 1) { m_runeTypeRequirements = GameRuneNode.RuneType.Stat });
    }

    // With a skill point and two runes: Action on (2, 2), which is no node, is refused; on (2, 1)
    // it opens the rune list, where Action places a rune (the node bought, its stat learned);
    // AltAction takes it back off; Cancel leaves the page and closes the menu.
    [Fact]
    public void ARunePlacedOnTheNextNodeBuysItAndTeachesItsStatAndAltActionTakesItOff()
    {
        RuneData();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            GameCharacter hero = GameManager.PartyManager.GetCharacter(GameScene.StartCharacterID);
            hero.ModifyStat(Stats.Utility.SkillPoints, 1, Stats.Range.Current);
            InventoryManager inventory = GameManager.InventoryManager;
            inventory.AddItem(InventoryManager.ItemType.Rune, RuneID, 2);
            int health = hero.GetStat(Stats.Main.Health);
            var next = new RuneGridPosition(2, 1);

            PartyMenu menu = TestGame.OpenPage(MenuMode.Runes);
            GameScene.Press(InputManager.ButtonType.Down);
            GameScene.Press(InputManager.ButtonType.Down);
            GameScene.Press(InputManager.ButtonType.Action);
            Assert.Equal(RuneMenu.State.Selecting_Node, menu.m_runeMenu.CurrentState);
            Assert.Equal(1, hero.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current));

            GameScene.Press(InputManager.ButtonType.Up);
            GameScene.Press(InputManager.ButtonType.Action);
            Assert.Equal(RuneMenu.State.Selecting_Rune, menu.m_runeMenu.CurrentState);
            GameScene.Press(InputManager.ButtonType.Action);
            Assert.Equal(RuneMenu.State.Selecting_Node, menu.m_runeMenu.CurrentState);
            Assert.True(hero.RuneGrid.IsActivated(next));
            Assert.True(hero.RuneGrid.HasRune(RuneID));
            Assert.Equal(0, hero.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current));
            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.Rune, RuneID, false));
            Assert.Equal(health + 5, hero.GetStat(Stats.Main.Health));

            GameScene.Press(InputManager.ButtonType.AltAction);
            Assert.False(hero.RuneGrid.HasRune(RuneID));
            Assert.Equal(2, inventory.GetItemQuantity(InventoryManager.ItemType.Rune, RuneID, false));
            Assert.Equal(health, hero.GetStat(Stats.Main.Health));

            GameScene.Press(InputManager.ButtonType.Cancel);
            GameScene.Press(InputManager.ButtonType.Cancel);
            Assert.False(menu.IsOpen);
            Assert.Empty(run.Exceptions);
        }
    }
}
