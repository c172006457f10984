/*
 * Asks Steam whether a DLC is installed, using the numeric ID stored for the current platform. It
 * turns any Steam DLC-installed notification into the parameterless Installed event.
 */
using Steamworks;
using UnityEngine;

public class DLCSystem_Steam : BaseDLCSystem
{
    private AppId_t m_dlcID = new AppId_t();
	private Callback<DlcInstalled_t> m_dlcCallback;

	public DLCSystem_Steam () 
	{
		m_dlcCallback = Callback<DlcInstalled_t>.Create (SteamDLCInstalled);
	}

	private void SteamDLCInstalled (DlcInstalled_t dlc)
	{
		OnInstalled();
	}

    public override bool IsDLCInstalled(DatabaseDLC dlc)
    {
        FoMPlatformSettings.Platforms curPlatform = GameManager.Instance.CurrentPlatform;
        return SteamApps.BIsDlcInstalled(new AppId_t((uint)dlc.GetPlatformID(curPlatform).ID));
    }
}
