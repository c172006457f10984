using System.Collections.Generic;
using UnityEngine;

// The fight of the battle tests: abilities, a status, and the beast and the bird of
// TestGame.Enemies as the two enemies of a party that ends with the victory screen.
static partial class TestGame
{
    public const int StrikeID = 1, NipID = 2, StingID = 3, HowlID = 4, PoisonID = 2, DeathID = 3, WeakID = 4, FightPartyID = 2, MaulID = 5, DoomPartyID = 3, AllyID = 3;

    // The strike (one enemy, a fixed 10 damage to Health), the party's stance's one ability; the
    // enemies' stance with three abilities and their AI weights: the nip (1 damage, weight 0), the
    // sting (1 damage and the poison, weight 100) and the howl (no effect, weight 0); the poison,
    // biting its holder (1 damage) as its turn comes, which ends it; a third party character (the
    // friend duplicated, ID 3); the claws as the friend's second stance; death (the status of a
    // character with no Health left) and weakness (a quarter of its Health left). The start
    // character levels as the friend does (PartyAssets, with other skill points); its Health and
    // the friend's are 100, the enemies' 20 (each worth 60 XP, 40 FP, 100 money and an ore). The
    // fight's party: the beast and the bird; and the party the player loses to: the beast's other
    // form, mauling (1000 damage). Once per process; the folders an earlier game read are read
    // again.
    public static void Fight()
    {
        BattleTests.BattleData();
        TradeItems();
        PartyAssets();
        RuneGrid(false);
        if (Resources.Load<BaseAbility>("Database/Abilities/Abilities/Strike_1") != null) return;
        Ability("Database/Abilities/Abilities/Strike_1", StrikeID, BaseAbility.ModifyStatType.Damage, 10);
        Ability("Database/Abilities/Abilities/Nip_2", NipID, BaseAbility.ModifyStatType.Damage, 1);
        Ability("Database/Abilities/Abilities/Sting_3", StingID, BaseAbility.ModifyStatType.Damage, 1, PoisonID);
        Ability("Database/Abilities/Abilities/Howl_4", HowlID, BaseAbility.ModifyStatType.Damage, 0);
        var poison = GameScene.Blank(Asset<ActiveStatus>("Database/Abilities/StatusSystem/ActiveStatuses/Poison_2", PoisonID));
        var onItsTurn = GameScene.Blank(new CombatEventListener { m_combatEvents = BattleEvent.MainEvent.Character_Ready, m_sourceType = GameCharacter.CharacterType.Self });
        var bite = GameScene.Blank(new BaseStatus.AbilityActivation { m_combatEventListener = onItsTurn });
        bite.m_abilityComponent = Effect(BaseAbility.ModifyStatType.Damage, 1);
        poison.m_abilityActivations.Add(bite);
        poison.endConditionSystem.m_endConditionActivators.Add(GameScene.Blank(new ActiveStatus.EndConditionSystem.EndConditionActivator { m_combatEventListener = onItsTurn, m_useActivations = true }));
        Resources.Load<DatabaseCharacterStance>("Database/Player/Stances/Melee_1").abilities.Add(new AbilityInfoStat(StrikeID));
        var claws = GameScene.Blank(Asset<DatabaseCharacterStance>("Database/Player/Stances/Claws_2", 2));
        claws.weaponTypes = BaseWeapon.WeaponType.Unarmed;
        claws.abilities.Clear();
        claws.abilities.Add(new AbilityInfoStat(NipID) { aiWeight = 0 });
        claws.abilities.Add(new AbilityInfoStat(StingID) { aiWeight = 100 });
        claws.abilities.Add(new AbilityInfoStat(HowlID) { aiWeight = 0 });
        BaseCharacter ally = Object.Instantiate(DatabaseLoader.PlayerCharacters.GetAsset(2));
        ally.name = "Ally_3";
        ally.ID = AllyID;
        Resources.Add("Database/Player/Characters/Ally_3", ally);
        var friendStances = DatabaseLoader.PlayerCharacters.GetAsset(2).startStances = new CharacterStanceSettings();
        friendStances.stances[0].stanceID = 1;
        friendStances.stances.Add(new CharacterStanceSettings.StanceSettings { stanceID = claws.ID });
        Progression(Resources.Load<DatabaseCharacterStatProgression>("Database/Player/Stats/Characters/Hero_1").m_statProgression, 0, 1, 2, 3, 4);
        foreach (string stats in new[] { "Hero_1", "Friend_2" })
            Resources.Load<DatabaseCharacterStatProgression>("Database/Player/Stats/Characters/" + stats).m_statProgression
                .SetStatProgression(Stats.Main.Health, new List<int> { 100 });
        var death = GameScene.Blank(Asset<ActiveStatus>("Database/Abilities/StatusSystem/ActiveStatuses/Death_3", DeathID));
        death.treatAsDead = true;
        GameScene.Blank(Asset<ActiveStatus>("Database/Abilities/StatusSystem/ActiveStatuses/Weak_4", WeakID));
        var settings = Resources.Load<GlobalSettings>("Database/Utility/Settings/GlobalSettings");
        settings.deathID = DeathID;
        settings.weakID = WeakID;
        var enemyStats = GameScene.Blank(Asset<DatabaseCharacterStatProgression>("Database/Player/Stats/Characters/Enemy_3", 3));
        enemyStats.m_statProgression.SetStatProgression(Stats.Main.Health, new List<int> { 20 });

        var party = Asset<PartySetup>("Database/Enemy/Parties/Fight_2", FightPartyID);
        party.arenaOverride = new ArenaConnection { arenaID = ArenaID };
        party.teams.Clear();
        foreach (int enemy in new[] { Beast, Bird })
        {
            BaseCharacter character = DatabaseLoader.PlayerCharacters.GetAsset(enemy);
            GameScene.Blank(character);
            character.m_statProgressionID = enemyStats.ID;
            character.startStances.stances[0].stanceID = claws.ID;
            character.m_rewards = new CharacterRewards(30, 20, 30);
            character.itemDrops.guaranteedDrop.items.Add(new LevelItem { m_item = new GameItem(InventoryManager.ItemType.Material, Ore.ID, 1) });
            party.teams.Add(new PartySetup.Team { setup = enemy, slot = party.teams.Count == 0 ? SlotManager.Slots.Front_Right : SlotManager.Slots.Back_Right });
        }
        party.introCameras.Add(BattleCameraID);
        party.defaultCameras.Add(BattleCameraID);
        Ability("Database/Abilities/Abilities/Maul_5", MaulID, BaseAbility.ModifyStatType.Damage, 1000);
        var jaws = GameScene.Blank(Asset<DatabaseCharacterStance>("Database/Player/Stances/Jaws_3", 3));
        jaws.weaponTypes = BaseWeapon.WeaponType.Unarmed;
        jaws.abilities[0].ability = MaulID;
        BaseCharacter mauler = GameScene.Blank(DatabaseLoader.PlayerCharacters.GetAsset(BeastAlt));
        mauler.m_statProgressionID = enemyStats.ID;
        mauler.startStances.stances[0].stanceID = jaws.ID;
        var doom = Asset<PartySetup>("Database/Enemy/Parties/Doom_3", DoomPartyID);
        doom.arenaOverride = party.arenaOverride;
        doom.teams[0].setup = BeastAlt;
        doom.teams[0].slot = SlotManager.Slots.Front_Right;
        doom.introCameras = party.introCameras;
        doom.defaultCameras = party.defaultCameras;

        DatabaseLoader.PlayerCharacters.LoadList();
        DatabaseLoader.Abilities.LoadList();
        DatabaseLoader.ActiveStatuses.LoadList();
        DatabaseLoader.Stances.LoadList();
        DatabaseLoader.CharacterStats.LoadList();
        DatabaseLoader.EnemyParties.LoadList();
    }
}
