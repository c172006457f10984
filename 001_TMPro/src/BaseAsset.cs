/*
 * ScriptableObject base for database assets: it keeps a name, folder path and ID, a load flag
 * driven by Load and UnLoad, and a localization ID and type used to fetch localized text.
 * Subclasses hook Init, LoadChild and UnLoadChild; the base guards the load hooks so each runs
 * once per state change, and assets marked to stay in memory never unload.
 */
using UnityEngine;

public class BaseAsset : ScriptableObject, IObjectID
{
    [ReadOnlyAttribute]
    [SerializeField]
    private string assetName;
    [ReadOnlyAttribute]
    [SerializeField]
    private string pathName;
    [ReadOnlyAttribute]
    [SerializeField]
    private int              id;

    [SerializeField]
	public   bool             m_loadedAtStart;
    
	[SerializeField]
    public   bool             m_keepInMemory;

	[SerializeField]
	public LocalizationManager.UtilityType m_loadedLocalizationType;
	/// <summary>
	/// Paired with m_loadedLocalizationType to look up this asset's localized text.
	/// </summary>
	public int m_localizationID;

    /// <summary>
    /// Runtime-only state; it is not saved with the asset.
    /// </summary>
    [System.NonSerialized]
    private bool             m_loaded;


    /// <summary>
    /// Unity object name; the Name setter keeps it equal to assetName.
    /// </summary>
    public string FileName
    {
        get 
        {
            return this.name;
        }
    }

    public string path
    {
        get
        {
            return pathName;
        }
        set
        {
            pathName = value;
        }
    }

    /// <summary>
    /// Joins path and file name with a slash: path "Items/Gems" and name "Ruby" give
    /// "Items/Gems/Ruby".
    /// </summary>
    public string FullPath
    {
        get
        {
            return path + "/" + FileName;
        }
    }

    public int ID
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    public string Name
    {
        get
        {
            return assetName;
        }
        // Sets both the stored name and the Unity object name so FileName and FullPath follow.
        set
        {
            assetName = value;
            this.name = value;
        }
    }

    public virtual Sprite Icon
    {
        get
        {
            return null;
        }
        set
        {
        }
    }

    public Texture IconTexture
    {
        get
        {
            if (Icon)
                return Icon.texture;

            return null;
        }
    }
    
    public bool LoadedAtStart
    {
        get
        {
            return m_loadedAtStart;
        }
    }

    public bool KeepInMemory
    {
        get
        {
            return m_keepInMemory;
        }
    }

    public bool Loaded
    {
        get
        {
            return m_loaded;
        }
    }
    
    /// <summary>
    /// Sets ID and Name before calling the Init hook so subclasses can read both.
    /// </summary>
    public void Init(string name, int id)
    {
        this.ID   = id;
        this.Name = name;

        Init();
    }

    protected virtual void Init()
    {
    }

    public void Load()
    {
        // The flag is set before LoadChild, so a Load call made from inside LoadChild does
        // nothing.
        if(m_loaded == false)
        {
            m_loaded = true;
            LoadChild();
        }
    }

    protected virtual void LoadChild()
    {
    }

    public void UnLoad()
    {
        // With m_keepInMemory set, the asset stays loaded and UnLoadChild never runs.
        if(m_loaded && (m_keepInMemory == false))
        {
            m_loaded = false;
            UnLoadChild();
        }
    }

    protected virtual void UnLoadChild()
    {
    }

    

    /// <summary>
    /// Orders by path first, then by Name within the same path, so it can serve as a sort
    /// comparison.
    /// </summary>
    public int ComapareNamePathTo(BaseAsset asset)
    {
        if(this.path == asset.path)
        {
            return this.Name.CompareTo(asset.Name);
        }

        return this.path.CompareTo(asset.path);
    }

	public LocalizationManager.UtilityType LocalizationUtilityType
	{
		get
		{
			return m_loadedLocalizationType;
		}
	}

	public virtual bool IconEnabled
	{
		get{ return false;}
	}

	public virtual string GetLocalization(UtilityLocalizationData.BaseLocalization.Info infoType)
	{
		return LocalizationManager.GetLocalization( m_localizationID, LocalizationUtilityType, infoType );    
	}

	public virtual LocalizationInfo GetLocalizationSelection( UtilityLocalizationData.BaseLocalization.Info info )
	{
		return new LocalizationInfo( this.LocalizationUtilityType, m_localizationID, info );
	}

	public LocalizationInfo GetLocalizationSelectionName()
	{
		return GetLocalizationSelection( UtilityLocalizationData.BaseLocalization.Info.Name );
	}


	public bool HasLocalization()
	{
		return LocalizationManager.LocalizationExists( m_localizationID, LocalizationUtilityType );
	}
}
