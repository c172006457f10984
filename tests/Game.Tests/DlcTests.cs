using Steamworks;
using UnityEngine;
using Xunit;

// J32: a DLC's content is enabled only when the platform (Steam) has it installed.
public class DlcTests
{
    [Fact]
    public void TheComicBookDLCIsEnabledOnlyOnceSteamHasItInstalled()
    {
        TestGame.HostAssets();
        var dlc = TestGame.Asset<DatabaseDLC>("Database/Utility/DLCs/ComicBook_1", 1);
        dlc.PlatformIDDictionary[FoMPlatformSettings.GetPlatform()] = new DLCPlatformID { m_id = 3204, m_enabled = true };
        dlc.m_dlcAssets.Add(new DLCAsset { m_type = FoMDLCManager.DLCType.Comic_Book });

        using (var run = new GameRun())
        {
            Assert.True(GameScene.Boot(run.Folder, s => { }, platform: p =>
            {
                p.m_dlcsEnabled = true;
                p.m_periodicallyCheckDLCInstallation = true;
                p.m_dlcCheckTimePeriod = 0.5f;
            }));
            EngineLoop.Step(60);
            Assert.False(GameManager.GUIManager.ComicEnabled);

            SteamApps.MarkDlcInstalled(new AppId_t(3204));
            Assert.True(GameManager.GUIManager.ComicEnabled);
            Assert.Empty(run.Exceptions);
        }
    }
}
