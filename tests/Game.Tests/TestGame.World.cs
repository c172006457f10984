using Xunit;
using System;
using UnityEngine;

// What the world tests share: a second level with the test's content, reached by
// walking into a connector, and the player's body entering a trigger.
static partial class TestGame
{
    public const int SecondLevelID = 2, SecondLevelBuildIndex = 4, SecondLevelPort = 0;
    public static readonly Vector3 SecondLevelSpawn = new Vector3(10f, 0f, 5f);

    // A second level beside the host's start level: its database entry (a copy of the start
    // level's, in the same zone), its build index, and its scene with a camera, a connector at the
    // port the player arrives at and the content given under its critter manager.
    public static void SecondLevel(Action<Transform> content = null)
    {
        HostAssets();
        if (DatabaseLoader.Levels.GetAsset(SecondLevelID) == null)
        {
            LevelInfo level = UnityEngine.Object.Instantiate(DatabaseLoader.Levels.GetAsset(GameScene.StartLevelID));
            level.name = "Second_2";
            level.ID = SecondLevelID;
            Resources.Add("Database/Scenes/Levels/Second_2", level);
            DatabaseLoader.Levels.LoadList();
            DatabaseLoader.GlobalSettings.LevelSettings.SetLevelIndex(SecondLevelID, SecondLevelBuildIndex);
        }
        UnityEngine.SceneManagement.SceneManager.Register(SecondLevelBuildIndex, "Second", () =>
        {
            var root = new GameObject("Second");
            root.SetActive(false);
            root.AddComponent<GameLevel>().info = new BaseLevel.LevelID(BaseLevel.LevelID.LevelType.Level, SecondLevelID);
            Child<LevelActionSequenceManager>(root.transform, "Actions");
            Child<LevelInteractiveObjectsManager>(root.transform, "Objects");
            Child<StartPosition>(root.transform, "StartPosition");
            Child<Camera>(Child<StaticCamera>(Child<LevelCameraManager>(root.transform, "Cameras").transform, "Camera").transform, "Camera");
            var port = Child<VolumeLevelConnector>(Child<LevelConnectorManager>(root.transform, "Connectors").transform, "Port");
            port.connectionPort = SecondLevelPort;
            Child<LevelConnectorSpawnNode>(port.transform, "Spawn").transform.position = SecondLevelSpawn;
            var critters = Child<CritterManager>(root.transform, "Critters");
            if (content != null) content(critters.transform);
            root.SetActive(true);
        });
    }

    // The player walks into a connector to the second level; runs frames until it plays there.
    public static void WalkToSecondLevel()
    {
        var connector = new GameObject("Exit").AddComponent<VolumeLevelConnector>();
        connector.connection = new LevelConnection(SecondLevelID, SecondLevelPort);
        Enter(connector);
        PlayUntilIn(SecondLevelID);
    }

    // Runs frames until the game plays in the level given.
    public static void PlayUntilIn(int levelID)
    {
        for (int frame = 0; frame < 600 && !(GameScene.InLevel() && GameManager.LevelManager.CurrentLevelID == levelID); frame++)
            EngineLoop.Step();
    }

    // The player's body (its character controller) enters the trigger's volume, as the physics
    // engine reports it.
    public static void Enter(Component trigger)
    {
        trigger.SendMessage("OnTriggerEnter", GameManager.PlayerManager.GetTarget().GetComponent<Collider>());
        EngineLoop.Step(2);
    }

    // A save point (a warp gate, if asked) under the parent: its book, its connector home to the
    // level and port given, and the trigger the player uses it at.
    public static void SavePoint(Transform parent, LevelConnection home, bool warpGate = false)
    {
        var connector = Child<SavePointLevelConnector>(parent, warpGate ? "WarpGate" : "SavePoint");
        connector.connection = home;
        var use = ScriptableObject.CreateInstance<ActionIndividual>();
        use.m_indieObject = warpGate ? connector.gameObject.AddComponent<ActionWarpGateObject>() : connector.gameObject.AddComponent<ActionSavepointObject>();
        Child<ActionActivateTrigger>(connector.transform, "Use").singleAction = use;
    }

    // A level's save action (a main save) at a trigger the player presses Action at.
    public static void Save()
    {
        var save = ScriptableObject.CreateInstance<ActionSaveGame>();
        save.saveType = ActionSaveGame.SaveType.Main;
        AtTrigger(save);
    }

    // The player walks up to the trigger, a step ahead: its body leaves the trigger it was at and
    // enters this one, which comes in view (the one the Action button uses).
    public static void WalkUpTo(ActivateBaseTrigger trigger)
    {
        trigger.transform.position = GameManager.PlayerManager.GetHeadInteractPosition() + GameManager.PlayerManager.GetTarget().forward * 0.25f;
        var left = GameManager.ActionObjectManager.ActiveTrigger as ActivateBaseTrigger;
        if (left != null) left.OnTriggerExit(GameManager.PlayerManager.GetTarget().GetComponent<Collider>());
        Enter(trigger);
        Assert.Same(trigger, GameManager.ActionObjectManager.ActiveTrigger);
    }

    // The player presses a button, then the game runs a few frames (a menu opened wakes and takes
    // its input).
    public static void PressAndWait(InputManager.ButtonType button)
    {
        GameScene.Press(button);
        EngineLoop.Step(5);
    }
}
