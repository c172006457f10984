/*
 * Turns a fixed set of names into int keys by calling string.GetHashCode on each literal once,
 * when the class is first used, and exposes them as public static fields so callers can compare or
 * look up ints instead of strings. Each key is the hash of its literal, not of its field name, and
 * the literal is case-sensitive. The five Get methods map a small index to one key from a pair or
 * set of these fields, and return the first key for any index they do not list. String hash codes
 * are not guaranteed stable across runtimes or processes, so these values suit in-memory matching
 * rather than storage.
 */
using UnityEngine;

public static class GUIStrings {
	/// <summary>
	/// The static initializers run before any field of the class is read, so every key already
	/// holds its hash by the time a Get method returns it.
	/// </summary>
	public static int Body = "Body".GetHashCode();
	/// <summary>
	/// The hashed literal is "OK" in capitals, so a key built from "Ok" is not guaranteed to equal
	/// this one.
	/// </summary>
	public static int Ok = "OK".GetHashCode();
	public static int Cancel = "Cancel".GetHashCode();
	public static int No = "No".GetHashCode();
	public static int Name = "Name".GetHashCode();
	public static int Icon = "Icon".GetHashCode();
	public static int Equipped = "Equipped".GetHashCode();
	public static int IsNew = "IsNew".GetHashCode();
	public static int Quantity = "Quantity".GetHashCode();
	public static int Cost = "Cost".GetHashCode();

	public static int InputItemName = "InputItemName".GetHashCode();
	public static int InputQuantity = "InputQuantity".GetHashCode();
	public static int OutputItemName = "OutputItemName".GetHashCode();
	public static int OutputQuantity = "OutputQuantity".GetHashCode();

	public static int Content = "Content".GetHashCode();
	public static int Level = "Level".GetHashCode();
	public static int HP = "HP".GetHashCode();
    public static int HPBar = "HPBar".GetHashCode();
    public static int NextXP = "NextXP".GetHashCode();
    public static int XPBar = "XPBar".GetHashCode();
	public static int StanceIcon = "StanceIcon".GetHashCode();
	public static int TP = "TP".GetHashCode();

	public static int Stats = "Stats".GetHashCode();
	public static int PerksList = "PerksList".GetHashCode();
	public static int WeaponName = "WeaponName".GetHashCode();

    public static int FriendshipLevel = "FriendshipLevel".GetHashCode();
    public static int FriendshipLevelBar = "FriendshipLevelBar".GetHashCode();
    public static int FriendshipBar = "FriendshipBar".GetHashCode();
    public static int FriendshipXPBar = "FriendshipXPBar".GetHashCode();
    public static int Text = "Text".GetHashCode();

    public static int SP = "SP".GetHashCode();
	public static int SPBar = "SPBar".GetHashCode();
	public static int BBBar = "BBBar".GetHashCode();
    public static int Active = "Active".GetHashCode();
    public static int Ability1 = "Ability1".GetHashCode();
    public static int Ability2 = "Ability2".GetHashCode();
    public static int Ability3 = "Ability3".GetHashCode();
    public static int Ability4 = "Ability4".GetHashCode();
    public static int ButtonIcon = "ButtonIcon".GetHashCode();
    public static int ProgressBar = "ProgressBar".GetHashCode();
    public static int Description = "Description".GetHashCode();
    public static int FlickerBar = "FlickerBar".GetHashCode();

	/// <summary>
	/// These four panel keys can also be reached by index through GetPlayerPartyPanel, which maps 0
	/// to 3 onto them in order.
	/// </summary>
	public static int P1Panel = "P1Panel".GetHashCode();
	public static int P2Panel = "P2Panel".GetHashCode();
	public static int P3Panel = "P3Panel".GetHashCode();
	public static int P4Panel = "P4Panel".GetHashCode();

	/// <summary>
	/// The Friendship bars, the BattleBond bars and both glow kinds each come as a 1 and a 2
	/// variant. The Get methods below pick between them with index 0 for the first and 1 for the
	/// second.
	/// </summary>
	public static int Friendship1Bar = "Friendship1Bar".GetHashCode();
	public static int Friendship2Bar = "Friendship2Bar".GetHashCode();
	public static int MaxSPBar = "MaxSPBar".GetHashCode();
	public static int StatusIcons = "StatusIcons".GetHashCode();
	public static int Status = "Status".GetHashCode();
	public static int BattleBond1Bar = "BattleBond1Bar".GetHashCode();
	public static int BattleBond2Bar = "BattleBond2Bar".GetHashCode();
	public static int Friendship1FullGlow = "Friendship1FullGlow".GetHashCode();
	public static int Friendship2FullGlow = "Friendship2FullGlow".GetHashCode();
	public static int Friendship1SegmentGlow = "Friendship1SegmentGlow".GetHashCode();
	public static int Friendship2SegmentGlow = "Friendship2SegmentGlow".GetHashCode();

	public static int Turns = "Turns".GetHashCode();
	/// <summary>
	/// P1 through P6 are separate keys from the P1Panel to P4Panel set, and no method here returns
	/// any of them.
	/// </summary>
	public static int P1 = "P1".GetHashCode();
	public static int P2 = "P2".GetHashCode();
	public static int P3 = "P3".GetHashCode();
	public static int P4 = "P4".GetHashCode();
	public static int P5 = "P5".GetHashCode();
	public static int P6 = "P6".GetHashCode();

	public static int Separator = "Separator".GetHashCode();
    public static int LocationText = "LocationText".GetHashCode();
    public static int ProgressText = "ProgressText".GetHashCode();
	public static int GameTimeText = "GameTimeText".GetHashCode();
	public static int CorruptedText = "CorruptedText".GetHashCode();
	public static int EmptyText = "EmptyText".GetHashCode();

    /// <summary>
    /// The hashed literal is "Slot_" with a trailing underscore, so this key matches only a hash of
    /// that exact string, not a hash of "Slot".
    /// </summary>
    public static int Slot = "Slot_".GetHashCode();
    public static int SlotText = "SlotText".GetHashCode();
	public static int MeleeWeaponName = "MeleeWeaponName".GetHashCode();
	public static int MeleeStance = "MeleeStance".GetHashCode();
	public static int MeleeShortcutGUI = "MeleeShortcutGUI".GetHashCode();
	public static int RangedWeaponName = "RangedWeaponName".GetHashCode();
	public static int RangedStance = "RangedStance".GetHashCode();
	public static int RangedShortcutGUI = "RangedShortcutGUI".GetHashCode();
	public static int Type = "Type".GetHashCode();
	public static int CurrentlyOwned = "CurrentlyOwned".GetHashCode();
	public static int Panel = "Panel".GetHashCode();
	public static int StatusPanel = "StatusPanel".GetHashCode();
	public static int RecipeMaterialList = "RecipeMaterialList".GetHashCode();
	public static int ItemTypeStrip = "ItemTypeStrip".GetHashCode();
	public static int RecipePanel = "RecipePanel".GetHashCode();
	public static int FriendsList = "FriendsList".GetHashCode();
	public static int ItemList = "ItemList".GetHashCode();
	public static int SlidesInstruction = "SlidesInstruction".GetHashCode();
	public static int SlideTutorial = "SlideTutorial".GetHashCode();
	public static int PrefabTutorial = "PrefabTutorial".GetHashCode();
	public static int Slide = "Slide".GetHashCode();
	public static int Counter = "Counter".GetHashCode();
	public static int QuestLogList = "QuestLogList".GetHashCode();
	public static int QuestLogPanel = "QuestLogPanel".GetHashCode();
	public static int Objectives = "Objectives".GetHashCode();
	public static int ZoneIcons = "ZoneIcons".GetHashCode();
	public static int ZoneCursor = "ZoneCursor".GetHashCode();
	public static int ZoneList = "ZoneList".GetHashCode();
	public static int QuestText = "QuestText".GetHashCode();
	public static int TopPanel = "TopPanel".GetHashCode();
	public static int Location = "Location".GetHashCode();
	public static int Daler = "Daler".GetHashCode();
	public static int TabHeader = "TabHeader".GetHashCode();
	public static int FriendName = "FriendName".GetHashCode();
	public static int ConsumablesList = "ConsumablesList".GetHashCode();
	public static int ItemTypeText = "ItemTypeText".GetHashCode();
	public static int Image = "Image".GetHashCode();
	public static int AbilityFrame = "AbilityFrame".GetHashCode();
	public static int ItemPanel = "ItemPanel".GetHashCode();
	public static int CurrentStanceName = "CurrentStanceName".GetHashCode();
	public static int PreviousCharacter = "PreviousCharacter".GetHashCode();
	public static int FirstCharacter = "FirstCharacter".GetHashCode();
	public static int TurnSequenceList = "TurnSequenceList".GetHashCode();
	public static int AbilityFrames = "AbilityFrames".GetHashCode();
	public static int OtherStanceIcon = "OtherStanceIcon".GetHashCode();
	public static int TurnSequence = "TurnSequence".GetHashCode();
	public static int PlayerPartyTemplate = "PlayerPartyTemplate".GetHashCode();
	public static int EnemyPartyTemplate = "EnemyPartyTemplate".GetHashCode();
	public static int CharacterName = "CharacterName".GetHashCode();
	public static int Dialog = "Dialog".GetHashCode();
	public static int DialogText = "DialogText".GetHashCode();
	public static int Bubble = "Bubble".GetHashCode();
	public static int Branches = "Branches".GetHashCode();
	public static int ItemsList = "ItemsList".GetHashCode();
	public static int DalerPanel = "DalerPanel".GetHashCode();
    public static int Amri = "Amri".GetHashCode();
    public static int Bond = "Bond".GetHashCode();
    public static int AbilitiesRing = "AbilitiesRing".GetHashCode();
    public static int BondRing = "BondRing".GetHashCode();
    public static int UtilitiesRing = "UtilitiesRing".GetHashCode();
    public static int ItemRing = "ItemRing".GetHashCode();
    public static int Pair1 = "Pair1".GetHashCode();
    public static int Pair2 = "Pair2".GetHashCode();
    public static int LabelBonus = "LabelBonus".GetHashCode();
    public static int Rewards = "Rewards".GetHashCode();
	/// <summary>
	/// XPEarned and EarnedXP hash different literals, so they are two separate keys despite their
	/// similar names.
	/// </summary>
	public static int XPEarned = "XPEarned".GetHashCode();
	public static int DalerEarned = "DalerEarned".GetHashCode();
	public static int BonusCount = "BonusCount".GetHashCode();
	public static int EnemiesDefeated = "EnemiesDefeated".GetHashCode();
	public static int BattlesWon = "BattlesWon".GetHashCode();
	public static int Rank = "Rank".GetHashCode();
	public static int BonusXPBar = "BonusXPBar".GetHashCode();
    public static int EarnedXP = "EarnedXP".GetHashCode();
    public static int LevelUp = "LevelUp".GetHashCode();
    public static int BonusXP = "BonusXP".GetHashCode();
    public static int BonusXPLabel = "BonusXPLabel".GetHashCode();
	public static int BondUp = "BondUp".GetHashCode();
	public static int Language = "Language".GetHashCode();
	public static int LanguageList = "LanguageList".GetHashCode();

	public static int Destination = "Destination".GetHashCode();
	/// <summary>
	/// Friendship1 and Friendship2 are separate keys from Friendship1Bar and Friendship2Bar, and no
	/// method here returns them.
	/// </summary>
	public static int Friendship1 = "Friendship1".GetHashCode();
	public static int Friendship2 = "Friendship2".GetHashCode();
	public static int Reserve = "Reserve".GetHashCode();
	public static int ReservePanel = "ReservePanel".GetHashCode();
	public static int MaxCraftable = "MaxCraftable".GetHashCode();
	public static int Title = "Title".GetHashCode();
	public static int ShopName = "ShopName".GetHashCode();
	public static int HintText = "HintText".GetHashCode();
	public static int Points = "Points".GetHashCode();
	public static int CharacterPanel = "CharacterPanel".GetHashCode();

	public static int PressStart = "PressStart".GetHashCode();
	public static int Version = "Version".GetHashCode();
	public static int User = "User".GetHashCode();
	public static int UserButton = "UserButton".GetHashCode();
	public static int SignIn = "SignIn".GetHashCode();
    public static int CanvasGroup = "CanvasGroup".GetHashCode();

    public static int WaterLevelBar = "WaterLevelBar".GetHashCode();
    public static int Sweetspot_Max = "Sweetspot_Max".GetHashCode();
    public static int Sweetspot_Min = "Sweetspot_Min".GetHashCode();
    public static int PlantName = "PlantName".GetHashCode();
    public static int PlantLevel = "PlantLevel".GetHashCode();
	public static int Battles = "Battles".GetHashCode();
    public static int CritterCount = "CritterCount".GetHashCode();
    public static int EngageTimer = "EngageTimer".GetHashCode();

    /// <summary>
    /// The field name and the literal differ: the value is the hash of "CraftAll", so it equals any
    /// other hash of that string whatever the field is called.
    /// </summary>
    public static int CraftTenButton = "CraftAll".GetHashCode();

    /// <summary>
    /// Returns the battle bond bar key for a friendship index: 0 gives BattleBond1Bar and 1 gives
    /// BattleBond2Bar. Any other value, such as -1 or 2, skips both branches and keeps the
    /// BattleBond1Bar value assigned on the first line, so out-of-range input never throws.
    /// </summary>
    public static int GetBondBar(int friendship) {
		int btnHash = BattleBond1Bar;
		if (friendship == 0) {
			btnHash = BattleBond1Bar;
		}
		else if (friendship == 1) {
			btnHash = BattleBond2Bar;
		}
		return btnHash;
	}

	/// <summary>
	/// Uses the same 0 or 1 choice as GetBondBar, over the Friendship bars. For example, friendship
	/// 1 returns Friendship2Bar, while friendship 3 matches neither branch and returns
	/// Friendship1Bar.
	/// </summary>
	public static int GetFriendshipBar(int friendship) {
		int btnHash = Friendship1Bar;
		if (friendship == 0) {
			btnHash = Friendship1Bar;
		}
		else if (friendship == 1) {
			btnHash = Friendship2Bar;
		}
		return btnHash;
	}

	/// <summary>
	/// Selects the full-glow key by the same rule: 1 yields Friendship2FullGlow, and 0 or any
	/// unlisted index yields Friendship1FullGlow.
	/// </summary>
	public static int GetFriendshipFullGlow(int friendship) {
		int btnHash = Friendship1FullGlow;
		if (friendship == 0) {
			btnHash = Friendship1FullGlow;
		}
		else if (friendship == 1) {
			btnHash = Friendship2FullGlow;
		}
		return btnHash;
	}

	/// <summary>
	/// Reads the same static fields as the methods above; the GUIStrings prefix does not change the
	/// result. Index 1 gives Friendship2SegmentGlow, and everything else gives
	/// Friendship1SegmentGlow.
	/// </summary>
	public static int GetFriendshipSegmentGlow(int friendship) {
		int btnHash = GUIStrings.Friendship1SegmentGlow;
		if (friendship == 0) {
			btnHash = GUIStrings.Friendship1SegmentGlow;
		}
		else if (friendship == 1) {
			btnHash = GUIStrings.Friendship2SegmentGlow;
		}
		return btnHash;
	}

	/// <summary>
	/// Maps a zero-based party index to a panel key: 0 to P1Panel, 1 to P2Panel, 2 to P3Panel and 3
	/// to P4Panel. The switch has no default case, so index 4 or -1 keeps the P1Panel value
	/// assigned before it, and a caller cannot tell that fallback apart from a real index 0.
	/// </summary>
	public static int GetPlayerPartyPanel(int index) {
		int btnHash = P1Panel;
		switch (index) {
			case 0:
				btnHash = P1Panel;
				break;
			case 1:
				btnHash = P2Panel;
				break;
			case 2:
				btnHash = P3Panel;
				break;
			case 3:
				btnHash = P4Panel;
				break;
		}
		return btnHash;	
	}
}
