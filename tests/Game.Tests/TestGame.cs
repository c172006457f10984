using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// What the area tests share: a files folder of their own, the host's assets in Resources before a
// test adds its own, a second language for them to switch to, and enemies to defeat.
static class TestGame
{
    // Runs before the first test's game, while the character folder is still unread (it is read
    // once per process).
    static TestGame()
    {
        Enemies();
    }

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

    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    // Three enemies beside the host's hero (J22): a beast with its alternate form and a bird.
    public const int Beast = 101, BeastAlt = 102, Bird = 103;
    static void Enemies()
    {
        Asset<BaseCharacter>("Database/Player/Characters/Beast_101", Beast);
        Asset<BaseCharacter>("Database/Player/Characters/BeastAlt_102", BeastAlt);
        Asset<BaseCharacter>("Database/Player/Characters/Bird_103", Bird);
    }
}
