/*
 * Tests of the map manager, each starting a game in its own run folder. MapData puts the world and
 * its two points in place. ActionMapPoint actions built by SetState, run through TestGame.Run,
 * change a point's state. The tests then check the states, the party menu's map page, a saved and
 * continued game, and the overworld compass. The loaded assets last for the whole process, so any
 * edit a test makes to them is undone in a finally block.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Map points become known through the level's actions and visited when the party enters
// their zone; the map shows once one is unlocked, and its page lists the points.
public class MapTests
{
    /// <summary>
    /// Each ID appears both as the suffix of its asset's resource path and as the asset's database
    /// ID; both points belong to world 10.
    /// </summary>
    const int ValleyWorld = 10, VillagePoint = 11, CavePoint = 12;

    // A world with two map points; the start level's zone holds the village. The worlds and map
    // points folders are read once per process, so the lists are read again once they are in.
    static DatabaseZone MapData()
    {
        TestGame.HostAssets();
        // The village asset already loading means an earlier test made these assets in this
        // process, so they are created and listed only once.
        if (Resources.Load<DatabaseMapPoint>("Database/Scenes/MapPoints/Village_11") == null)
        {
            TestGame.Asset<DatabaseWorld>("Database/Scenes/Worlds/Valley_10", ValleyWorld);
            TestGame.Asset<DatabaseMapPoint>("Database/Scenes/MapPoints/Village_11", VillagePoint).m_worldID = ValleyWorld;
            TestGame.Asset<DatabaseMapPoint>("Database/Scenes/MapPoints/Cave_12", CavePoint).m_worldID = ValleyWorld;
            DatabaseLoader.Worlds.LoadList();
            DatabaseLoader.MapPoints.LoadList();
        }
        // The start zone is returned so a test can edit its map point list; the zone is a loaded
        // asset, so the edit is seen by later tests unless undone.
        return Resources.Load<DatabaseZone>("Database/Scenes/Zones/Start_1");
    }

    /// <summary>
    /// The action's fields are private, so GameScene.Set writes them by name; the action does
    /// nothing until a test passes it to TestGame.Run.
    /// </summary>
    static ActionMapPoint SetState(int mapPoint, MapManager.UnlockedMapPoint.MapPointState state)
    {
        var action = ScriptableObject.CreateInstance<ActionMapPoint>();
        GameScene.Set(action, "m_mapPointID", mapPoint);
        GameScene.Set(action, "m_state", state);
        return action;
    }

    [Fact]
    public void TheStartZonesPointIsVisitedAndALevelActionMakesAnotherKnown()
    {
        DatabaseZone zone = MapData();
        // With the village in the start zone, entering the start level marks it Visited and makes
        // the map visible, which the first asserts check.
        zone.m_mapPointIDs.Add(VillagePoint);
        try
        {
            using (var run = new GameRun())
            {
                Assert.True(GameScene.NewGame(run.Folder, s => { }));
                MapManager map = GameManager.MapManager;
                Assert.Equal(MapManager.UnlockedMapPoint.MapPointState.Visited, map.GetMapPointState(VillagePoint));
                Assert.True(map.MapVisible());

                Assert.True(TestGame.Run(SetState(CavePoint, MapManager.UnlockedMapPoint.MapPointState.Known)));
                Assert.Equal(MapManager.UnlockedMapPoint.MapPointState.Known, map.GetMapPointState(CavePoint));
                // The order is checked as well: the village is unlocked when the game starts, the
                // cave only later by the action.
                Assert.Equal(new[] { VillagePoint, CavePoint }, map.GetUnlockedMapPoints().ConvertAll(p => p.MapPoint.ID));
                PartyMenu menu = TestGame.OpenPage(MenuMode.Map);
                Assert.Equal(2, TestGame.Listed(menu, MenuMode.Map, "ZoneList").Length);
                Assert.Empty(run.Exceptions);
            }
        }
        finally
        {
            // Taking the village out again leaves the zone without map points for the other tests
            // in the process.
            zone.m_mapPointIDs.Remove(VillagePoint);
        }
    }

    // A treasure map of the cave used (a level's action at a trigger) opens the map page on the
    // cave, the second point, with the cursor on it; the action ends when the player closes the menu.
    [Fact]
    public void ATreasureMapUsedOpensTheMapPageAtItsPoint()
    {
        MapData();
        var cave = Resources.Load<DatabaseMapPoint>("Database/Scenes/MapPoints/Cave_12");
        // The cave gets a map position before the run so that the cursor's anchored position can
        // be compared with it.
        cave.m_position = new Vector2(40f, 30f);
        var caveMap = TestGame.Asset<TreasureMapItem>("Database/Items/Quest/CaveMap_13", 13);
        GameScene.Set(caveMap, "m_mapPointID", CavePoint);
        // The quest item list is read again so that the new treasure map is found when it is added
        // to the inventory.
        DatabaseItems.ItemList<QuestItem>().LoadList();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            // Making the village known first puts the cave second among the unlocked points, which
            // is why the cursor index expected is 1.
            Assert.True(TestGame.Run(SetState(VillagePoint, MapManager.UnlockedMapPoint.MapPointState.Known)));
            GameManager.InventoryManager.AddItem(InventoryManager.ItemType.Quest, caveMap.ID, 1);

            ActionActivateTrigger trigger = TestGame.AtTrigger(ScriptableObject.CreateInstance<ActionTreasureMap>());
            PartyMenu menu = GameManager.GUIManager.GetPartyMenu();
            Assert.Same(menu.modeTemplates[(int)MenuMode.Map].GetComponent<GUIMenuController>(), menu.currentMenu);
            Assert.Equal(1, menu.currentMenu.CurrentIndex);
            Assert.Equal(cave.m_position, menu.modeTemplates[(int)MenuMode.Map].transform.Find("ZoneCursor").GetComponent<RectTransform>().anchoredPosition);

            Assert.True(trigger.IsActivated);
            // One Cancel for each menu level: the first leaves the map page, the second closes the
            // menu, and only then is the trigger released.
            GameScene.Press(InputManager.ButtonType.Cancel);
            GameScene.Press(InputManager.ButtonType.Cancel);
            Assert.False(menu.IsOpen);
            Assert.False(trigger.IsActivated);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void AKnownPointIsSavedAndKnownAgainWhenTheGameIsContinued()
    {
        MapData();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            Assert.True(TestGame.Run(SetState(CavePoint, MapManager.UnlockedMapPoint.MapPointState.Known)));
            TestGame.Save();

            Assert.True(GameScene.Boot(run.Folder, s => { }));
            // Right after the boot the cave reads Non, so the Known seen after Continue comes from
            // the save and not from the earlier game's state.
            Assert.Equal(MapManager.UnlockedMapPoint.MapPointState.Non, GameManager.MapManager.GetMapPointState(CavePoint));
            Assert.True(GameScene.ClickTitleButton("Continue"));
            Assert.True(GameScene.PlayUntilInLevel(s => { }));

            Assert.Equal(MapManager.UnlockedMapPoint.MapPointState.Known, GameManager.MapManager.GetMapPointState(CavePoint));
            Assert.True(GameManager.MapManager.MapVisible());
            Assert.Empty(run.Exceptions);
        }
    }

    // An overworld level shows the compass: its map boundary and a marker of the cave, 50 units
    // ahead of the start, are in the level when it loads.
    [Fact]
    public void TheCompassOfAnOverworldLevelShowsAKnownPoint()
    {
        MapData();
        using (var run = new GameRun())
        {
            // The handler runs on each scene loaded while the new game starts, adding the boundary
            // and the cave's marker to the level.
            System.Action<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> overworld = (scene, mode) =>
            {
                new GameObject("Boundary").AddComponent<MapBoundries>().m_boundry = new Vector2(200f, 200f);
                var marker = new GameObject("CaveMarker");
                marker.transform.position = new Vector3(0f, 0f, 50f);
                GameScene.Set(marker.AddComponent<MapPoint>(), "m_mapPointID", CavePoint);
            };
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += overworld;
            try
            {
                Assert.True(GameScene.NewGame(run.Folder, s => { }));
            }
            finally
            {
                // Unsubscribing in finally keeps scenes loaded later in the process free of these
                // objects, even if the new game fails.
                UnityEngine.SceneManagement.SceneManager.sceneLoaded -= overworld;
            }
            MapManager map = GameManager.MapManager;
            Assert.True(map.CompassActive);
            Assert.True(TestGame.Run(SetState(CavePoint, MapManager.UnlockedMapPoint.MapPointState.Known)));

            OverworldCompass compass = Object.FindObjectOfType<OverworldCompass>();
            MapManager.CompassPointInfo cave = Assert.Single(map.GetCompassPoints());
            // The distance is compared to three decimal places.
            Assert.Equal(50f, cave.Distance, 3);
            // Only the cave is known in this run, so the compass holds a single point and a single
            // icon.
            GUITemplate icon = Assert.Single(compass.m_mapIcons.ItemTemplates);
            Assert.True(icon.gameObject.activeSelf);
            Assert.Equal(Vector3.one, icon.transform.localScale);
            Assert.Empty(run.Exceptions);
        }
    }
}
