/*
 * Caches the game's asset database by path: each list of assets under a Resources folder, and each
 * single asset, is built once and then reused from static dictionaries. Typed properties name the
 * fixed folder or asset path for each kind of data. Lists load synchronously on first request
 * unless dynamic loading is on. PreloadDatabase turns dynamic loading on and creates a temporary,
 * persistent loader object whose coroutine fills the lists one by one through async requests, then
 * calls the queued handlers and destroys itself. LoadEverything and UnLoadEverything walk every
 * list returned by GetAllLists, one asset per frame, logging memory before and after.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using CodeStage.AdvancedFPSCounter;

public class DatabaseLoader : MonoBehaviour
{
  /// <summary>
  /// Cache of lists keyed by the exact path string passed in, so the same folder written two ways
  /// (with and without the trailing slash) gets two entries.
  /// </summary>
  private static Dictionary<string, IDList> lists;
  /// <summary>
  /// Single assets keyed by path without the "Database/" prefix; an entry can hold null when its
  /// load failed, and GetIndieAsset retries such entries.
  /// </summary>
  private static Dictionary<string, BaseAsset> indieAssets;

  /// <summary>
  /// When true, newly created lists are cached empty so they can be filled asynchronously;
  /// PreloadDatabase sets it and PreloadComplete clears it.
  /// </summary>
  public static bool m_dynamicLoad;

  /// <summary>
  /// Both dictionaries are created on first access, so the static getters work without any setup
  /// call.
  /// </summary>
  private static Dictionary<string, IDList> Lists
  {
    get
    {
      if (lists == null)
        lists = new Dictionary<string, IDList>();
      return lists;
    }
  }

  private static Dictionary<string, BaseAsset> IndieAssets
  {
    get
    {
      if (indieAssets == null)
        indieAssets = new Dictionary<string, BaseAsset>();
      return indieAssets;
    }
  }

  /// <summary>
  /// Non-generic lookup: it validates the path first, then returns the cached list or creates a
  /// plain IDList, which holds BaseAsset entries of any type found in the folder.
  /// </summary>
  public static IDList GetList(string path)
  {
    DatabasePaths.ValidateDatabasePath(path);

    IDList list;
    if(!Lists.TryGetValue(path, out list))
    {
      list = new IDList(path);
      // In dynamic mode the list is cached unloaded; its assets stay null until LoadListAsync
      // completes, so Count and the indexer need that load first.
      if(!m_dynamicLoad)
        list.LoadList();
      Lists[path] = list;
    }

    return list;
  }

  /// <summary>
  /// Typed lookup with no path validation. A cached list of another type for the same path, such as
  /// a plain IDList made by GetList(string), is replaced by a new GenericIDList&lt;T&gt;, which
  /// triggers a fresh load outside dynamic mode.
  /// </summary>
  public static GenericIDList<T> GetList<T>(string path) where T : BaseAsset
  {
    IDList list;
    if(!Lists.TryGetValue(path, out list))
    {
      list = new GenericIDList<T>(path);
      if(!m_dynamicLoad)
        list.LoadList();
      Lists[path] = list;
    }

    // The cast yields null both for a plain IDList and for a list created with a different T.
    GenericIDList<T> newList = list as GenericIDList<T>;
    if(newList == null)
    {
      newList = new GenericIDList<T>(path);
      if(!m_dynamicLoad)
        newList.LoadList();
      Lists[path] = newList;
    }

    return newList;
  }

  /// <summary>
  /// The !asset test is Unity's object check, so a missing entry, a cached null or a destroyed
  /// asset all cause a reload from Resources.
  /// </summary>
  public static T GetIndieAsset<T>(string path) where T : BaseAsset
  {
    BaseAsset asset;

    IndieAssets.TryGetValue(path, out asset);

    if(!asset)
    {
      asset = LoadIndieAsset<T>(path);
      IndieAssets[path] = asset;
    }
    // If the asset cached under this path is of another type, the cast returns null instead of
    // reloading.
    return asset as T;
  }

  private static BaseAsset LoadIndieAsset<T>(string path) where T : BaseAsset
  {
    // For example "Utility/Settings/GlobalSettings" is loaded from
    // "Database/Utility/Settings/GlobalSettings"; no asset of type T there gives null.
    return Resources.Load<T>("Database/" + path);
  }

  /// <summary>
  /// Every list property below calls GetList&lt;T&gt; on each read, so reads after the first are a
  /// dictionary lookup on the folder string, which is also the cache key.
  /// </summary>
  public static GenericIDList<BaseCharacter> PlayerCharacters
  {
    get
    {
      return GetList<BaseCharacter>("Player/Characters/");
    }
  }

  public static GenericIDList<DatabaseCharacterStance> Stances
  {
    get
    {
      return GetList<DatabaseCharacterStance>("Player/Stances/");
    }
  }

  /// <summary>
  /// Single-asset properties go through GetIndieAsset instead and are not part of the preload or
  /// GetAllLists.
  /// </summary>
  public static PlayerParty PlayerParty
  {
    get
    {
      return GetIndieAsset<PlayerParty>("Player/Party/PartyConfiguration");
    }
  }

  public static GenericIDList<Friendship> Friendships
  {
    get
    {
      return GetList<Friendship>("Player/Friendships/");
    }
  }

  public static GenericIDList<DefaultInventory> DefaultInventories
  {
    get
    {
      return GetList<DefaultInventory>("Player/Inventory/DefaultInventories/");
    }
  }

  public static GenericIDList<PartySetup> EnemyParties
  {
    get
    {
      return GetList<PartySetup>("Enemy/Parties/");
    }
  }

  public static GenericIDList<DatabaseCharacterStatProgression> CharacterStats
  {
    get
    {
      return GetList<DatabaseCharacterStatProgression>("Player/Stats/Characters/");
    }
  }

  public static GenericIDList<DatabaseFriendshipStatProgression> FriendshipStats
  {
    get
    {
      return GetList<DatabaseFriendshipStatProgression>("Player/Stats/Friendships/");
    }
  }

  public static GenericIDList<BaseAbility> Abilities
  {
    get
    {
      return GetList<BaseAbility>("Abilities/Abilities/");
    }
  }

  public static GenericIDList<ActiveStatus> ActiveStatuses
  {
    get
    {
      return GetList<ActiveStatus>("Abilities/StatusSystem/ActiveStatuses/");
    }
  }

  public static GenericIDList<CharacterTrait> CharacterTraits
  {
    get
    {
      return GetList<CharacterTrait>("Player/Traits/");
    }
  }

  public static GenericIDList<ElementalChain> ElementalChains
  {
    get
    {
      return GetList<ElementalChain>("Abilities/ElementalChains/");
    }
  }

  public static GlobalSettings GlobalSettings
  {
    get
    {
      return GetIndieAsset<GlobalSettings>("Utility/Settings/GlobalSettings");
    }
  }

  public static QuestSettings QuestSettings
  {
    get
    {
      return GetIndieAsset<QuestSettings>("Utility/Settings/QuestSettings");
    }
  }

  public static GlobalInputSettings InputSettings
  {
    get
    {
      return GetIndieAsset<GlobalInputSettings>("Utility/Settings/InputSettings");
    }
  }

  public static GlobalConversationSettings GlobalConversationSettings
  {
    get
    {
      return GetIndieAsset<GlobalConversationSettings>("Utility/Settings/GlobalConversationSettings");
    }
  }

  public static GlobalAudioSettings GlobalAudioSettings
  {
    get
    {
      return GetIndieAsset<GlobalAudioSettings>("Utility/Settings/GlobalAudioSettings");
    }
  }

  public static AchievementSettings AchievementSettings
  {
    get
    {
      return GetIndieAsset<AchievementSettings>("Utility/Settings/AchievementSettings");
    }
  }

  public static GenericIDList<ShopInfo> Shops
  {
    get
    {
      return GetList<ShopInfo>("Utility/Shops/");
    }
  }

  public static GenericIDList<CraftingShopInfo> CraftingShops
  {
    get
    {
      return GetList<CraftingShopInfo>("Utility/CraftingShops/");
    }
  }

  public static GenericIDList<DatabaseDLC> DLCs
  {
    get
    {
      return GetList<DatabaseDLC>("Utility/DLCs/");
    }
  }

  public static GenericIDList<DatabaseCritter> Critters
  {
    get
    {
      return GetList<DatabaseCritter>("AI/Critters/");
    }
  }

  public static GenericIDList<DatabaseNPC> NPCs
  {
    get
    {
      return GetList<DatabaseNPC>("AI/NPCS/");
    }
  }

  public static GenericIDList<AIProgram> AIPrograms
  {
    get
    {
      return GetList<AIProgram>("AI/Programs/");
    }
  }

  public static GenericIDList<SpudPlant> SpudPlants
  {
    get
    {
      return GetList<SpudPlant>("Harvesting/Plants/");
    }
  }

  public static GenericIDList<SpudFruit> SpudFruits
  {
    get
    {
      return GetList<SpudFruit>("Harvesting/Fruits/");
    }
  }

  public static GenericIDList<DatabaseFlower> Flowers
  {
    get
    {
      return GetList<DatabaseFlower>("Harvesting/Flowers/");
    }
  }

  public static GenericIDList<LevelInfo> Levels
  {
    get
    {
      return GetList<LevelInfo>("Scenes/Levels/");
    }
  }

  public static GenericIDList<ArenaInfo> Arenas
  {
    get
    {
      return GetList<ArenaInfo>("Scenes/Arenas/");
    }
  }

  public static GenericIDList<DatabaseZone> Zones
  {
    get
    {
      return GetList<DatabaseZone>("Scenes/Zones/");
    }
  }

  public static GenericIDList<DatabaseWorld> Worlds
  {
    get
    {
      return GetList<DatabaseWorld>("Scenes/Worlds/");
    }
  }

  public static GenericIDList<DatabaseMapPoint> MapPoints
  {
    get
    {
      return GetList<DatabaseMapPoint>("Scenes/MapPoints/");
    }
  }

  public static GenericIDList<AbilityEffect> AbilityEffects
  {
    get
    {
      return GetList<AbilityEffect>("Abilities/Effects/AbilityEffects/");
    }
  }

  public static GenericIDList<DatabaseProjectile> Projectiles
  {
    get
    {
      return GetList<DatabaseProjectile>("Abilities/Effects/Projectiles/");
    }
  }

  public static GenericIDList<ConstantEffect> ConstantEffects
  {
    get
    {
      return GetList<ConstantEffect>("Abilities/Effects/ConstantEffects/");
    }
  }

  public static GenericIDList<MaterialEffect> MaterialEffects
  {
    get
    {
      return GetList<MaterialEffect>("Abilities/Effects/MaterialEffects/");
    }
  }

  public static AudioEvents AudioEvents
  {
    get
    {
      return GetIndieAsset<AudioEvents>("Audio/AudioEvents");
    }
  }

  public static GenericIDList<DatabaseBattleCamera> BattleCameras
  {
    get
    {
      return GetList<DatabaseBattleCamera>("Utility/Cameras/");
    }
  }

  /// <summary>
  /// GameStates and GameEvents share the StateChain type but use different folders, so they are
  /// separate cache entries.
  /// </summary>
  public static GenericIDList<StateChain> GameStates
  {
    get
    {
      return GetList<StateChain>("States/Side/");
    }
  }

  public static GenericIDList<StateChain> GameEvents
  {
    get
    {
      return GetList<StateChain>("States/Events/");
    }
  }

  public static GenericIDList<DatabaseQuest> Quests
  {
    get
    {
      return GetList<DatabaseQuest>("States/Quests/");
    }
  }

  public static GenericIDList<Conversation> Conversations
  {
    get
    {
      return GetList<Conversation>("Conversations/");
    }
  }

  public static GenericIDList<DatabaseCharacter> VisualCharacters
  {
    get
    {
      return GetList<DatabaseCharacter>("VisualCharacters/");
    }
  }

  public static GenericIDList<DatabaseActor> CutsceneActors
  {
    get
    {
      return GetList<DatabaseActor>("Cutscenes/Actors/");
    }
  }

  public static GenericIDList<TutorialEvent> Tutorials
  {
    get
    {
      return GetList<TutorialEvent>("Utility/Tutorial/");
    }
  }

  public static GenericIDList<BuildConfig> Configs
  {
    get
    {
      return GetList<BuildConfig>("Utility/Configs/");
    }
  }

  public static GenericIDList<WarpPoint> Warps
  {
    get
    {
      return GetList<WarpPoint>("Utility/Warps/");
    }
  }
  
  public delegate void LoadComplete();

  /// <summary>
  /// Handlers queued while a preload runs; PreloadComplete invokes and clears them.
  /// </summary>
  private static event LoadComplete m_onLoadComplete;

  /// <summary>
  /// True whenever no preload is running, including before the first one, so RegisterToLoadComplete
  /// then calls handlers straight away.
  /// </summary>
  private static bool m_loadComplete = true;

  /// <summary>
  /// Object that hosts the preload and helper coroutines; LoadHelper depends on it, so async list
  /// loads need PreloadDatabase to have run and the object not yet destroyed.
  /// </summary>
  private static DatabaseLoader m_loader;

  public static void PreloadDatabase()
  {
    // Must be set before DoLoad reads the list properties, so the lists it creates are cached
    // empty for the async loads instead of loading synchronously.
    m_dynamicLoad = true;
    m_loadComplete = false;
    // Each call creates a new loader object and overwrites m_loader.
    m_loader = new GameObject("Loader").AddComponent<DatabaseLoader>();
    m_loader.PreLoad(PreloadComplete);
  }

  /// <summary>
  /// Leaving dynamic mode here makes lists first requested afterwards load synchronously. The event
  /// is cleared once its handlers are called, so a second preload calls only its own handlers.
  /// </summary>
  static void PreloadComplete()
  {
    m_loadComplete = true;
    m_dynamicLoad = false;
    // A handler that calls RegisterToLoadComplete runs at once, because m_loadComplete is already
    // true at this point.
    LoadComplete handlers = m_onLoadComplete;
    m_onLoadComplete = null;
    if(handlers != null)
      handlers();
  }

  /// <summary>
  /// Queues the handler while a preload is in progress; otherwise it runs before this method
  /// returns.
  /// </summary>
  public static void RegisterToLoadComplete(LoadComplete completeHandler)
  {
    if(!m_loadComplete)
    {
      m_onLoadComplete += completeHandler;
    }
    else
    {
      completeHandler();
    }
  }

  public void PreLoad(LoadComplete completeHandler)
  {
    // Keeps the loader alive across scene loads so its coroutines are not stopped partway through
    // the preload.
    DontDestroyOnLoad(gameObject);
    StartCoroutine(DoLoad(completeHandler));
  }

  /// <summary>
  /// Yielding each ResourceRequest suspends this coroutine until that request finishes, so the
  /// lists load one after another in this order. Each property read creates its list while
  /// m_dynamicLoad is true, and the list stays empty until its helper coroutine applies the loaded
  /// data.
  /// </summary>
  IEnumerator DoLoad(LoadComplete completeHandler)
  {
    yield return PlayerCharacters.LoadListAsync();
    yield return Stances.LoadListAsync();
    yield return Friendships.LoadListAsync();
    yield return DefaultInventories.LoadListAsync();
    yield return EnemyParties.LoadListAsync();
    yield return CharacterStats.LoadListAsync();
    yield return FriendshipStats.LoadListAsync();
    yield return Abilities.LoadListAsync();
    yield return ActiveStatuses.LoadListAsync();
    yield return CharacterTraits.LoadListAsync();
    yield return ElementalChains.LoadListAsync();
    yield return Shops.LoadListAsync();
    yield return CraftingShops.LoadListAsync();
    yield return Critters.LoadListAsync();
    yield return NPCs.LoadListAsync();
    yield return AIPrograms.LoadListAsync();
    yield return SpudPlants.LoadListAsync();
    yield return SpudFruits.LoadListAsync();
    yield return Levels.LoadListAsync();
    yield return Arenas.LoadListAsync();
    yield return Zones.LoadListAsync();
    yield return Worlds.LoadListAsync();
    yield return AbilityEffects.LoadListAsync();
    yield return Projectiles.LoadListAsync();
    yield return ConstantEffects.LoadListAsync();
    yield return MaterialEffects.LoadListAsync();
    yield return BattleCameras.LoadListAsync();
    yield return GameStates.LoadListAsync();
    yield return GameEvents.LoadListAsync();
    yield return Conversations.LoadListAsync();
    yield return VisualCharacters.LoadListAsync();
    yield return CutsceneActors.LoadListAsync();
    yield return Tutorials.LoadListAsync();
    yield return Configs.LoadListAsync();
    yield return Warps.LoadListAsync();
    yield return MapPoints.LoadListAsync();
    yield return DLCs.LoadListAsync();
    yield return Flowers.LoadListAsync();

    // Loaded data is applied by a separate LoadHelperFunction coroutine that checks isDone at end
    // of frame, so the last list may not be filled yet when this one resumes; these two waits give
    // it frames to finish before the handler runs.
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();

    completeHandler();

    // Destroying the object also stops any coroutine still running on it.
    Destroy(gameObject);
  }

  public delegate void ResourceRequestComplete(ResourceRequest request);

  /// <summary>
  /// Called by IDList.LoadListAsync; the wait runs on the current loader object, so m_loader must
  /// be set.
  /// </summary>
  public static void LoadHelper(ResourceRequest request, ResourceRequestComplete completeHandler)
  {
    m_loader.LoadListHelper(request, completeHandler);
  }

  public void LoadListHelper(ResourceRequest request, ResourceRequestComplete completeHandler)
  {
    StartCoroutine(LoadHelperFunction(request, completeHandler));
  }

  /// <summary>
  /// Checks once when started and then at each frame end, so the handler runs at once if the
  /// request is already done, or otherwise at the first end of frame after completion.
  /// </summary>
  IEnumerator LoadHelperFunction(ResourceRequest request, ResourceRequestComplete completeHandler)
  {
    while(!request.isDone)
    {
      yield return new WaitForEndOfFrame();
    }

    completeHandler(request);
  }

  /// <summary>
  /// Calls UnLoad on each asset in every list from GetAllLists and waits one end of frame after
  /// each, so it spans as many frames as there are assets. It needs GameManager.Instance; the
  /// memory logs are skipped when no active counter is found.
  /// </summary>
  public static IEnumerator UnLoadEverything()
  {
    Debug.Log("UNLOADING EVERYTHING - STARTED");

    AFPSCounter fpsCounter = GameManager.Instance.GetComponentInChildren<AFPSCounter>();
    if(fpsCounter && fpsCounter.isActiveAndEnabled)
    {
        Debug.Log("Memory Allocated Before UnLoading All: " + fpsCounter.memoryCounter.LastAllocatedValue);
    }

    List<IDList> lists = GetAllLists();

    for(int i=0;i<lists.Count;i++)
    {
      for(int j=0;j<lists[i].Count;j++)
      {
        Debug.Log("UnLoading: " + lists[i][j].Name);
        lists[i][j].UnLoad();
        yield return new WaitForEndOfFrame();
      }

      Debug.Log("UNLOADING EVERYTHING - List: "+lists[i].Path+" Object Count: "+lists[i].Count);
    }

    Debug.Log("UNLOADING EVERYTHING - FINISHED");

    if(fpsCounter && fpsCounter.isActiveAndEnabled)
    {
      // The counter is updated before LastAllocatedValue is read, so the logged figure is taken
      // after the loop rather than from an earlier sample.
      fpsCounter.memoryCounter.UpdateValue(true);
      Debug.Log("Memory Allocated After UnLoading All: " + fpsCounter.memoryCounter.LastAllocatedValue);
    }
  }

  /// <summary>
  /// Same per-asset, per-frame walk as UnLoadEverything, calling Load instead.
  /// </summary>
  public static IEnumerator LoadEverything()
  {
    Debug.Log("LOADING EVERYTHING - STARTED");

    AFPSCounter fpsCounter = GameManager.Instance.GetComponentInChildren<AFPSCounter>();
    if(fpsCounter && fpsCounter.isActiveAndEnabled)
    {
        Debug.Log("Memory Allocated Before Loading All: " + fpsCounter.memoryCounter.LastAllocatedValue);
    }

    List<IDList> lists = GetAllLists();

    for(int i=0;i<lists.Count;i++)
    {
      for(int j=0;j<lists[i].Count;j++)
      {
        Debug.Log("Loading: " + lists[i][j].Name);
        lists[i][j].Load();
        yield return new WaitForEndOfFrame();
      }

      Debug.Log("LOADING EVERYTHING - List: "+lists[i].Path+" Object Count: "+lists[i].Count);
    }

    Debug.Log("LOADING EVERYTHING - FINISHED");

    if(fpsCounter && fpsCounter.isActiveAndEnabled)
    {
      fpsCounter.memoryCounter.UpdateValue(true);
      Debug.Log("Memory Allocated After Loading All: " + fpsCounter.memoryCounter.LastAllocatedValue);
    }
  }

  /// <summary>
  /// Reading each property creates any list not yet cached and, outside dynamic mode, loads it, so
  /// building this list can itself cause synchronous loads. It also includes the item lists from
  /// DatabaseItems, which DoLoad does not preload.
  /// </summary>
  static List<IDList> GetAllLists()
  {
    List<IDList> lists = new List<IDList>();
    lists.Add(PlayerCharacters);
    lists.Add(Stances);
    lists.Add(Friendships);
    lists.Add(DefaultInventories);
    lists.Add(EnemyParties);
    lists.Add(CharacterStats);
    lists.Add(FriendshipStats);
    lists.Add(Abilities);
    lists.Add(ActiveStatuses);
    lists.Add(CharacterTraits);
    lists.Add(ElementalChains);
    lists.Add(Shops);
    lists.Add(CraftingShops);
    lists.Add(Critters);
    lists.Add(NPCs);
    lists.Add(AIPrograms);
    lists.Add(SpudPlants);
    lists.Add(SpudFruits);
    lists.Add(Flowers);
    lists.Add(DatabaseItems.ItemList(InventoryManager.ItemType.Ammo));
    lists.Add(DatabaseItems.ItemList(InventoryManager.ItemType.Consumable));
    lists.Add(DatabaseItems.ItemList(InventoryManager.ItemType.Material));
    lists.Add(DatabaseItems.ItemList(InventoryManager.ItemType.Quest));
    lists.Add(DatabaseItems.ItemList(InventoryManager.ItemType.Recipe));
    lists.Add(DatabaseItems.ItemList(InventoryManager.ItemType.Rune));
    lists.Add(DatabaseItems.ItemList(InventoryManager.ItemType.SpudSeed));
    lists.Add(DatabaseItems.ItemList(InventoryManager.ItemType.Weapon));
    lists.Add(Levels);
    lists.Add(Arenas);
    lists.Add(Zones);
    lists.Add(Worlds);
    lists.Add(AbilityEffects);
    lists.Add(Projectiles);
    lists.Add(ConstantEffects);
    lists.Add(MaterialEffects);
    lists.Add(BattleCameras);
    lists.Add(GameStates);
    lists.Add(GameEvents);
    lists.Add(Conversations);
    lists.Add(VisualCharacters);
    lists.Add(CutsceneActors);
    lists.Add(Tutorials);
    lists.Add(Configs);
    lists.Add(Warps);
    lists.Add(MapPoints);
    lists.Add(DLCs);
    return lists;
  }
}
