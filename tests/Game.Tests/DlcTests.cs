using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A DLC's content is enabled only when the platform (Steam) has it installed. The title
// menu shows its start slides before the press-start prompt, and the comic book DLC's entry on its
// main menu opens the comic, whose pages the player turns; Cancel returns to the main menu.
public class DlcTests
{
    [Fact]
    public void TheComicBookDLCOnceInstalledOnSteamOpensTheComicFromTheTitleMenu()
    {
        TestGame.HostAssets();
        var dlc = TestGame.Asset<DatabaseDLC>("Database/Utility/DLCs/ComicBook_1", 1);
        dlc.PlatformIDDictionary[FoMPlatformSettings.GetPlatform()] = new DLCPlatformID { m_id = 3204, m_enabled = true };
        dlc.m_dlcAssets.Add(new DLCAsset { m_type = FoMDLCManager.DLCType.Comic_Book });
        DatabaseLoader.DLCs.LoadList();
        foreach (string page in new[] { "Page_1", "Page_3" })
            Resources.Add("GameContent/ComicBook/" + page, new Texture2D(1, 1) { name = page });

        using (var run = new GameRun())
        {
            Assert.True(GameScene.Boot(run.Folder, s => { }));
            EngineLoop.Step(60);
            Assert.False(GameManager.GUIManager.ComicEnabled);
            Transform title = Object.FindObjectOfType<TitleMenu>().transform;
            Assert.True(title.Find("StartSlides").gameObject.activeSelf);
            Assert.False(title.Find("PressStart").gameObject.activeSelf);

            SteamApps.MarkDlcInstalled(new AppId_t(3204));
            Assert.True(GameManager.GUIManager.ComicEnabled);
            Assert.True(GameScene.ClickTitleButton("Comic"));
            Transform comic = title.Find("ComicMenu");
            Assert.True(comic.gameObject.activeSelf);
            RawImage left = comic.Find("WindowedComic/LeftPage").GetComponent<RawImage>();
            Assert.Equal("Page_1", left.texture.name);
            GameScene.Press(InputManager.ButtonType.Right);
            Assert.Equal("Page_3", left.texture.name);

            GameScene.Press(InputManager.ButtonType.Cancel);
            Assert.False(comic.gameObject.activeSelf);
            Assert.True(title.Find("MainMenu").GetComponent<GUIMenuController>().IsFocused);
            Assert.Empty(run.Exceptions);
        }
    }
}
