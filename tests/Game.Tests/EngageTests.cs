using System.Linq;
using UnityEngine;
using Xunit;

// A critter in the level notices the player and engages; the battle starts against it.
public class EngageTests
{
    const int BeastCritterID = 1;

    // The beast as a critter (its database entry and its prefab: the critter with its chase, its
    // battle trigger, its agent and animation, its alert marker and its detector) fighting in the
    // test arena, and a spawner of it in the second level. Once per process.
    static void BeastInTheSecondLevel()
    {
        TestGame.Fight();
        if (Resources.Load<DatabaseCritter>("Database/AI/Critters/Beast_1") == null)
        {
            var critter = TestGame.Asset<DatabaseCritter>("Database/AI/Critters/Beast_1", BeastCritterID);
            critter.characterID = TestGame.Beast;
            critter.visualActor = GameScene.StartCharacterID;
            critter.resourcePrefab.resourcePath = "GameContent/Critters/Beast";
            var prefab = EngineLoop.NewAsset("Beast").AddComponent<BaseCritter>();
            prefab.viewAngle = 360f;
            prefab.m_verticalViewAngle = 180f;
            prefab.searchViewRange = prefab.chaseViewRange = 10f;
            prefab.walkLayer = ~0;
            prefab.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
            prefab.gameObject.AddComponent<CritterAnimationController>().critter = prefab;
            prefab.gameObject.AddComponent<BattleTrigger>();
            prefab.gameObject.AddComponent<WanderCritterBehaviour>();
            var alert = EngineLoop.NewAsset("Alert").AddComponent<RectTransform>();
            var text = alert.gameObject.AddComponent<CritterAlertText>();
            GameScene.Set(text, "m_text", TestGame.Child<TMPro.TextMeshProUGUI>(alert, "Text"));
            GameScene.Set(text, "m_worldtoScreen", alert.gameObject.AddComponent<WorldToScreen>());
            prefab.gameObject.AddComponent<ChaseCritterBehaviour>().alertPrefab = alert.gameObject;
            TestGame.Child<SphereCollider>(prefab.transform, "Detector").gameObject.AddComponent<Detector>();
            Resources.Add(critter.resourcePrefab.resourcePath, prefab.gameObject);
            DatabaseLoader.Critters.LoadList();
            DatabaseLoader.PlayerCharacters.GetAsset(TestGame.Beast).m_arenaOverride = new ArenaConnection { arenaID = TestGame.ArenaID };
            DatabaseLoader.GlobalSettings.defaultIntroCameras.Add(TestGame.BattleCameraID);
            DatabaseLoader.GlobalSettings.defaultStaticCameras.Add(TestGame.BattleCameraID);
        }
        TestGame.SecondLevel(critters =>
        {
            var spawner = TestGame.Child<CritterSpawner>(critters, "Beasts");
            spawner.transform.position = TestGame.SecondLevelSpawn + Vector3.forward * 3f;
            var group = GameScene.Blank(new CritterGroup());
            GameScene.Set(group, "m_critterSettings", new[] { GameScene.Blank(new CritterGroupSetting()) });
            GameScene.Set(group.CritterSettings[0], "m_critterID", BeastCritterID);
            GameScene.Set(spawner, "m_critterGroups", new[] { group });
        });
    }

    // From a new game the player walks into the second level and comes near the beast: its
    // detector feels the player's body enter.
    static BaseCritter SpottedByTheBeast(GameRun run)
    {
        Assert.True(GameScene.NewGame(run.Folder, s => { }));
        TestGame.WalkToSecondLevel();
        BaseCritter beast = Object.FindObjectOfType<BaseCritter>();
        TestGame.Enter(beast.Detector);
        EngineLoop.Step(5);
        return beast;
    }

    // Runs frames until the battle has started and its first turn has come.
    static void UntilTheBattle()
    {
        for (int frame = 0; frame < 600 && !GameManager.BattleManager.IsInBattle(); frame++) EngineLoop.Step();
        EngineLoop.Step(200);
        Assert.True(BattleEndTests.UntilThePartysTurn());
    }

    // The character whose turn came first in the battle.
    static BattleCharacter FirstToAct()
    {
        return GameManager.BattleManager.turnManager.m_battleActionQueue.history.OfType<BattleActionCharacter>().First().Character;
    }

    // The beast sees the player and gives chase, and the engage prompt shows; the player answers
    // it with Cancel and the battle starts in the arena against the beast, the party striking
    // first.
    [Fact]
    public void ACritterThatSpotsThePlayerIsEngagedWithCancelAndTheBattleStartsAgainstIt()
    {
        BeastInTheSecondLevel();
        using (var run = new GameRun())
        {
            BaseCritter beast = SpottedByTheBeast(run);
            Assert.Contains(Object.FindObjectsOfType<GUIWindow>(), w => w.name == "EngagePrompt(Clone)");

            TestGame.PressAndWait(InputManager.ButtonType.Cancel);
            UntilTheBattle();

            Assert.Equal(GameManager.GameState.Battle, GameManager.CurrentGameState);
            Assert.Equal(TestGame.ArenaID, GameManager.BattleManager.arenaManager.info.level);
            Assert.Same(beast.gameCharacter, Assert.Single(GameManager.BattleManager.GetCurrentState().monsters).gameCharacter);
            Assert.Equal(BattleSide.Player, FirstToAct().Side);
            Assert.Empty(run.Exceptions);
        }
    }

    // A player who does not engage the chasing beast is ambushed once the engage time has passed:
    // the beast acts first.
    [Fact]
    public void ACritterNotEngagedInTimeAmbushesThePlayer()
    {
        BeastInTheSecondLevel();
        using (var run = new GameRun())
        {
            BaseCritter beast = SpottedByTheBeast(run);
            UntilTheBattle();

            Assert.Same(beast.gameCharacter, FirstToAct().gameCharacter);
            Assert.Empty(run.Exceptions);
        }
    }
}
