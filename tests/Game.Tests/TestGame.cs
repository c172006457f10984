using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// What the area tests share: a files folder of their own, the host's assets in Resources before a
// test adds its own, and a second language for them to switch to.
static class TestGame
{
    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    // The host puts its assets into Resources on the process's first boot.
    public static void HostAssets()
    {
        if (Resources.Load<GlobalSettings>("Database/Utility/Settings/GlobalSettings") != null) return;
        string folder = NewFolder();
        GameScene.Boot(folder, s => { });
        Directory.Delete(folder, true);
    }

    // French beside the host's English: its details and package with one GUI text (ID 1, as the
    // English one), and the build config including it. Once per process.
    public static void AddFrench()
    {
        HostAssets();
        if (Resources.Load<LanguageDetails>("GameContent/Languages/Details/French") != null) return;
        var details = Asset<LanguageDetails>("GameContent/Languages/Details/French");
        Set(details, "m_language", FoMLanguage.French);
        Set(details, "m_name", "Français");
        Asset<LanguagePackage>("GameContent/Languages/Packages/French").m_utility[LocalizationManager.UtilityType.GUI] =
            new TextAsset("#ID;Key;Text\n1;PressStart;Appuyez sur un bouton\n");
        Resources.Load<BuildConfig>("Database/Utility/Configs/BuildConfig").m_includedLanguages.Add(FoMLanguage.French);
    }

    // A test's own asset in Resources, named after the last part of its path; a database asset
    // gets its ID.
    public static T Asset<T>(string path, int id = 0) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = path.Substring(path.LastIndexOf('/') + 1);
        BaseAsset databaseAsset = asset as BaseAsset;
        if (databaseAsset != null) databaseAsset.ID = id;
        Resources.Add(path, asset);
        return asset;
    }

    // What the inventory, shop and crafting tests trade (J12-J14), in their database folders before
    // any boot loads those (each GameRun puts them in): a potion (price 10, sells for 4), an ore, the recipe that crafts one
    // potion from two ores, a shop selling three potions and buying them back, the alchemist's
    // crafting shop with the potion recipe in its one category, and a blank weapon. Once per
    // process.
    public static ConsumableItem Potion { get { return Resources.Load<ConsumableItem>("Database/Items/Consumable/Potion_1"); } }
    public static MaterialItem Ore { get { return Resources.Load<MaterialItem>("Database/Items/Material/Ore_1"); } }
    public static CraftingRecipe PotionRecipe { get { return Resources.Load<CraftingRecipe>("Database/Items/Recipe/PotionRecipe_1"); } }
    public static BaseWeapon Sword { get { return Resources.Load<BaseWeapon>("Database/Items/Weapon/Sword_1"); } }
    public static ShopInfo PotionShop { get { return Resources.Load<ShopInfo>("Database/Utility/Shops/Shop_1"); } }
    public static CraftingShopInfo Alchemist { get { return Resources.Load<CraftingShopInfo>("Database/Utility/CraftingShops/Alchemist_1"); } }

    public static void TradeItems()
    {
        HostAssets();
        if (Potion != null) return;
        var potion = Asset<ConsumableItem>("Database/Items/Consumable/Potion_1", 1);
        potion.baseValue = 10;
        potion.baseSellValue = 4;
        var ore = Asset<MaterialItem>("Database/Items/Material/Ore_1", 1);
        var recipe = Asset<CraftingRecipe>("Database/Items/Recipe/PotionRecipe_1", 1);
        recipe.craftItem = new GameItem(InventoryManager.ItemType.Consumable, potion.ID, 1);
        recipe.itemsRequired.Add(new GameItem(InventoryManager.ItemType.Material, ore.ID, 2));
        Asset<BaseWeapon>("Database/Items/Weapon/Sword_1", 1);
        var shop = Asset<ShopInfo>("Database/Utility/Shops/Shop_1", 1);
        shop.itemsForSale.Add(new GameItem(InventoryManager.ItemType.Consumable, potion.ID, 3));
        shop.itemsForPurchase.Add(new GameItem(InventoryManager.ItemType.Consumable, potion.ID, 1));
        var potions = new CraftingCategory();
        potions.m_recipes.Add(new GameItem(InventoryManager.ItemType.Recipe, recipe.ID, 1));
        Asset<CraftingShopInfo>("Database/Utility/CraftingShops/Alchemist_1", 1).m_craftingCategories.Add(potions);
    }

    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
