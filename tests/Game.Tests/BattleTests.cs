using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J7-J9: a combat action in the level starts a battle in the arena the enemy party names; the
// battle's turns run and end.
public class BattleTests
{
    const int ArenaBuildIndex = 9;
    static bool s_arenaBuilt;

    // Beside TestGame's battle assets: the start character's stance fighting unarmed, a wait costing
    // a turn's time (else the one who waits has the next turn again), the victory camera clip, the
    // arena's build index and its scene: the arena with its slots and battle camera.
    internal static void BattleData()
    {
        TestGame.HostAssets();
        if (s_arenaBuilt) return;
        s_arenaBuilt = true;
        Resources.Load<DatabaseCharacterStance>("Database/Player/Stances/Melee_1").weaponTypes |= BaseWeapon.WeaponType.Unarmed;
        var settings = Resources.Load<GlobalSettings>("Database/Utility/Settings/GlobalSettings");
        settings.battle.m_actionSettings.m_utilityCosts[AbilityManager.UtilityAction.Wait] = BattleAction.ActionCost.Normal;
        settings.battle.m_actionSettings.m_actionCosts[BattleAction.ActionCost.Normal] = 1f;
        settings.LevelSettings.SetArenaIndex(TestGame.ArenaID, ArenaBuildIndex);
        settings.defaultVictoryCameras.Add(TestGame.BattleCameraID);
        UnityEngine.SceneManagement.SceneManager.Register(ArenaBuildIndex, "Arena", () =>
        {
            var root = new GameObject("Arena");
            root.SetActive(false);
            root.AddComponent<Arena>().info = new BaseLevel.LevelID(BaseLevel.LevelID.LevelType.Arena, TestGame.ArenaID);
            var slots = TestGame.Child<SlotManager>(root.transform, "Slots");
            slots.enemySlotsRoot = Slots(slots, BattleSide.Enemy);
            slots.playerSlotsRoot = Slots(slots, BattleSide.Player);
            var cameras = TestGame.Child<LevelCameraManager>(root.transform, "Cameras");
            TestGame.Child<Camera>(cameras.transform, "Camera");
            cameras.startCamera = cameras.transform.Find("Camera").gameObject.AddComponent<BattleCamera>();
            root.SetActive(true);
        });
    }

    // A side's slot root with a slot at each position.
    static Transform Slots(SlotManager manager, BattleSide side)
    {
        var root = new GameObject(side + "Slots").transform;
        root.SetParent(manager.transform);
        foreach (SlotManager.Slots position in System.Enum.GetValues(typeof(SlotManager.Slots)))
        {
            if (position == SlotManager.Slots.Non) continue;
            var slot = TestGame.Child<ArenaSlot>(root, position.ToString());
            slot.side = side;
            slot.slot = position;
        }
        return root;
    }

    // Starts a new game and, in its level, the party's battle as a level's combat action does (no
    // transition); runs frames until the first character's turn has come.
    internal static void StartBattle(GameRun run)
    {
        Assert.True(GameScene.NewGame(run.Folder, s => { }));
        EngineLoop.Step(10);
        var combat = ScriptableObject.CreateInstance<ActionCombat>();
        combat.combatID = TestGame.BattlePartyID;
        combat.doTransition = false;
        GameManager.ActionManager.ActivateActions(new List<ActionBase> { combat }, ActionActivateMultipleActions.ActivationSequence.Sequence, null);
        for (int frame = 0; frame < 600 && !GameManager.BattleManager.IsInBattle(); frame++) EngineLoop.Step();
        EngineLoop.Step(200);
    }

    [Fact]
    public void ACombatActionStartsTheBattleInTheEnemyPartysArena()
    {
        BattleData();
        using (var run = new GameRun())
        {
            StartBattle(run);

            Assert.Equal(GameManager.GameState.Battle, GameManager.CurrentGameState);
            Assert.True(GameManager.BattleManager.IsBattleActive());
            Assert.Equal(TestGame.ArenaID, GameManager.BattleManager.arenaManager.info.level);
            BattleManager.BattleState state = GameManager.BattleManager.GetCurrentState();
            Assert.Equal(GameScene.StartCharacterID, Assert.Single(state.monsters).gameCharacter.character.ID);
            Assert.Contains(state.currentCharacter, Enumerable.Concat(state.players, state.monsters));
            Assert.Empty(run.Exceptions);
        }
    }

    // J9: a won battle awards its rewards, is counted, and the game plays on in the level.
    [Fact]
    public void AWonBattleAwardsItsMoneyAndIsCountedAndTheGamePlaysOn()
    {
        BattleData();
        using (var run = new GameRun())
        {
            StartBattle(run);
            int money = GameManager.InventoryManager.MainInventory.Currency;
            VictoryRewards rewards = GameManager.BattleManager.GetVictoryRewards();

            GameManager.BattleManager.EndBattle(BattleResult.Victory);
            EngineLoop.Step(300);

            Assert.True(rewards.money > 0);
            Assert.Equal(money + rewards.money, GameManager.InventoryManager.MainInventory.Currency);
            Assert.Equal(1, GameManager.StatisticsManager.GlobalStats.TotalVictories);
            Assert.False(GameManager.BattleManager.IsBattleActive());
            Assert.True(GameScene.InLevel());
            Assert.Empty(run.Exceptions);
        }
    }
}
