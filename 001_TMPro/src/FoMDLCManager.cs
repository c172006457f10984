/*
 * Keeps DLC content in step with platform ownership. On start it builds a Steam-backed system,
 * attaches its install handlers and reads platform settings. Validation then runs on late init, on
 * social-system resume, on install events and, if configured, on a timer. Each pass grants content
 * for installed DLCs enabled on the current platform and withdraws it for the rest, but only when
 * platform settings enable DLCs.
 */
using UnityEngine;

public class FoMDLCManager : BaseGameManager
{
    public enum DLCType
    {
        Origin_Talent,
        Comic_Book,
        Language
    }

    private BaseDLCSystem m_system;

	/// <summary>
	/// Period settings are copied from platform settings in StartManager; m_dlcTimer holds the
	/// Time.time of the last check.
	/// </summary>
	private bool m_checkDLCsPeriodically;
	private float m_dlcTimer;
	private float m_dlcTime;
	private bool m_dlcsEnabled;

    public override void StartManager ()
    {
        base.StartManager ();
        m_system = new DLCSystem_Steam ();
        // The system is created and given its handlers before anything can validate, since
        // ValidateDLC reads m_system.
        m_system.Init(OnDLCInstalled, OnInstalled);

		m_checkDLCsPeriodically = GameManager.Instance.PlatformSettings.m_periodicallyCheckDLCInstallation;
		if(m_checkDLCsPeriodically)
		{
			m_dlcTime = GameManager.Instance.PlatformSettings.m_dlcCheckTimePeriod;
			StartDLCTime ();
		}
		m_dlcsEnabled = PlatformHasDLCs ();

        GameManager.SocialManager.System.m_onResume += OnResumed;
    }

    private void OnResumed()
    {
        ValidateDLCs ();
    }

    /// <summary>
    /// The parameterless event names no DLC, so every DLC is revalidated.
    /// </summary>
    private void OnInstalled()
    {
        ValidateDLCs ();
    }

    private void OnDLCInstalled(DatabaseDLC dlc)
    {
        ValidateDLC (dlc);
    }

    public override void LateInit()
    {
        base.LateInit();
        ValidateDLCs ();
    }

	private void StartDLCTime()
	{
		m_dlcTimer = Time.time;
	}

	private void Update()
	{
		// Example: with a period of 30 and the last check at 10 seconds, a check runs at Time.time
		// 40 or later, then the period restarts from that moment.
		if(m_checkDLCsPeriodically && Time.time - m_dlcTimer >= m_dlcTime)
		{
			ValidateDLCs ();
			StartDLCTime ();
		}
	}

	public void ValidateDLCs()
	{
		if(m_dlcsEnabled)
		{
			GenericIDList<DatabaseDLC> dlcs = DatabaseLoader.DLCs;

			for(int i = 0; i < dlcs.Count; ++i)
			{
				ValidateDLC (dlcs [i]);
			}
		}
	}

	public bool PlatformHasDLCs()
	{
		return GameManager.Instance.PlatformSettings.m_dlcsEnabled;
	}

	private void ValidateDLC(DatabaseDLC dlc)
	{
        // DLCs not Enabled for this platform are neither unlocked nor disabled.
        if (dlc.GetPlatformID(GameManager.Platform).Enabled)
        {
            if (m_system.IsDLCInstalled(dlc))
            {
                UnlockDLC(dlc);
            }
            else
            {
                DisableDLC(dlc);
            }
        }
	}

	private void DisableDLC(DatabaseDLC dlc)
	{
        if (dlc.m_bundle)
        {
        }
        else
        {
            for (int i = 0; i < dlc.Assets.Count; ++i)
            {
                DisableAsset(dlc.Assets[i]);
            }
        }
	}

	private void DisableAsset(DLCAsset asset)
	{
		switch (asset.Type)
		{
		case DLCType.Origin_Talent:
            // Origin talents are only withdrawn while in game; outside it, the call does nothing.
            if (GameManager.Instance.InGame)
            {
                DisableOriginTalent(asset.AssetID);
            }
            break;

        case DLCType.Comic_Book:
            GameManager.GUIManager.ToggleComicBook(false);
            break;

        case DLCType.Language:
                //Intentionally left unassigned
            break;
		}
	}

	private void DisableOriginTalent(int id)
	{
        // Runes held in the current inventory are all removed; otherwise the talent is disabled
        // through the rune manager instead.
        if (GameManager.InventoryManager.GetItemQuantity(InventoryManager.ItemType.Rune, id, false, InventoryManager.InventoryType.Current) > 0)
        {
            GameManager.InventoryManager.RemoveAll(InventoryManager.ItemType.Rune, id);
        }
        else
        {
            GameManager.RuneManager.DisableOriginTalent(id);
        }
	}

	private void UnlockDLC(DatabaseDLC dlc)
	{
        // A loaded bundle is added as a language bundle and the asset list is skipped.
        if (dlc.m_bundle)
        {
            GameManager.Localization.AddLanguageBundle (dlc.m_bundle);
        }
        else
        {
            for (int i = 0; i < dlc.Assets.Count; ++i)
            {
                UnlockAsset (dlc.Assets[i]);
            }
        }
	}

	private void UnlockAsset(DLCAsset asset)
	{
        switch (asset.Type)
        {
        case DLCType.Origin_Talent: 
            if (GameManager.Instance.InGame && asset.m_requirements.IsRequirementMet())
            {
                UnlockOriginTalent(asset.AssetID);
            }
            break;

        case DLCType.Comic_Book:
            GameManager.GUIManager.ToggleComicBook(true);
            break;

        case DLCType.Language:
                //Intentionally left unassigned.
            break;
        }
	}

	private void UnlockOriginTalent(int id)
	{
        // Grants at most one rune, and only when none is held in the main inventory, so repeated
        // validations do not stack copies.
        if (GameManager.InventoryManager.GetItemQuantity(InventoryManager.ItemType.Rune, id, true, InventoryManager.InventoryType.Main) == 0)
        {
            RuneItem item = DatabaseItems.GetItem<RuneItem>(id);
            if (item)
            {
                // With character requirements, one rune is added as soon as any listed character
                // is in the party; the break stops further additions.
                if (item.m_characterRequirements.Count > 0)
                {
                    for (int j = 0; j < item.m_characterRequirements.Count; ++j)
                    {
                        if (GameManager.PartyManager.HasCharacter(item.m_characterRequirements[j]))
                        {
                            GameManager.InventoryManager.AddItem(InventoryManager.ItemType.Rune, id, 1, true, InventoryManager.InventoryType.Main);
                            break;
                        }
                    }
                }
                else
                {
                    GameManager.InventoryManager.AddItem(InventoryManager.ItemType.Rune, id, 1, true, InventoryManager.InventoryType.Main);
                }
            }
        }
	}

    /// <summary>
    /// Only systems overriding InstallDLC, such as the editor one, change anything here.
    /// </summary>
    public void DebugInstallDLC(DatabaseDLC dlc)
    {
        m_system.InstallDLC(dlc);
    }

    public void DebugUnInstallDLC(DatabaseDLC dlc)
    {
        m_system.UnInstallDLC(dlc);
    }
}
