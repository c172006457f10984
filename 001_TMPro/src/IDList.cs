/*
 * Holds the assets loaded from one Resources folder, indexed both by load order and by ID. A list
 * is filled either synchronously by Resources.LoadAll on the folder, or asynchronously from one
 * loader asset in that folder whose Assets array arrives through DatabaseLoader's helper
 * coroutine. Both routes end in LoadArray, which rebuilds the list and the dictionary.
 * GenericIDList<T> loads only assets of type T and adds typed accessors that cast the stored
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenericIDList<T> : IDList where T : BaseAsset
{
  public GenericIDList(string path) : base(path)
  {}

  public override void LoadList()
  {
    base.LoadList<T>();
  }

  /// <summary>
  /// These members hide the base ones rather than override them, so calls through an IDList
  /// reference return BaseAsset; entries of another type cast to null here.
  /// </summary>
  public new T GetAsset(int guid)
  {
    return base.GetAsset(guid) as T;
  }

  public new T this[int index]
  {
    get
    {
      return assets[index] as T;
    }
  }
  
  public new T[] ToArray()
  {
    T[] array = new T[Count];
    for(int i=0;i<Count;i++)
    {
      array[i] = this[i];
    }
    return array;
  }

  public List<T> ToList()
  {
    List<T> list = new List<T>();
    for (int i = 0; i < Count; i++)
    {
      list.Add(this[i]);
    }
    return list;
  }
}

public class IDList
{
  public delegate void LoadComplete();

  /// <summary>
  /// Maps each ID to its asset for GetAsset; it is rebuilt together with assets on every LoadArray.
  /// </summary>
  private Dictionary<int, BaseAsset> m_assetsDictionary;

  /// <summary>
  /// Null until a load has run, so Count, the indexer and the search methods need a finished load;
  /// only GetAsset checks for that.
  /// </summary>
  public List<BaseAsset> assets
  {
    get; protected set;
  }

  /// <summary>
  /// For path "Player/Characters/", ListPath is "Database/Player/Characters/" and the async loader
  /// asset is "Database/Player/Characters/Loader"; LoaderPath gives the latter without the
  /// "Database/" prefix.
  /// </summary>
  public string ListPath
  {
    get
    {
      return "Database/" + path;
    }
  }

  public string LoaderPath
  {
    get
    {
      return path + m_dynamicLoader;
    }
  }

  #region DYNAMIC LOADER SUPPORT
  protected string path;

  protected const string m_dynamicLoader = "Loader";

  private LoadComplete m_onLoadComplete;
  #endregion

  public IDList(string path)
  {
    this.path = path;
  }

  public virtual void LoadList()
  {
    LoadList<BaseAsset>();
  }

  /// <summary>
  /// Returns the request so a coroutine can yield on it; the list is filled later, when the helper
  /// calls AsyncLoadComplete. This route is not overridden, so even a GenericIDList receives every
  /// asset in the loader.
  /// </summary>
  public virtual ResourceRequest LoadListAsync()
  {
    ResourceRequest loadRequest = Resources.LoadAsync<ListLoader>(ListPath + m_dynamicLoader);

    DatabaseLoader.LoadHelper(loadRequest, AsyncLoadComplete);

    return loadRequest;
  }

  /// <summary>
  /// A missing loader asset, or one of another type, leaves the list as it was.
  /// </summary>
  private void AsyncLoadComplete(ResourceRequest request)
  {
    if(request != null)
    {
      ListLoader loader = request.asset as ListLoader;
      if(loader != null)
      {
        LoadArray<BaseAsset>(loader.Assets);
      }
    }
  }

  protected virtual void LoadList<T>() where T : BaseAsset
  {
    LoadArray(Resources.LoadAll<T>(ListPath));
  }

  /// <summary>
  /// Replaces any earlier content. AddAsset skips null or destroyed entries and later duplicates of
  /// an ID, so IDs 5, 7, 5 give two entries with the first 5 kept.
  /// </summary>
  public void LoadArray<T>( T[] array ) where T : BaseAsset
  {
    assets = new List<BaseAsset>();
    m_assetsDictionary = new Dictionary<int, BaseAsset>();
    for (int i = 0; i < array.Length; i++)
    {
      AddAsset(array[i]);
    }
  }

  protected void AddAsset(BaseAsset asset)
  {
    if (asset && !m_assetsDictionary.ContainsKey(asset.ID))
    {
      assets.Add(asset);
      m_assetsDictionary.Add(asset.ID, asset);
    }
  }

  public BaseAsset GetAsset(int guid)
  {
    BaseAsset asset = null;
    if(m_assetsDictionary != null)
    {
      m_assetsDictionary.TryGetValue(guid, out asset);
    }

    return asset;
  }

  /// <summary>
  /// A linear search using FoMGUID.IsID rather than the dictionary, skipping null entries; it
  /// returns -1 when nothing matches.
  /// </summary>
  public int IndexOf(int guid)
  {
    for (int i = 0; i < assets.Count; i++)
    {
      if (assets[i] != null && FoMGUID.IsID(assets[i].ID, guid))
      {
        return i;
      }
    }

    return -1;
  }

  public int Count
  {
    get { return assets.Count; }
  }

  public BaseAsset this[int index]
  {
    get { return assets[index]; }
  }

  public string Path
  {
    get { return path; }
  }

  /// <summary>
  /// Exact ID comparison by linear scan.
  /// </summary>
  public bool ContainsID(int id)
  {
    for (int i = 0; i < assets.Count; i++)
    {
      if (assets[i].ID ==  id)
        return true;
    }

    return false;
  }

  public bool ValidID(int guid)
  {
    return ContainsID(guid);
  }

  public List<int> GetIntIDList()
  {
    List<int> returnList = new List<int>();
    for (int i = 0; i < Count; i++)
    {
      returnList.Add(this[i].ID);
    }
    return returnList;
  }

  /// <summary>
  /// Only assets whose path equals the given path are passed to FoMUtility.GetUniqueName.
  /// </summary>
  public string GetUniqueName(string name, string path)
  {
    List<BaseAsset> list = new List<BaseAsset>();
    for (int i = 0; i < assets.Count; i++)
    {
      if(path == assets[i].path)
      {
        list.Add(assets[i]);
      }
    }

    return FoMUtility.GetUniqueName<BaseAsset>(list, name);
  }

  public BaseAsset[] ToArray()
  {
    BaseAsset[] array = new BaseAsset[Count];
    for(int i=0;i<Count;i++)
    {
      array[i] = this[i];
    }
    return array;
  }
}
