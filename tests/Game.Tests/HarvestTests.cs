using UnityEngine;
using Xunit;

// A field tile in the level. The player steps onto it, plants a seed from the inventory
// through the seed prompt, waters it, the plant and its fruit grow over the frames, the harvest
// puts the fruit into the inventory and the statistics, and the spent plant is uprooted.
public class HarvestTests
{
    const int SeedID = 1501, PlantID = 1501, FruitID = 1501, FruitItemID = 1502;

    [Fact]
    public void ASeedChosenInThePromptGrowsIsHarvestedAndTheTileUprooted()
    {
        using (var run = new GameRun())
        {
            TestGame.HostAssets();
            Garden();
            int actionButton = GameScene.Button(InputManager.ButtonType.Action);
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            InventoryManager inventory = GameManager.InventoryManager;
            inventory.AddItem(InventoryManager.ItemType.SpudSeed, SeedID, 1, true, InventoryManager.InventoryType.Current);

            // The tile just ahead of the player, who walks onto it, as the physics engine reports.
            Transform player = GameManager.PlayerManager.GetTarget();
            var tile = new GameObject("Tile").AddComponent<SpudTile>();
            tile.transform.position = player.position + player.forward;
            TestGame.Enter(tile);
            Assert.Equal(SpudTile.SpudTileActions.Plant, tile.GetAvailableActions());

            // Action opens the seed prompt; cancelled, it plants nothing; chosen, the seed is planted.
            GameScene.Press(InputManager.ButtonType.Action);
            Assert.NotNull(Object.FindObjectOfType<HarvestingPromptMenu>());
            GameScene.Press(InputManager.ButtonType.Cancel);
            EngineLoop.Step(10);
            Assert.Null(Object.FindObjectOfType<HarvestingPromptMenu>());
            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.SpudSeed, SeedID));
            GameScene.Press(InputManager.ButtonType.Action);
            GameScene.Press(InputManager.ButtonType.Action);
            EngineLoop.Step(10);
            Assert.Equal(0, inventory.GetItemQuantity(InventoryManager.ItemType.SpudSeed, SeedID));
            Assert.Equal(SpudPlantGrower.PlantState.Growing_Plant, tile.GetGrower().GetState());

            // Watered while the action button is held, into the plant's sweet spot.
            Rewired.ReInput.SetButton(actionButton, true);
            for (int frame = 0; frame < 600 && tile.GetWaterLevel() < tile.GetPlant().Data.WaterSweetSpot.Min; frame++) EngineLoop.Step();
            Rewired.ReInput.SetButton(actionButton, false);
            EngineLoop.Step();
            for (int frame = 0; frame < 600 && !tile.GetGrower().CanHarvest(); frame++) EngineLoop.Step();

            // Ripe: Action harvests it; the spent plant is uprooted with Cancel, confirmed with Action.
            GameScene.Press(InputManager.ButtonType.Action);
            Assert.Equal(2, inventory.GetItemQuantity(InventoryManager.ItemType.Material, FruitItemID));
            Assert.Equal(2, GameManager.StatisticsManager.GlobalStats.TotalFruitsHarvested);
            Assert.Equal(SpudTile.SpudTileActions.Uproot, tile.GetAvailableActions());
            GameScene.Press(InputManager.ButtonType.Cancel);
            GameScene.Press(InputManager.ButtonType.Action);
            Assert.Equal(SpudTile.SpudTileActions.Plant, tile.GetAvailableActions());
            Assert.Empty(run.Exceptions);
        }
    }

    // The seed, its plant (one grow cycle of one fruit that drops two of the fruit item, the
    // grower prefab) and the fruit; the lists are read again in case a test loaded them before.
    static void Garden()
    {
        if (Resources.Load<SpudPlant>("Database/Harvesting/Plants/Plant_" + PlantID) == null)
        {
            TestGame.Asset<SpudSeedItem>("Database/Items/SpudSeed/Seed_" + SeedID, SeedID).spudPlantIndex = PlantID;
            TestGame.Asset<MaterialItem>("Database/Items/Material/Fruit_" + FruitItemID, FruitItemID);
            var fruit = TestGame.Asset<SpudFruit>("Database/Harvesting/Fruits/Fruit_" + FruitID, FruitID);
            fruit.m_growTime = new MinMaxRange(1f, 1f);

            var plant = TestGame.Asset<SpudPlant>("Database/Harvesting/Plants/Plant_" + PlantID, PlantID);
            var visuals = new SpudPlantVisuals();
            visuals.m_prefab.resourcePath = "GameContent/Harvesting/Plant_" + PlantID;
            var grower = EngineLoop.NewAsset("Plant").AddComponent<SpudPlantGrower>();
            grower.branches = new SpudPlantBranch[0];
            Resources.Add(visuals.m_prefab.resourcePath, grower.gameObject);
            var data = new SpudPlantData();
            data.m_spudFruitID = FruitID;
            data.m_plantGrowTime = new MinMaxRange(1f, 1f);
            data.m_maxAccumulatedHarvests = 1;
            data.m_fruitDrop = new DropList();
            data.m_uprootDrop = new DropList();
            var drop = new DropItems();
            drop.m_dropItems.Add(new DropItem { m_item = new GameItem(InventoryManager.ItemType.Material, FruitItemID, 1), m_quantity = new MinMaxRange(2f, 2f) });
            data.m_fruitDrop.m_dropList.Add(drop);
            GameScene.Set(plant, "m_visuals", visuals);
            GameScene.Set(plant, "m_data", data);
            GameScene.Set(plant, "m_upgrade", new SpudPlantUpgradeInfo());
            GameScene.Set(plant, "m_mutation", new SpudPlantMutation());
        }
        DatabaseItems.ItemList<SpudSeedItem>().LoadList();
        DatabaseItems.ItemList<MaterialItem>().LoadList();
        DatabaseLoader.SpudPlants.LoadList();
        DatabaseLoader.SpudFruits.LoadList();
    }
}
