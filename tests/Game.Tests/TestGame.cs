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
        if (LocalizationManager.LanguageExists(FoMLanguage.French) || Resources.Load<LanguageDetails>("GameContent/Languages/Details/French") != null) return;
        var details = ScriptableObject.CreateInstance<LanguageDetails>();
        details.name = "French";
        Set(details, "m_language", FoMLanguage.French);
        Set(details, "m_name", "Français");
        Resources.Add("GameContent/Languages/Details/French", details);
        var package = ScriptableObject.CreateInstance<LanguagePackage>();
        package.name = "French";
        package.m_utility[LocalizationManager.UtilityType.GUI] = new TextAsset("#ID;Key;Text\n1;PressStart;Appuyez sur un bouton\n");
        Resources.Add("GameContent/Languages/Packages/French", package);
        Resources.Load<BuildConfig>("Database/Utility/Configs/BuildConfig").m_includedLanguages.Add(FoMLanguage.French);
    }

    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
