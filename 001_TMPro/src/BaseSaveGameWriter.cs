/*
 * Abstract save backend, and Init always returns the PC writer. LoadProfile stores the caller's
 * handler, then DoLoadProfile in the subclass does the loading. The subclass reports back through
 * ProfileLoaded, which logs and invokes the stored handler. Save, load and settings calls finish
 * through callbacks the caller supplies.
 */
using System;
using UnityEngine;

public abstract class BaseSaveGameWriter
{
	public delegate void ProfileLoadedEvent(SaveProfileInfo profile);

	public event ProfileLoadedEvent m_onProfileLoadedEvent;

	public static BaseSaveGameWriter Init()
	{
		return new SaveGameWriter_PC();
	}

	public virtual void Update()
	{
	}

	public virtual void LoadProfile(ProfileLoadedEvent profileLoadedHandler, int maxSaveSlots)
	{
		// Assignment, not +=, so any handler from an earlier LoadProfile call is replaced.
		m_onProfileLoadedEvent = profileLoadedHandler;
		DoLoadProfile(maxSaveSlots);
	}

	protected void ProfileLoaded(SaveProfileInfo profile)
	{
		Debug.Log("Profile Loaded");
		if (m_onProfileLoadedEvent != null)
		{
			m_onProfileLoadedEvent(profile);
		}
	}

	protected abstract void DoLoadProfile(int maxSaveSlots);

	public abstract void SaveGame(byte[] data, byte[] metaData, SaveFileInfo saveFile, Action saveGameComplete);

	public abstract void LoadGame(SaveFileInfo saveFile, Action<byte[]> loadGameComplete);

	public abstract void SaveSettings(byte[] data, SaveProfileInfo profile, Action saveSettingsComplete);

	public virtual string GenerateSaveName(int index)
	{
		return "Earthlock_Save_" + DateTime.Now.ToString("yyyyMMddHHmmss");
	}
}
