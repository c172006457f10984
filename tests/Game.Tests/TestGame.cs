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

    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    // The Rewired action of the overworld's Action button (talk, open, harvest, dig): made active
    // in the game's input settings before the boot reads them, if it is not already.
    public static int OverworldActionButton()
    {
        HostAssets();
        InputManager.InputAction action = Resources.Load<GlobalInputSettings>("Database/Utility/Settings/InputSettings")
            .m_inputModes[InputManager.Mode.Overworld].m_buttonActions[InputManager.ButtonType.Action];
        if (!action.m_active)
        {
            action.m_active = true;
            action.m_id = 1501;
        }
        return action.m_id;
    }
}
