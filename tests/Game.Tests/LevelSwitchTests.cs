using System.Linq;
using UnityEngine;
using Xunit;

// Level switching: the player walks into a level connector, or warps from a save point or a
// warp gate, and the game loads the level it leads to, placing the player at the connector of the
// port it names.
public class LevelSwitchTests
{
    [Fact]
    public void WalkingIntoAConnectorLoadsTheLevelItLeadsToAtItsPort()
    {
        TestGame.SecondLevel();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            TestGame.WalkToSecondLevel();

            Assert.Equal(TestGame.SecondLevelID, GameManager.LevelManager.CurrentLevelID);
            Assert.True(GameScene.InLevel());
            Assert.Equal(TestGame.SecondLevelPort, GameManager.LevelManager.GetSavedPort());
            Assert.Equal(TestGame.SecondLevelSpawn, GameManager.PlayerManager.GetTarget().position);
            Assert.Empty(run.Exceptions);
        }
    }

    // The player activates a warp to the start level at a trigger there, walks to the second level
    // and warps back through a warp gate's warp page, which offers only that warp, not the one never
    // activated; then walks there again and warps home, to the start level, from a save point's menu.
    [Fact]
    public void ThePlayerWarpsToAnActivatedWarpFromAWarpGateAndHomeFromASavePoint()
    {
        WarpPoint home = Warp(1, GameScene.StartLevelID);
        Warp(2, 99);
        TestGame.SecondLevel(level =>
        {
            TestGame.SavePoint(level, new LevelConnection(TestGame.SecondLevelID, 1), warpGate: true);
            TestGame.SavePoint(level, new LevelConnection(GameScene.StartLevelID, 0));
        });
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            var activate = ScriptableObject.CreateInstance<ActionActivateWarp>();
            GameScene.Set(activate, "m_warpID", home.ID);
            TestGame.AtTrigger(activate);
            TestGame.WalkToSecondLevel();

            // The warp gate's menu: Down to Warp, Action; its warp page lists the one warp activated.
            UseSavePointsWarp(Object.FindObjectOfType<ActionWarpGateObject>());
            Assert.Single(Object.FindObjectOfType<WarpMenu>().GetComponent<GUIMenuController>().CurrentButtonList);
            TestGame.PressAndWait(InputManager.ButtonType.Action);
            TestGame.PlayUntilIn(GameScene.StartLevelID);
            Assert.Equal(GameScene.StartLevelID, GameManager.LevelManager.CurrentLevelID);
            Assert.Same(home, GameManager.WarpManager.LastUsedWarp);

            TestGame.WalkToSecondLevel();
            UseSavePointsWarp(Object.FindObjectsOfType<ActionSavepointObject>().First(s => !(s is ActionWarpGateObject)));
            TestGame.PlayUntilIn(GameScene.StartLevelID);
            Assert.Equal(GameScene.StartLevelID, GameManager.LevelManager.CurrentLevelID);
            Assert.Empty(run.Exceptions);
        }
    }

    // Action at the save point (or warp gate) opens its menu; Down and Action use its Warp button.
    static void UseSavePointsWarp(ActionSavepointObject savePoint)
    {
        TestGame.WalkUpTo(savePoint.GetComponentInChildren<ActionActivateTrigger>());
        TestGame.PressAndWait(InputManager.ButtonType.Action);
        TestGame.PressAndWait(InputManager.ButtonType.Down);
        TestGame.PressAndWait(InputManager.ButtonType.Action);
    }

    // A warp point to port 0 of the level given, on a map point of a world.
    static WarpPoint Warp(int id, int levelID)
    {
        WarpPoint warp = DatabaseLoader.Warps.GetAsset(id);
        if (warp != null) return warp;
        var mapPoint = TestGame.Asset<DatabaseMapPoint>("Database/Scenes/MapPoints/Warp_" + id, id);
        mapPoint.m_worldID = TestGame.Asset<DatabaseWorld>("Database/Scenes/Worlds/World_1", 1).ID;
        warp = TestGame.Asset<WarpPoint>("Database/Utility/Warps/Warp_" + id, id);
        warp.m_mapPointID = mapPoint.ID;
        warp.m_levelConnection = new LevelConnection(levelID, 0);
        DatabaseLoader.Worlds.LoadList();
        DatabaseLoader.MapPoints.LoadList();
        DatabaseLoader.Warps.LoadList();
        return warp;
    }
}
