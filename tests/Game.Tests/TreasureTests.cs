using UnityEngine;
using Xunit;

// A treasure zone in the level, marked on the map by a treasure map. The zone's action puts
// the player into search mode; digging where the treasure lies gives its items and money, and the
// last treasure dug up completes the zone's treasure map in the statistics, takes its point off
// the map and ends the search.
public class TreasureTests
{
    const int MapPointID = 1601, ItemID = 1602;

    [Fact]
    public void DiggingUpAZonesLastTreasureGivesItsItemsAndCompletesTheTreasureMap()
    {
        using (var run = new GameRun())
        {
            StartWithTreasureMap(run);
            int money = GameManager.InventoryManager.GetMoney();
            Resource_Treasure treasure = ZoneAroundThePlayer(Vector3.zero);
            Assert.True(GameManager.PlayerManager.IsSearching);

            DigAtTheDigZone();

            Assert.False(treasure.IsBuried());
            Assert.Equal(1, GameManager.InventoryManager.GetItemQuantity(InventoryManager.ItemType.Material, ItemID));
            Assert.Equal(money + 50, GameManager.InventoryManager.GetMoney());
            Assert.Contains(MapPointID, GameManager.StatisticsManager.GameProgress.TreasureMapsCompleted);
            Assert.Equal(MapManager.UnlockedMapPoint.MapPointState.Non, GameManager.MapManager.GetMapPointState(MapPointID));
            Assert.False(GameManager.PlayerManager.IsSearching);
            Assert.Empty(run.Exceptions);
        }
    }

    // Out of the treasure's reach the dig finds nothing: the treasure stays buried, the map is not
    // completed and the search goes on.
    [Fact]
    public void DiggingOutOfTheTreasuresReachLeavesItBuriedAndTheSearchGoesOn()
    {
        using (var run = new GameRun())
        {
            StartWithTreasureMap(run);
            Resource_Treasure treasure = ZoneAroundThePlayer(Vector3.forward * 3f);

            DigAtTheDigZone();

            Assert.True(treasure.IsBuried());
            Assert.Equal(0, GameManager.InventoryManager.GetItemQuantity(InventoryManager.ItemType.Material, ItemID));
            Assert.DoesNotContain(MapPointID, GameManager.StatisticsManager.GameProgress.TreasureMapsCompleted);
            Assert.True(GameManager.PlayerManager.IsSearching);
            Assert.Empty(run.Exceptions);
        }
    }

    // A pearl spawner over a treasure zone in the second level, spawning six pearls a second,
    // fills the zone's treasure up to ten; dug up, they are the player's, and the next spawns bury
    // pearls in it again.
    [Fact]
    public void APearlSpawnersTreasureDugUpAtItsCapIsFilledAgain()
    {
        using (var run = new GameRun())
        {
            Resource_Treasure treasure = null;
            TestGame.SecondLevel(content => treasure = Zone(content, TestGame.SecondLevelSpawn, TestGame.SecondLevelSpawn, root =>
            {
                var spawn = new PearlSpawner.PearlSpawnData { m_spawnTime = new MinMaxRange(1f, 1f) };
                spawn.m_item = new GameItem(InventoryManager.ItemType.Material, ItemID, 6);
                root.AddComponent<PearlSpawner>().m_spawnData.Add(spawn);
            }));
            StartWithTreasureMap(run);
            TestGame.WalkToSecondLevel();
            EngineLoop.Step(200);
            Search(treasure);
            Assert.True(treasure.IsBuried());

            DigAtTheDigZone();
            Assert.Equal(10, GameManager.InventoryManager.GetItemQuantity(InventoryManager.ItemType.Material, ItemID));
            Assert.False(treasure.IsBuried());
            EngineLoop.Step(200);
            Assert.True(treasure.IsBuried());
            Assert.Empty(run.Exceptions);
        }
    }

    // The treasure map point and the treasure's item; a new game with the map point in its quest
    // state, as a treasure map used marks it.
    static void StartWithTreasureMap(GameRun run)
    {
        TestGame.HostAssets();
        if (Resources.Load<DatabaseMapPoint>("Database/Scenes/MapPoints/Treasure_" + MapPointID) == null)
        {
            GameScene.Set(TestGame.Asset<DatabaseMapPoint>("Database/Scenes/MapPoints/Treasure_" + MapPointID, MapPointID), "m_isTreasure", true);
            TestGame.Asset<MaterialItem>("Database/Items/Material/Pearl_" + ItemID, ItemID);
        }
        DatabaseLoader.MapPoints.LoadList();
        DatabaseItems.ItemList<MaterialItem>().LoadList();
        Assert.True(GameScene.NewGame(run.Folder, s => { }));
        GameManager.MapManager.SetMapPointState(MapPointID, MapManager.UnlockedMapPoint.MapPointState.Quest);
    }

    // The zone around the player, its dig zone and one treasure at the offset from the player;
    // the player starts the search at the zone's trigger.
    static Resource_Treasure ZoneAroundThePlayer(Vector3 offset)
    {
        Transform player = GameManager.PlayerManager.GetTarget();
        Resource_Treasure treasure = Zone(null, player.position, player.position + offset, root => { });
        EngineLoop.Step();
        Search(treasure);
        return treasure;
    }

    // A treasure zone under the parent at the position given, its dig zone and one treasure of an
    // item and 50 money at its own position (with what more adds to the zone).
    static Resource_Treasure Zone(Transform parent, Vector3 position, Vector3 treasurePosition, System.Action<GameObject> more)
    {
        var root = new GameObject("TreasureZone");
        root.SetActive(false);
        root.transform.SetParent(parent, false);
        root.transform.position = position;
        GameScene.Set(root.AddComponent<TreasureZone>(), "m_mapPointID", MapPointID);
        var dig = new GameObject("DigZone");
        dig.transform.SetParent(root.transform, false);
        dig.AddComponent<DigZone>();
        dig.AddComponent<ActivateCurrentTrigger>();
        var buried = new GameObject("Treasure");
        buried.transform.SetParent(dig.transform, false);
        buried.transform.position = treasurePosition;
        var treasure = buried.AddComponent<Resource_Treasure>();
        buried.AddComponent<ActivateCurrentTrigger>();
        treasure.m_treasureType = Resource_Treasure.TreasureType.Items;
        treasure.m_currency = new MinMaxRange(50f, 50f);
        var drop = new DropItems();
        drop.m_dropItems.Add(new DropItem { m_item = new GameItem(InventoryManager.ItemType.Material, ItemID, 1) });
        treasure.m_itemDrop.m_dropList.Add(drop);
        more(root);
        root.SetActive(true);
        return treasure;
    }

    // The player starts the search at the trigger of the treasure's zone.
    static void Search(Resource_Treasure treasure)
    {
        var enter = ScriptableObject.CreateInstance<ActionEnterTreasureHuntMode>();
        GameScene.Set(enter, "m_TreasureZone", treasure.GetComponentInParent<TreasureZone>());
        TestGame.AtTrigger(enter);
    }

    // The player stands in the dig zone, its trigger in view, and presses Action.
    static void DigAtTheDigZone()
    {
        var digTrigger = Object.FindObjectOfType<DigZone>().GetComponent<ActivateCurrentTrigger>();
        TestGame.Enter(digTrigger);
        Assert.Same(digTrigger, GameManager.ActionObjectManager.ActiveTrigger);
        TestGame.PressAndWait(InputManager.ButtonType.Action);
    }
}
