/*
 * Game-wide settings asset reached through the static Instance, which returns the copy held by
 * DatabaseLoader rather than any particular object. It groups nested serializable sections for
 * player defaults, GUI timing and unlock requirements, battle tuning and action costs. It also
 * holds default camera lists, asset IDs, build information and the level build index maps. Several
 * properties turn stored IDs into assets by asking DatabaseLoader's tables on each read. Enabling
 * is passed down from the asset to the battle section and on to its battle output.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GlobalSettings : BaseAsset
{
	public enum Platform
	{
		XBO,
		PS4,
		WiiU,
		PC
	}
	[System.Serializable]
	public class PlayerSettings
	{
		public PlayerPrefab			defaultController = new PlayerPrefab();
		[SerializeField]
		public CrystalPrefab		crystal;
		public bool					m_cameraMoveDirectionSave;
		[SerializeField]
		public GameItem				m_crystalItem;
		public bool					m_enableCheckpoints;
		public float				m_maxPlayerHeight = 2.0f;
		public DynamicShadowProjector.ShadowTextureRenderer	m_shadowRendererPrefab;
		public DynamicShadowProjector.ShadowTextureRenderer	m_shadowRendererPrefabLarge;
		[SerializeField]
		public List<SlotManager.Slots> defaultPlayerPartySlots = new List<SlotManager.Slots>();

		/// <summary>
		/// Any out-of-range index, whether negative or past the configured party slots, gives
		/// Slots.Non instead of throwing.
		/// </summary>
		public SlotManager.Slots GetDefaultSlot(int index)
		{
			if (index >= 0 && index < defaultPlayerPartySlots.Count)
				return defaultPlayerPartySlots[index];
			return SlotManager.Slots.Non;
		}
	}
	[System.Serializable]
	public class GUISettings
	{
		public float				basicTweenTime = 0.075f;
		public float				defaultTextWindowTime = 3.0f;
		public Sprite				m_dalerIcon;
		// Requirements
		public ActionRequirement	m_journalRequirement = new ActionRequirement();
		public ActionRequirement	m_bestiaryRequirement = new ActionRequirement();
		public ActionRequirement	m_talentsRequirement = new ActionRequirement();
		public ActionRequirement	m_equipmentRequirement = new ActionRequirement();
		// Sprite assets that will be included in advanced text mesh pro text
		public TMPro.SpriteAssetParent	m_mainSpriteAssetParent;

	}
	[System.Serializable]
	public class BattleActionSettings
	{
		[System.Serializable]
		public class BattleActionCosts : EnumDictionary<BattleAction.ActionCost, float>
		{
			public BattleActionCosts() : base() {}
		}
		[System.Serializable]
		public class UtilityActionCosts : EnumDictionary<AbilityManager.UtilityAction, BattleAction.ActionCost>
		{
			public UtilityActionCosts() : base() {}
		}

		[SerializeField]
		public BattleActionCosts m_actionCosts = new BattleActionCosts();
		[SerializeField]
		public UtilityActionCosts m_utilityCosts = new UtilityActionCosts();

		/// <summary>
		/// Both lookups go straight through the enum dictionaries' indexers. GetCostType gives the
		/// cost category of a utility action, and GetCost turns a category into a float, so the two
		/// can be chained to price a utility action.
		/// </summary>
		public float GetCost(BattleAction.ActionCost costType) { return m_actionCosts[costType]; }
		public BattleAction.ActionCost GetCostType(AbilityManager.UtilityAction utilityAction) { return m_utilityCosts[utilityAction]; }

	}

	[System.Serializable]
	public class BattleSettings
	{
		// Settings prefabs
		public DissolveSettings			m_defaultDissolveSettings;

		[SerializeField]
		public BattleOutput battleOutput = new BattleOutput();

		[Tooltip("0.1f randomness means +/- 10% applied to every formula result")]
		[Range(0, 1.0f)] public float	defaultRandomness = 0.1f;
		public int						baseCriticalChance = 10;
		public int						baseCriticalValue = 200;
		public int						baseMissChance = 5;
		public int						baseStealChance = 90;
		[Tooltip("Mana each target has at the beginning of combat (remember, you gain points when a turn begins)")]
		public int						beginningSP = 3;
		[Tooltip("Mana gained when a target starts their turn")]
		public int						regeneratedSPPerTurn = 1;
		[Tooltip("Mana gained when a target waits on their turn")]
		public int						regeneratedSPFromWaiting = 1;
		[Tooltip("The percentage of incoming damage that gets converted directly into FP")]
		[Range(0, 1)] public float		fpIncomingConversionRate = 0.2f;
		[Tooltip("The percentage of OUTGOING damage OR HEALING that gets converted directly into FP")]
		[Range(0, 1)] public float		fpOutgoingConversionRate = 0.2f;
		[Tooltip("How long to wait between fade-in and the battle actually starting")]
		public float					battleStartDelay = 1f;
		[Tooltip("How long to wait between turns")]
		public float					battleTurnDelay = 1f;
		[Tooltip("How long to wait from last enemy dead to show victory screen")]
		public float					m_battleEndDelay = 2f;
		[Tooltip("How long a battle action announcement stays on screen")]
		public float					battlePromptTime = 1f;
		[Tooltip("How big the turn queue in the upper-left is")]
		public int						m_visualQueueLength = 7;
		[Tooltip("Time that the screen will FLASH when landing a CRITICAL")]
		public float					cameraFlashTime = 0.2f;
		public float					criticalIntensity = -40f;
		[Tooltip("How many seconds before a visual effect's gameobject is destroyed. This will very often exceed the lifetime of the actual effect. Increase this if the related particle effects or audio are 'cut off' before they can complete")]
		public float					visualEffectLifetime = 5f;
		[Tooltip("Seconds from when a critter spots the player to when it engages if it does not touch the player")]
		public float					m_battleEngageTime = 5f;
		[Tooltip("When fleeing, the engage system is paused for this amount of time")]
		public float					m_fleeEngangePauseTime = 5f;
		public float					m_experienceFactor = 0.25f;
		public int						m_baseLuckChance = 10;
		public float					m_luckChanceDivision = 375;
		[Tooltip("Percent below which player HP bars will flicker")]
		[Range(0,1.0f)]
		public float					m_hpFlickerPercent = 0.25f;
		public float					m_respawnTime = 120.0f;	// How long after a battle until a critter spawner spawns a new wave of critters
		public float					m_flowerRespawnTime = 120.0f;
		[MinMaxRange(1.0f, 100.0f)]
		public MinMaxRange				m_critterSpawnerProximity = new MinMaxRange(20.0f, 30.0f);


		public BattlePromptSelection	m_partyFeignedDeathMessage;
		public BattlePromptSelection	m_fleeMessage;
		public LocalizationSelection	m_tournamentGoldLocalization;
		public LocalizationSelection	m_tournamentSilverLocalization;
		public LocalizationSelection	m_tournamentBronzeLocalization;
		public Sprite					m_damageUpIcon;
		public Sprite					m_damageDownIcon;
		public Sprite					m_fleeIcon;
		public Sprite					m_shoutIcon;
		public GhostManager.GhostsList	m_ghostsList = new GhostManager.GhostsList();
		public BattleActionSettings		m_actionSettings = new BattleActionSettings();
		public VibrationSettings		m_criticalVibration = new VibrationSettings();

		public int						m_swapEffectID;
		public int						m_requiredGhostRuneID;
		public int						m_showFastButtonAfterTurns = 10;
		/// <summary>
		/// This is a plain serializable class, so Unity does not call this method on its own. It
		/// runs only when the owning settings asset forwards its OnEnable, and it passes the call
		/// on to the battle output.
		/// </summary>
		public void OnEnable()
		{
			battleOutput.OnEnable();
		}
	}


	public Platform platformInput;


	/// <summary>
	/// A const is not serialized by Unity, so this value is the same for every settings asset and
	/// cannot be edited in the inspector.
	/// </summary>
	public const float tapDelay = 0.15f;
	/// <summary>
	/// Unity already serializes public fields, so SerializeField on these public members adds
	/// nothing.
	/// </summary>
	[SerializeField]
	public List<int>		defaultStaticCameras = new List<int>();
	[SerializeField]
	public List<int>		defaultIntroCameras = new List<int>();
	[SerializeField]
	public List<int>		defaultVictoryCameras = new List<int>();
	[SerializeField]
	public List<int>		defaultDefeatCameras = new List<int>();
	[SerializeField]
	public ArenaConnection	defaultArena;
	public int				m_runeHighlightEffectID;
	public int				deathID;
	public int				weakID;
	public int				m_defaultSaveID;
	public int				m_devConfigID;
	public int				m_buildConfigID;
	[SerializeField]
	GlobalLevelSettings		m_levelSettings;
	public string			m_buildVersion;
	public int				m_buildRevision;
	public int				m_homeBaseZoneID;
	public int				m_minimumSaveRevision;
	public int				m_itemQuantityLimit = 999;

	public bool				m_usePooling = true;

	[SerializeField]
	public PlayerSettings playerSettings = new PlayerSettings();
	[SerializeField]
	public BattleSettings battle = new BattleSettings();
	[SerializeField]
	public GUISettings gui = new GUISettings();

	/// <summary>
	/// These properties keep no cache of their own: each read asks DatabaseLoader again, so a
	/// changed ID takes effect on the next read.
	/// </summary>
	public MaterialEffect RuneHighlightEffect { get { return DatabaseLoader.MaterialEffects.GetAsset(m_runeHighlightEffectID); } }
	public BuildConfig DevConfig { get { return DatabaseLoader.Configs.GetAsset(m_devConfigID); } }
	public BuildConfig BuildConfig { get { return DatabaseLoader.Configs.GetAsset(m_buildConfigID); } }

	public GlobalLevelSettings	LevelSettings { get { return m_levelSettings; } }

	public int				m_menuSceneID = -1;
	public InputManager.InputModes	m_inputModes = new InputManager.InputModes();

	public static GlobalSettings Instance { get { return DatabaseLoader.GlobalSettings; } }

	/// <summary>
	/// Forwarding here is how the nested battle section, and through it the battle output, get
	/// enabled.
	/// </summary>
	void OnEnable()
	{
		battle.OnEnable();
	}
}
