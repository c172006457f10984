using UnityEngine;
using Xunit;

// Exploring a level: the player walks up to an interaction trigger and presses the Action
// button; the trigger runs its action, or its deactive action while its requirement is unmet.
public class ExploreTests
{
    // The player holds the horizontal axis and walks that way, to the level camera's right, on the
    // level's floor; held the other way, it turns round and walks back to a trigger where it
    // started, and Action there runs the trigger's action.
    [Fact]
    public void ThePlayerWalksWithTheAxisTurnsRoundAndActionAtATriggerBehindRunsItsAction()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            int money = GameManager.InventoryManager.GetMoney();
            Transform player = GameManager.PlayerManager.GetTarget();
            Vector3 start = player.position;
            var trigger = new GameObject("Trigger").AddComponent<ActionActivateTrigger>();
            trigger.singleAction = AddMoney(25);
            trigger.transform.position = GameManager.PlayerManager.GetHeadInteractPosition();
            int horizontal = GameScene.Axis(InputManager.AxisType.Horizontal);
            Rewired.ReInput.SetAxis(horizontal, 1f);
            EngineLoop.Step(60);
            Assert.True(player.position.x - start.x > 1f);
            Assert.Equal(start.y, player.position.y);

            Rewired.ReInput.SetAxis(horizontal, -1f);
            for (int frame = 0; frame < 300 && GameManager.PlayerManager.GetHeadInteractPosition().x > trigger.transform.position.x + 0.25f; frame++)
                EngineLoop.Step(1);
            Rewired.ReInput.SetAxis(horizontal, 0f);
            TestGame.Enter(trigger);
            Assert.Same(trigger, GameManager.ActionObjectManager.ActiveTrigger);
            GameScene.Press(InputManager.ButtonType.Action);

            Assert.Equal(money + 25, GameManager.InventoryManager.GetMoney());
            Assert.False(trigger.IsActivated);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void ATriggerWhoseRequirementIsUnmetRunsItsDeactiveAction()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            // Only another character may use the trigger; for the player it pays 5 instead.
            ActionActivateTrigger trigger = TriggerAhead(25);
            int money = GameManager.InventoryManager.GetMoney();
            trigger.triggerRequirement.playerRequirements.m_containers.Add(new PlayerRequirement { m_playerID = 2 });
            trigger.deactiveAction = AddMoney(5);

            GameScene.Press(InputManager.ButtonType.Action);

            Assert.Equal(money + 5, GameManager.InventoryManager.GetMoney());
            Assert.Empty(run.Exceptions);
        }
    }

    // A trigger's action that starts after a delay, with a sub-action delayed too: Action there
    // runs each once (25 and 5 paid) and the trigger's action completes.
    [Fact]
    public void ADelayedActionWhoseSubActionIsDelayedTooRunsOnce()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            ActionActivateTrigger trigger = TriggerAhead(25);
            ActionAddMoney sub = AddMoney(5);
            sub.startTime = 0.1f;
            trigger.singleAction.startTime = 0.1f;
            trigger.singleAction.m_subActions.Add(sub);
            int money = GameManager.InventoryManager.GetMoney();

            GameScene.Press(InputManager.ButtonType.Action);
            EngineLoop.Step(60);

            Assert.Equal(money + 30, GameManager.InventoryManager.GetMoney());
            Assert.False(trigger.IsActivated);
            Assert.Empty(run.Exceptions);
        }
    }

    // A pickup the player takes with Action puts its item into the inventory; its notice closes by
    // itself. An item a level's trigger gives with its notice holds the game until Action.
    [Fact]
    public void APickupsNoticeClosesByItselfAndAGivenItemsOnAction()
    {
        TestGame.TradeItems();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            var potion = new GameItem(InventoryManager.ItemType.Consumable, TestGame.Potion.ID, 1);
            var pickup = new GameObject("Pickup").AddComponent<ActionPickupObject>();
            pickup.pickupItem = potion;
            TestGame.WalkUpTo(pickup);
            TestGame.PressAndWait(InputManager.ButtonType.Action);
            Assert.Equal(1, GameManager.InventoryManager.GetItemQuantity(potion.type, potion.id));
            Assert.True(GameManager.TextWindowManager.IsVisible);
            EngineLoop.Step(Mathf.CeilToInt(GlobalSettings.Instance.gui.defaultTextWindowTime / Time.deltaTime) + 2);
            Assert.False(GameManager.TextWindowManager.IsVisible);

            var give = ScriptableObject.CreateInstance<ActionAddItem>();
            give.itemInfo = potion;
            give.includeNotification = true;
            TestGame.AtTrigger(give);
            Assert.Equal(2, GameManager.InventoryManager.GetItemQuantity(potion.type, potion.id));
            Assert.True(GameManager.Instance.IsPaused);
            TestGame.PressAndWait(InputManager.ButtonType.Action);
            Assert.False(GameManager.TextWindowManager.IsVisible);
            Assert.False(GameManager.Instance.IsPaused);
            Assert.Empty(run.Exceptions);
        }
    }

    // The player picks up the crystal (the hero carries it once the crystal item is in the
    // inventory), takes a red charge into it at a trigger, and charges a device that takes one red
    // charge with Action; Action at the charged device runs its action.
    [Fact]
    public void ThePickedUpCrystalsChargeChargesADeviceThatThenRunsItsAction()
    {
        TestGame.HostAssets();
        var crystal = new GameItem(InventoryManager.ItemType.Material, 1701, 1);
        if (Resources.Load<MaterialItem>("Database/Items/Material/Crystal_1701") == null)
        {
            TestGame.Asset<MaterialItem>("Database/Items/Material/Crystal_1701", crystal.id);
            DatabaseItems.ItemList<MaterialItem>().LoadList();
            DatabaseLoader.GlobalSettings.playerSettings.m_crystalItem = crystal;
            DatabaseLoader.VisualCharacters.GetAsset(GameScene.StartCharacterID).m_hasCrystal = true;
        }
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            Assert.False(GameManager.PlayerManager.IsCrystalActive());
            var pickup = new GameObject("Crystal").AddComponent<ActionPickupObject>();
            pickup.pickupItem = crystal;
            pickup.includeNotification = false;
            TestGame.WalkUpTo(pickup);
            TestGame.PressAndWait(InputManager.ButtonType.Action);
            Assert.True(GameManager.PlayerManager.IsCrystalActive());

            var red = ScriptableObject.CreateInstance<ActionSetCharge>();
            red.chargeType = CrystalActivator.ChargeType.Red;
            ActionActivateTrigger source = TestGame.AtTrigger(red);
            Assert.Equal(CrystalActivator.ChargeType.Red, GameManager.PlayerManager.GetCharge());
            source.SendMessage("OnTriggerExit", GameManager.PlayerManager.GetTarget().GetComponent<Collider>());

            var device = new GameObject("Device").AddComponent<ActionCrystalChargingTrigger>();
            device.m_chargeSettings.Add(new ActionCrystalChargingTrigger.ChargeSettings { m_chargeType = CrystalActivator.ChargeType.Red, m_requiredCharges = 1 });
            device.singleAction = AddMoney(25);
            int money = GameManager.InventoryManager.GetMoney();
            TestGame.WalkUpTo(device);
            TestGame.PressAndWait(InputManager.ButtonType.Action);
            Assert.Equal(CrystalActivator.ChargeType.Neutral, GameManager.PlayerManager.GetCharge());
            Assert.Equal(money, GameManager.InventoryManager.GetMoney());
            TestGame.PressAndWait(InputManager.ButtonType.Action);
            Assert.Equal(money + 25, GameManager.InventoryManager.GetMoney());
            Assert.Empty(run.Exceptions);
        }
    }

    // In a level the player switches to, a flower zone has spawned a money flower; Action at it
    // applies its boost (30 money).
    [Fact]
    public void AFlowerPickedWithActionAppliesItsBoost()
    {
        TestGame.HostAssets();
        if (Resources.Load<DatabaseFlower>("Database/Harvesting/Flowers/Money_1") == null)
        {
            var flower = TestGame.Asset<DatabaseFlower>("Database/Harvesting/Flowers/Money_1", 1);
            flower.m_flowerPrefab = new FlowerPrefab { resourcePath = "GameContent/Flowers/Money" };
            var prefab = EngineLoop.NewAsset("MoneyFlower").AddComponent<ActionFlowerObject>();
            prefab.gameObject.AddComponent<ActivateCurrentTrigger>();
            Resources.Add(flower.m_flowerPrefab.resourcePath, prefab.gameObject);
            flower.m_drops = new DropList();
            var boost = new BoostManager.BoostSettings();
            GameScene.Set(boost, "m_effect", BoostManager.BoostEffect.Money);
            GameScene.Set(boost, "m_value", 30f);
            GameScene.Set(flower, "m_boost", boost);
            DatabaseLoader.Flowers.LoadList();
        }
        TestGame.SecondLevel(level =>
        {
            var zone = TestGame.Child<ResourceFlowerZone>(level, "Flowers");
            var group = new ResourceFlowerGroup();
            GameScene.Set(group, "m_requirement", new ActionRequirement());
            GameScene.Set(group, "m_flowerID", 1);
            GameScene.Set(zone, "m_flowerGroups", new[] { group });
            GameScene.Set(zone, "m_fillAmount", new MinMaxRange(100f, 100f));
            TestGame.Child<Resource_Flower>(zone.transform, "Spot");
        });
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            TestGame.WalkToSecondLevel();
            int money = GameManager.InventoryManager.GetMoney();
            TestGame.WalkUpTo(Object.FindObjectOfType<ActionFlowerObject>().GetComponent<ActivateCurrentTrigger>());
            TestGame.PressAndWait(InputManager.ButtonType.Action);
            Assert.Equal(money + 30, GameManager.InventoryManager.GetMoney());
            Assert.Empty(run.Exceptions);
        }
    }

    // A trigger a step ahead of the player with an action that pays the money given; the player
    // walks up to it and it becomes the one in view.
    static ActionActivateTrigger TriggerAhead(int money)
    {
        var trigger = new GameObject("Trigger").AddComponent<ActionActivateTrigger>();
        trigger.singleAction = AddMoney(money);
        TestGame.WalkUpTo(trigger);
        return trigger;
    }

    static ActionAddMoney AddMoney(int money)
    {
        var action = ScriptableObject.CreateInstance<ActionAddMoney>();
        action.m_Money = money;
        return action;
    }
}
