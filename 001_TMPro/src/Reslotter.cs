/*
 * Copies game data assets between loaders set up in the scene and the static databases, and keeps
 * a list of assets numbered by ID with sortable views. DatabaseContainer holds one serialized
 * DatabaseAssetsLoader per category. Its Start pushes each loader's Assets into the matching
 * DatabaseLoader list or DatabaseItems item list and then destroys its own GameObject, while Fill
 * copies from the databases back into the loaders. DatabaseListContainer is a ScriptableObject
 * whose Add numbers assets from a serialized counter. Its Sort methods rebuild a separate,
 * unserialized ordered copy that GetOrderedItem reads, so a Sort call must come before any
 * GetOrderedItem call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Links loaders assigned in the inspector to the static databases; Start loads in one direction
/// and Fill in the other, each going through the categories in the same order.
/// </summary>
public class DatabaseContainer: MonoBehaviour
{

    /// <summary>
    /// Each field below is paired with the static list of the same name, except Ammo through
    /// Recipes, which pair with DatabaseItems.ItemList&lt;T&gt; for one item type.
    /// </summary>
    [SerializeField]
    DatabaseAssetsLoader PlayerCharacters;
    [SerializeField]
    DatabaseAssetsLoader Stances;
    [SerializeField]
    DatabaseAssetsLoader Friendships;
    [SerializeField]
    DatabaseAssetsLoader DefaultInventories;
    [SerializeField]
    DatabaseAssetsLoader EnemyParties;
    [SerializeField]
    DatabaseAssetsLoader CharacterStats;
    [SerializeField]
    DatabaseAssetsLoader FriendshipStats;
    [SerializeField]
    DatabaseAssetsLoader Abilities;
    [SerializeField]
    DatabaseAssetsLoader ActiveStatuses;
    [SerializeField]
    DatabaseAssetsLoader CharacterTraits;
    [SerializeField]
    DatabaseAssetsLoader ElementalChains;
    [SerializeField]
    DatabaseAssetsLoader Shops;
    [SerializeField]
    DatabaseAssetsLoader CraftingShops;
    [SerializeField]
    DatabaseAssetsLoader Critters;
	[SerializeField]
    DatabaseAssetsLoader NPCs;
    [SerializeField]
    DatabaseAssetsLoader AIPrograms;
    [SerializeField]
    DatabaseAssetsLoader SpudPlants;
    [SerializeField]
    DatabaseAssetsLoader SpudFruits;
    [SerializeField]
    DatabaseAssetsLoader Flowers;
    [SerializeField]
    DatabaseAssetsLoader Ammo;
    [SerializeField]
    DatabaseAssetsLoader SpudSeeds;
    [SerializeField]
    DatabaseAssetsLoader Weapons;
    [SerializeField]
    DatabaseAssetsLoader Gears;
    [SerializeField]
    DatabaseAssetsLoader Runes;
    [SerializeField]
    DatabaseAssetsLoader QuestItems;
    [SerializeField]
    DatabaseAssetsLoader Consumables;
    [SerializeField]
    DatabaseAssetsLoader Materials;
    [SerializeField]
    DatabaseAssetsLoader Recipes;
    [SerializeField]
    DatabaseAssetsLoader Levels;
    [SerializeField]
    DatabaseAssetsLoader Arenas;
    [SerializeField]
    DatabaseAssetsLoader Zones;
    [SerializeField]
    DatabaseAssetsLoader Worlds;
    [SerializeField]
    DatabaseAssetsLoader AbilityEffects;
    [SerializeField]
    DatabaseAssetsLoader Projectiles;
    [SerializeField]
    DatabaseAssetsLoader ConstantEffects;
    [SerializeField]
    DatabaseAssetsLoader MaterialEffects;
    [SerializeField]
    DatabaseAssetsLoader BattleCameras;
    [SerializeField]
    DatabaseAssetsLoader GameStates;
    [SerializeField]
    DatabaseAssetsLoader GameEvents;
    [SerializeField]
    DatabaseAssetsLoader Quests;
    [SerializeField]
    DatabaseAssetsLoader InputMaps;
    [SerializeField]
    DatabaseAssetsLoader Conversations;
    [SerializeField]
    DatabaseAssetsLoader VisualCharacters;
    [SerializeField]
    DatabaseAssetsLoader CutsceneActors;
    [SerializeField]
    DatabaseAssetsLoader Tutorials;
    [SerializeField]
    DatabaseAssetsLoader Configs;
    [SerializeField]
    DatabaseAssetsLoader Warps;
    [SerializeField]
    DatabaseAssetsLoader MapPoints;
	[SerializeField]
    DatabaseAssetsLoader DLCs;

	void Start()
	{
		DontDestroyOnLoad(gameObject);
		
		// Set before any LoadArray call below, so every load runs with this flag already true.
		DatabaseLoader.m_dynamicLoad = true;
		
		// Each call passes the loader's Assets array to the static list of the same category,
		// typed as BaseAsset.
		DatabaseLoader.PlayerCharacters.LoadArray<BaseAsset> (PlayerCharacters.Assets);
		DatabaseLoader.Stances.LoadArray<BaseAsset> (Stances.Assets);
		DatabaseLoader.Friendships.LoadArray<BaseAsset> (Friendships.Assets);
		DatabaseLoader.DefaultInventories.LoadArray<BaseAsset> (DefaultInventories.Assets);
		DatabaseLoader.EnemyParties.LoadArray<BaseAsset> (EnemyParties.Assets);
		DatabaseLoader.CharacterStats.LoadArray<BaseAsset> (CharacterStats.Assets);
		DatabaseLoader.FriendshipStats.LoadArray<BaseAsset> (FriendshipStats.Assets);
		DatabaseLoader.Abilities.LoadArray<BaseAsset> (Abilities.Assets);
		DatabaseLoader.ActiveStatuses.LoadArray<BaseAsset> (ActiveStatuses.Assets);
		DatabaseLoader.CharacterTraits.LoadArray<BaseAsset> (CharacterTraits.Assets);
		DatabaseLoader.ElementalChains.LoadArray<BaseAsset> (ElementalChains.Assets);
		DatabaseLoader.Shops.LoadArray<BaseAsset> (Shops.Assets);
		DatabaseLoader.CraftingShops.LoadArray<BaseAsset> (CraftingShops.Assets);
		DatabaseLoader.Critters.LoadArray<BaseAsset> (Critters.Assets);
		DatabaseLoader.NPCs.LoadArray<BaseAsset> (NPCs.Assets);
		DatabaseLoader.AIPrograms.LoadArray<BaseAsset> (AIPrograms.Assets);
		DatabaseLoader.SpudPlants.LoadArray<BaseAsset> (SpudPlants.Assets);
		DatabaseLoader.SpudFruits.LoadArray<BaseAsset> (SpudFruits.Assets);
		DatabaseLoader.Flowers.LoadArray<BaseAsset> (Flowers.Assets);
		// Item categories load into the list DatabaseItems returns for the generic item type, for
		// example AmmoItem for Ammo, rather than into a DatabaseLoader field.
		DatabaseItems.ItemList<AmmoItem>().LoadArray<BaseAsset> (Ammo.Assets);
		DatabaseItems.ItemList<SpudSeedItem>().LoadArray<BaseAsset> (SpudSeeds.Assets);
		DatabaseItems.ItemList<BaseWeapon>().LoadArray<BaseAsset> (Weapons.Assets);
		DatabaseItems.ItemList<BaseGear>().LoadArray<BaseAsset> (Gears.Assets);
		DatabaseItems.ItemList<RuneItem>().LoadArray<BaseAsset> (Runes.Assets);
		DatabaseItems.ItemList<QuestItem>().LoadArray<BaseAsset> (QuestItems.Assets);
		DatabaseItems.ItemList<ConsumableItem>().LoadArray<BaseAsset> (Consumables.Assets);
		DatabaseItems.ItemList<MaterialItem>().LoadArray<BaseAsset> (Materials.Assets);
		DatabaseItems.ItemList<CraftingRecipe>().LoadArray<BaseAsset> (Recipes.Assets);
		DatabaseLoader.Levels.LoadArray<BaseAsset> (Levels.Assets);
		DatabaseLoader.Arenas.LoadArray<BaseAsset> (Arenas.Assets);
		DatabaseLoader.Zones.LoadArray<BaseAsset> (Zones.Assets);
		DatabaseLoader.Worlds.LoadArray<BaseAsset> (Worlds.Assets);
		DatabaseLoader.AbilityEffects.LoadArray<BaseAsset> (AbilityEffects.Assets);
		DatabaseLoader.Projectiles.LoadArray<BaseAsset> (Projectiles.Assets);
		DatabaseLoader.ConstantEffects.LoadArray<BaseAsset> (ConstantEffects.Assets);
		DatabaseLoader.MaterialEffects.LoadArray<BaseAsset> (MaterialEffects.Assets);
		DatabaseLoader.BattleCameras.LoadArray<BaseAsset> (BattleCameras.Assets);
		DatabaseLoader.GameStates.LoadArray<BaseAsset> (GameStates.Assets);
		DatabaseLoader.GameEvents.LoadArray<BaseAsset> (GameEvents.Assets);
		DatabaseLoader.Quests.LoadArray<BaseAsset> (Quests.Assets);
		DatabaseLoader.Conversations.LoadArray<BaseAsset> (Conversations.Assets);
		DatabaseLoader.VisualCharacters.LoadArray<BaseAsset> (VisualCharacters.Assets);
		DatabaseLoader.CutsceneActors.LoadArray<BaseAsset> (CutsceneActors.Assets);
		DatabaseLoader.Tutorials.LoadArray<BaseAsset> (Tutorials.Assets);
		DatabaseLoader.Configs.LoadArray<BaseAsset> (Configs.Assets);
		DatabaseLoader.Warps.LoadArray<BaseAsset> (Warps.Assets);
		DatabaseLoader.MapPoints.LoadArray<BaseAsset> (MapPoints.Assets);
		DatabaseLoader.DLCs.LoadArray<BaseAsset>(DLCs.Assets);

		// Unity carries out Destroy after the current update, so the object is removed only after
		// every load above has run.
		Destroy(gameObject);
	}

	/// <summary>
	/// Reverse of Start: passes each static list to the loader of the same category through
	/// DatabaseAssetsLoader.Fill.
	/// </summary>
	public void Fill()
	{
		PlayerCharacters.Fill (DatabaseLoader.PlayerCharacters);
		Stances.Fill (DatabaseLoader.Stances);
		Friendships.Fill (DatabaseLoader.Friendships);
		DefaultInventories.Fill (DatabaseLoader.DefaultInventories);
		EnemyParties.Fill (DatabaseLoader.EnemyParties);
		CharacterStats.Fill (DatabaseLoader.CharacterStats);
		FriendshipStats.Fill (DatabaseLoader.FriendshipStats);
		Abilities.Fill (DatabaseLoader.Abilities);
		ActiveStatuses.Fill (DatabaseLoader.ActiveStatuses);
		CharacterTraits.Fill (DatabaseLoader.CharacterTraits);
		ElementalChains.Fill (DatabaseLoader.ElementalChains);
		Shops.Fill (DatabaseLoader.Shops);
		CraftingShops.Fill (DatabaseLoader.CraftingShops);
		Critters.Fill (DatabaseLoader.Critters);
		NPCs.Fill (DatabaseLoader.NPCs);
		AIPrograms.Fill (DatabaseLoader.AIPrograms);
		SpudPlants.Fill (DatabaseLoader.SpudPlants);
		SpudFruits.Fill (DatabaseLoader.SpudFruits);
		Flowers.Fill (DatabaseLoader.Flowers);
		// Item categories read from DatabaseItems.ItemList<T>, the same lists Start loaded into.
		Ammo.Fill (DatabaseItems.ItemList<AmmoItem> ());
		SpudSeeds.Fill (DatabaseItems.ItemList<SpudSeedItem> ());
		Weapons.Fill (DatabaseItems.ItemList<BaseWeapon> ());
		Gears.Fill (DatabaseItems.ItemList<BaseGear> ());
		Runes.Fill (DatabaseItems.ItemList<RuneItem> ());
		QuestItems.Fill (DatabaseItems.ItemList<QuestItem> ());
		Consumables.Fill (DatabaseItems.ItemList<ConsumableItem> ());
		Materials.Fill (DatabaseItems.ItemList<MaterialItem> ());
		Recipes.Fill (DatabaseItems.ItemList<CraftingRecipe> ());
		Levels.Fill (DatabaseLoader.Levels);
		Arenas.Fill (DatabaseLoader.Arenas);
		Zones.Fill (DatabaseLoader.Zones);
		Worlds.Fill (DatabaseLoader.Worlds);
		AbilityEffects.Fill (DatabaseLoader.AbilityEffects);
		Projectiles.Fill (DatabaseLoader.Projectiles);
		ConstantEffects.Fill (DatabaseLoader.ConstantEffects);
		MaterialEffects.Fill (DatabaseLoader.MaterialEffects);
		BattleCameras.Fill (DatabaseLoader.BattleCameras);
		GameStates.Fill (DatabaseLoader.GameStates);
		GameEvents.Fill (DatabaseLoader.GameEvents);
		Quests.Fill (DatabaseLoader.Quests);
		Conversations.Fill (DatabaseLoader.Conversations);
		VisualCharacters.Fill (DatabaseLoader.VisualCharacters);
		CutsceneActors.Fill (DatabaseLoader.CutsceneActors);
		Tutorials.Fill (DatabaseLoader.Tutorials);
		Configs.Fill (DatabaseLoader.Configs);
		Warps.Fill (DatabaseLoader.Warps);
		MapPoints.Fill (DatabaseLoader.MapPoints);
		DLCs.Fill (DatabaseLoader.DLCs);
    }

}
/// <summary>
/// Ordered store of BaseAsset entries that Unity can save as an asset; list and itemCount persist,
/// and the sorted view does not.
/// </summary>
[Serializable]
public class DatabaseListContainer : ScriptableObject
{
    /// <summary>
    /// Assets in the order they were added; the indexer and RemoveAt work on this list, not on the
    /// sorted view.
    /// </summary>
    [SerializeField]
    private List<BaseAsset> list;
    /// <summary>
    /// Snapshot built by a Sort method; null until one runs, and not updated by later Add, Remove
    /// or indexer writes.
    /// </summary>
    [NonSerialized]
    private List<BaseAsset> orderedList;
    /// <summary>
    /// Next ID to hand out; it only grows and is serialized with the list, so numbering continues
    /// after a reload.
    /// </summary>
    [SerializeField]
    private int itemCount;

    /// <summary>
    /// Gives a fresh instance an empty list and a counter of zero; when list already has a value,
    /// both are left as they are.
    /// </summary>
    public DatabaseListContainer()
    {
        if (list == null)
        {
            list = new List<BaseAsset>();
            itemCount = 0;
        }
    }

    /// <summary>
    /// An asset already in the list is ignored and keeps its first ID. Otherwise it gets the
    /// counter as its ID and the counter advances: adding A and B gives IDs 0 and 1, and after
    /// removing A, adding C gives C the ID 2.
    /// </summary>
    public void Add(BaseAsset asset)
    {
        if(!list.Contains(asset))
        {
            list.Add(asset);
            asset.ID = itemCount;
            itemCount++;
        }
    }

    /// <summary>
    /// Only drops the entry and leaves itemCount untouched, so the freed ID is not handed out
    /// again; returns false when the asset was not present.
    /// </summary>
    public bool Remove(BaseAsset asset)
    {
        return list.Remove(asset);
    }

    /// <summary>
    /// Returns the removed asset, or null when index is at or past Count; a negative index reaches
    /// list[index], which throws ArgumentOutOfRangeException.
    /// </summary>
    public BaseAsset RemoveAt(int index)
    {
        if (index < list.Count)
        {
            BaseAsset asset = list[index];
            list.RemoveAt(index);
            return asset;
        }

        return null;
    }

    public int Count
    {
        get { return list.Count; }
    }

    /// <summary>
    /// Reads and writes by position in the order of addition; a set replaces the entry without
    /// changing its ID or itemCount.
    /// </summary>
    public BaseAsset this[int index]
    {
        get { return list[index]; }
        set { list[index] = value; }
    }

    /// <summary>
    /// Reads the snapshot from the last Sort call; a negative index or one past the end gives null
    /// instead of throwing.
    /// </summary>
    public BaseAsset GetOrderedItem(int index)
    {
        if (index < orderedList.Count && index >= 0)
        {
            return orderedList[index];
        }

        return null;

    }
    /// <summary>
    /// Copies list and sorts the copy by ascending ID; for assets numbered by Add this is the order
    /// they were added, so IDs 2, 0, 1 come out as 0, 1, 2.
    /// </summary>
    public void SortByDate()
    {
        orderedList = new List<BaseAsset>();
        for (int i = 0; i < list.Count; i++)
        {
            orderedList.Add(list[i]);
        }

        orderedList.Sort(delegate(BaseAsset x, BaseAsset y)
        {
            return x.ID.CompareTo(y.ID);
        });
    }

    /// <summary>
    /// Uses the same ascending ID comparison as SortByDate.
    /// </summary>
    public void SortByID()
    {
        orderedList = new List<BaseAsset>();
        for (int i = 0; i < list.Count; i++)
        {
            orderedList.Add(list[i]);
        }

        orderedList.Sort(delegate(BaseAsset x, BaseAsset y)
        {
            return x.ID.CompareTo(y.ID);
        });
    }

    /// <summary>
    /// Copies list without sorting, so GetOrderedItem(i) matches this[i] until the list changes.
    /// </summary>
    public void SortByIndex()
    {
        orderedList = new List<BaseAsset>();
        for (int i = 0; i < list.Count; i++)
        {
            orderedList.Add(list[i]);
        }
    }

    /// <summary>
    /// Orders the copy by ascending Name, comparing names with CompareTo.
    /// </summary>
    public void SortByName()
    {
        orderedList = new List<BaseAsset>();
        for (int i = 0; i < list.Count; i++)
        {
            orderedList.Add(list[i]);
        }

        orderedList.Sort(delegate(BaseAsset x, BaseAsset y)
        {
            return x.Name.CompareTo(y.Name);
        });
    }

}
