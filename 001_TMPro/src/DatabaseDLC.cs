/*
 * Describes one DLC as data: per-platform store IDs and enable flags, plus either a loaded asset
 * bundle or a list of game assets it grants. The manager reads the current platform's entry to
 * decide whether to check the DLC at all. When the bundle is set, the manager uses it in place of
 * the asset list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DatabaseDLC : BaseAsset
{
    [SerializeField]
    public bool m_mustReInit = false;

    /// <summary>
    /// Set at runtime and not saved; when present, the manager treats the DLC as a language bundle
    /// and ignores Assets.
    /// </summary>
    [NonSerialized]
    public AssetBundle m_bundle;

    [SerializeField]
    private DLCPlatformIDDictionary m_platformIDDictionary = new DLCPlatformIDDictionary();

	[SerializeField]
	public List<DLCAsset> m_dlcAssets = new List<DLCAsset>();

    public DLCPlatformIDDictionary PlatformIDDictionary
    {
        get { return m_platformIDDictionary; }
    }

    public bool MustReInit
    {
        get { return m_mustReInit; }
    }

	public List<DLCAsset> Assets
	{
		get{ return m_dlcAssets; }
	}

    public DLCPlatformID GetPlatformID(FoMPlatformSettings.Platforms platform)
    {
        return m_platformIDDictionary[platform];
    }

}

[System.Serializable]
public class DLCAsset
{
    [SerializeField]
    public FoMDLCManager.DLCType m_type = FoMDLCManager.DLCType.Origin_Talent;

    [SerializeField]
    public int m_assetID = 0;

    /// <summary>
    /// Checked only when unlocking an Origin_Talent asset; disabling ignores it.
    /// </summary>
    public ActionRequirement m_requirements = new ActionRequirement();

    public FoMDLCManager.DLCType Type
    {
        get { return m_type; }
    }

    public int AssetID
    {
        get { return m_assetID; }
    }
}

[System.Serializable]
public class DLCPlatformIDDictionary : EnumDictionary<FoMPlatformSettings.Platforms, DLCPlatformID>
{

}

[System.Serializable]
public class DLCPlatformID
{
    [SerializeField]
    public int m_id;
    [SerializeField]
    public string m_uid;
    [SerializeField]
    public bool m_defaultEnabled = false;
    [SerializeField]
    public bool m_enabled = false;

    public int ID
    {
        get { return m_id; }
    }

    public string GUID
    {
        get { return m_uid; }
    }

    public bool DefaultEnabled
    {
        get { return m_defaultEnabled; }
    }

    public bool Enabled
    {
        get { return m_enabled; }
    }
}
