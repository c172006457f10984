using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// A combat action in the level starts a battle in the arena the enemy party names; the
// player fights it with the battle buttons and wins it.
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

    // Starts a new game and, in its level, a battle against the enemy party: the player presses
    // Action at a level's trigger whose combat action starts it (no transition); runs frames until
    // the first character's turn has come.
    internal static void StartBattle(GameRun run, int partyID = TestGame.BattlePartyID, System.Action inLevel = null)
    {
        Assert.True(GameScene.NewGame(run.Folder, s => { }));
        if (inLevel != null) inLevel();
        EngineLoop.Step(10);
        var combat = ScriptableObject.CreateInstance<ActionCombat>();
        combat.combatID = partyID;
        combat.doTransition = false;
        TestGame.AtTrigger(combat);
        for (int frame = 0; frame < 600 && !GameManager.BattleManager.IsInBattle(); frame++) EngineLoop.Step();
        EngineLoop.Step(200);
    }

    // The player presses Action until done holds: on the party's turns each press picks the
    // first ability (the strike), then confirms it on its target; false after limit presses.
    internal static bool PressActionUntil(System.Func<bool> done, int limit = 200)
    {
        for (int press = 0; press < limit; press++)
        {
            if (done()) return true;
            TestGame.PressAndWait(InputManager.ButtonType.Action);
            EngineLoop.Step(20);
        }
        return done();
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

    // The hero and the friend, bonded, fight the beast and the bird
    // with the strike chosen by the player's buttons, two strikes (10 damage each) felling each
    // enemy (20 Health); the enemies' AI stings them (the one ability of the three it weighs), and
    // the poison bites on its holder's turn and ends. The victory screen shows the battle's XP,
    // money and loot; the player confirms it and the party has gained them, the hero a level with
    // its skill points, the friendship XP; the victory is counted, the game plays on in the level,
    // and the bestiary shows both enemies.
    [Fact]
    public void ABattleWonWithThePlayersButtonsAwardsTheVictoryScreensRewards()
    {
        TestGame.Fight();
        BestiaryTests.BestiaryData();
        using (var run = new GameRun())
        {
            StartBattle(run, TestGame.FightPartyID, () =>
            {
                GameManager.PartyManager.AddPartyMember(2, 0);
                GameManager.PartyManager.AddFriendship(1);
            });
            GameCharacter friend = GameManager.PartyManager.GetCharacter(2);
            GameFriendship friendship = friend.GetFriendship();
            int money = GameManager.InventoryManager.MainInventory.Currency;

            List<GameCharacter> party = GameManager.PartyManager.GetMainParty();
            bool poisoned = false, poisonEnded = false;
            Assert.True(PressActionUntil(() =>
            {
                bool now = party.Exists(c => c.statuses.Contains(TestGame.PoisonID));
                poisonEnded |= poisoned && !now && GameManager.BattleManager.IsBattleActive();
                poisoned |= now;
                return Object.FindObjectOfType<BattleVictoryMenu>() != null;
            }));
            Assert.True(poisonEnded);
            List<BattleActionAbility> abilities = GameManager.BattleManager.turnManager.m_battleActionQueue.history.OfType<BattleActionAbility>().ToList();
            Assert.Contains(abilities, a => a.Character.Side == BattleSide.Enemy);
            Assert.Equal(4, abilities.Count(a => a.Character.Side == BattleSide.Player));
            Assert.All(abilities, a => Assert.Equal(a.Character.Side == BattleSide.Enemy ? TestGame.StingID : TestGame.StrikeID, a.ability.ID));
            Assert.Contains(GameManager.BattleManager.turnManager.m_battleActionQueue.history, a => a is BattleActionDot);
            VictoryRewards rewards = GameManager.BattleManager.GetVictoryRewards();
            Transform screen = Object.FindObjectOfType<BattleVictoryMenu>().transform;
            Assert.Equal("+" + rewards.m_XP, screen.Find("XPEarned").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal("+" + rewards.money, screen.Find("DalerEarned").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal(1, screen.GetComponentInChildren<GUITemplateList>().Count);
            Assert.True(PressActionUntil(GameScene.InLevel));

            Assert.Equal(money + rewards.money, GameManager.InventoryManager.MainInventory.Currency);
            Assert.Equal(2, GameManager.InventoryManager.GetItemQuantity(InventoryManager.ItemType.Material, TestGame.Ore.ID));
            GameCharacter hero = GameManager.PartyManager.GetCharacter(GameScene.StartCharacterID);
            Assert.Equal(2, hero.GetLevel());
            Assert.Equal(1, hero.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current));
            Assert.True(friendship.stats.GetStat(Stats.Static.Experience, Stats.Range.Normal) > 0);
            Assert.Equal(1, GameManager.StatisticsManager.GlobalStats.TotalVictories);
            var bestiary = ScriptableObject.CreateInstance<ActionOpenPartyMenu>();
            bestiary.ModeID = MenuMode.Bestiary;
            Assert.True(TestGame.Run(bestiary));
            Assert.Equal(TestGame.Beast, GameManager.BestiaryManager.GetSelectedCharacter().ID);
            TestGame.PressAndWait(InputManager.ButtonType.Right);
            Assert.Equal(TestGame.Bird, GameManager.BestiaryManager.GetSelectedCharacter().ID);
            Assert.Empty(run.Exceptions);
        }
    }

    // A victory worth only 3 XP to the hero (the beast's 1, the bird's none) counts up on its own
    // within the screen's time: one Action after it has closes the screen, and the game plays on.
    [Fact]
    public void ASmallXPRewardCountsUpOnItsOwnSoOneActionLeavesTheVictoryScreen()
    {
        TestGame.Fight();
        BaseCharacter beast = DatabaseLoader.PlayerCharacters.GetAsset(TestGame.Beast), bird = DatabaseLoader.PlayerCharacters.GetAsset(TestGame.Bird);
        CharacterRewards beastRewards = beast.m_rewards, birdRewards = bird.m_rewards;
        beast.m_rewards = new CharacterRewards(1, 0, 0);
        bird.m_rewards = new CharacterRewards(0, 0, 0);
        try
        {
            using (var run = new GameRun())
            {
                StartBattle(run, TestGame.FightPartyID);
                Assert.True(PressActionUntil(() => Object.FindObjectOfType<BattleVictoryMenu>() != null));
                EngineLoop.Step(600);
                TestGame.PressAndWait(InputManager.ButtonType.Action);
                for (int frame = 0; frame < 600 && !GameScene.InLevel(); frame++) EngineLoop.Step();

                Assert.True(GameScene.InLevel());
                Assert.Empty(run.Exceptions);
            }
        }
        finally
        {
            beast.m_rewards = beastRewards;
            bird.m_rewards = birdRewards;
        }
    }

    // On the friend's turn (the friend's party set in the level) the right bumper picks the
    // stance change and confirms it: the friend stands in its other stance.
    [Fact]
    public void TheRightBumperChangesTheCharactersStance()
    {
        TestGame.Fight();
        using (var run = new GameRun())
        {
            StartBattle(run, TestGame.BattlePartyID, () => GameManager.PartyManager.SetParty(BuildConfig.StartEraID, 2));
            GameCharacter friend = Assert.Single(GameManager.PartyManager.GetMainParty());
            Assert.True(BattleEndTests.UntilThePartysTurn());
            int stance = friend.BattleStance;
            TestGame.PressAndWait(InputManager.ButtonType.Bumper_Right);
            TestGame.PressAndWait(InputManager.ButtonType.Bumper_Right);
            EngineLoop.Step(300);

            Assert.Equal(BattleCharacter.GetOtherStance(stance), friend.BattleStance);
            Assert.Empty(run.Exceptions);
        }
    }

    // With three in the party, on a party turn the player opens the utilities (Right), picks
    // the swap (AltAction's slot) and confirms it on the first of the others: the two change slots.
    [Fact]
    public void TheSwapChosenWithTheButtonsExchangesTwoCharactersSlots()
    {
        TestGame.Fight();
        using (var run = new GameRun())
        {
            StartBattle(run, TestGame.BattlePartyID, () =>
            {
                GameManager.PartyManager.AddPartyMember(2, 0);
                GameManager.PartyManager.AddPartyMember(TestGame.AllyID, 0);
            });
            Assert.True(BattleEndTests.UntilThePartysTurn());
            GameCharacter character = GameManager.BattleManager.turnManager.currentCharacter.gameCharacter;
            SlotManager.Slots slot = character.slot;
            TestGame.PressAndWait(InputManager.ButtonType.Right);
            TestGame.PressAndWait(InputManager.ButtonType.AltAction);
            TestGame.PressAndWait(InputManager.ButtonType.AltAction);
            EngineLoop.Step(300);

            Assert.NotEqual(slot, character.slot);
            Assert.Contains(GameManager.PartyManager.GetMainParty(), c => c != character && c.slot == slot);
            Assert.Empty(run.Exceptions);
        }
    }
}
