using UnityEngine;
using Xunit;

// J6: level switching: the player walks into a level connector, or warps from a save point to a
// warp point it has activated, and the game loads the level it leads to, placing the player at the
// connector of the port it names.
public class LevelSwitchTests
{
    const int SecondLevelID = 2, SecondLevelBuildIndex = 4, SecondLevelPort = 0;
    static readonly Vector3 SecondLevelSpawn = new Vector3(10f, 0f, 5f);

    // A second level beside the host's start level: its database entry (a copy of the start
    // level's, in the same zone), its build index, and its scene with a connector at the port the
    // tests arrive at.
    static void AddSecondLevel()
    {
        TestGame.HostAssets();
        if (DatabaseLoader.Levels.GetAsset(SecondLevelID) == null)
        {
            LevelInfo level = Object.Instantiate(DatabaseLoader.Levels.GetAsset(GameScene.StartLevelID));
            level.name = "Second_2";
            level.ID = SecondLevelID;
            Resources.Add("Database/Scenes/Levels/Second_2", level);
            DatabaseLoader.Levels.LoadList();
            DatabaseLoader.GlobalSettings.LevelSettings.SetLevelIndex(SecondLevelID, SecondLevelBuildIndex);
        }
        UnityEngine.SceneManagement.SceneManager.Register(SecondLevelBuildIndex, "Second", BuildSecondLevel);
    }

    static void BuildSecondLevel()
    {
        var root = new GameObject("Second");
        root.SetActive(false);
        root.AddComponent<GameLevel>().info = new BaseLevel.LevelID(BaseLevel.LevelID.LevelType.Level, SecondLevelID);
        TestGame.Child<LevelActionSequenceManager>(root.transform, "Actions");
        TestGame.Child<StartPosition>(root.transform, "StartPosition");
        TestGame.Child<LevelCameraManager>(root.transform, "Cameras");
        var port = TestGame.Child<VolumeLevelConnector>(TestGame.Child<LevelConnectorManager>(root.transform, "Connectors").transform, "Port");
        port.connectionPort = SecondLevelPort;
        TestGame.Child<LevelConnectorSpawnNode>(port.transform, "Spawn").transform.position = SecondLevelSpawn;
        root.SetActive(true);
    }

    [Fact]
    public void WalkingIntoAConnectorLoadsTheLevelItLeadsToAtItsPort()
    {
        AddSecondLevel();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            var connector = new GameObject("Exit").AddComponent<VolumeLevelConnector>();
            connector.connection = new LevelConnection(SecondLevelID, SecondLevelPort);

            // The player's body enters the connector's volume, as the physics engine reports it.
            Transform player = GameManager.PlayerManager.GetTarget();
            connector.SendMessage("OnTriggerEnter", player.gameObject.AddComponent<CapsuleCollider>());
            PlayUntilIn(SecondLevelID);

            Assert.Equal(SecondLevelID, GameManager.LevelManager.CurrentLevelID);
            Assert.True(GameScene.InLevel());
            Assert.Equal(SecondLevelPort, GameManager.LevelManager.GetSavedPort());
            Assert.Equal(SecondLevelSpawn, GameManager.PlayerManager.GetTarget().position);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void AnActivatedWarpTakesThePlayerFromASavePointToItsLevel()
    {
        AddSecondLevel();
        WarpPoint warp = AddWarp();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            var activate = ScriptableObject.CreateInstance<ActionActivateWarp>();
            GameScene.Set(activate, "m_warpID", warp.ID);
            GameManager.ActionManager.ActivateAction(activate, null);
            Assert.True(GameManager.WarpManager.IsActivated(warp));

            // A save point in the start level, set up as the level's activation sets up its action
            // objects; the player picks the warp on its warp page.
            var savePoint = new GameObject("SavePoint");
            savePoint.AddComponent<SavePointLevelConnector>().connection = new LevelConnection(GameScene.StartLevelID, 0);
            ActionSavepointObject book = savePoint.AddComponent<ActionSavepointObject>();
            book.Init();
            book.DoWarp(Assert.Single(GameManager.WarpManager.ActivatedWarps));
            PlayUntilIn(SecondLevelID);

            Assert.Equal(SecondLevelID, GameManager.LevelManager.CurrentLevelID);
            Assert.Same(warp, GameManager.WarpManager.LastUsedWarp);
            Assert.Equal(SecondLevelSpawn, GameManager.PlayerManager.GetTarget().position);
            Assert.Empty(run.Exceptions);
        }
    }

    // A warp point to the second level's port, on a map point of a world.
    static WarpPoint AddWarp()
    {
        WarpPoint warp = DatabaseLoader.Warps.GetAsset(1);
        if (warp != null) return warp;
        var mapPoint = TestGame.Asset<DatabaseMapPoint>("Database/Scenes/MapPoints/Second_1", 1);
        mapPoint.m_worldID = TestGame.Asset<DatabaseWorld>("Database/Scenes/Worlds/World_1", 1).ID;
        warp = TestGame.Asset<WarpPoint>("Database/Utility/Warps/Second_1", 1);
        warp.m_mapPointID = mapPoint.ID;
        warp.m_levelConnection = new LevelConnection(SecondLevelID, SecondLevelPort);
        DatabaseLoader.Worlds.LoadList();
        DatabaseLoader.MapPoints.LoadList();
        DatabaseLoader.Warps.LoadList();
        return warp;
    }

    // Runs frames until the game plays in the level given.
    static void PlayUntilIn(int levelID)
    {
        for (int frame = 0; frame < 600 && !(GameScene.InLevel() && GameManager.LevelManager.CurrentLevelID == levelID); frame++)
            EngineLoop.Step();
    }
}
