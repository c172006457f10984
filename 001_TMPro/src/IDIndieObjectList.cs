/*
 * Wraps a list of name-and-ID entries in an asset so managers can look entries up by ID or by
 * predicate. Init must run first, because it stores the caller's list reference. Every other
 * member works on that same list, so changes made to it elsewhere show up here too. ID lookups
 * scan linearly in list order and return the first match.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Indies classes are the classes we use with all of our "managers".
/// </summary>
public class IDIndieObjectList<T> : BaseAsset where T : IDIndieObject
{
    List<T> _assets;
    public List<T> Assets { get { return this._assets; } }

    public void Init(List<T> assets)
    {
        this._assets = assets;
    }

    public void Add(T asset)
    {
        this._assets.Add(asset);
    }

    public void RemoveAt(int i)
    {
        this._assets.RemoveAt(i);
    }

    public bool Remove(T asset)
    {
        return this._assets.Remove(asset);
    }

    /// <summary>
    /// Matches with FoMGUID.IsID rather than plain equality, and returns null when no entry
    /// matches.
    /// </summary>
    public T GetAsset(int guid)
    {
        for (int i = 0; i < _assets.Count; i++)
        {
            IDIndieObject savedObj = _assets[i];
            if (FoMGUID.IsID(savedObj.ID, guid))
            {
                return _assets[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same match rule as GetAsset, but skips null slots and returns the position, or -1
    /// when no entry matches.
    /// </summary>
    public int IndexOf(int guid)
    {
        for (int i = 0; i < this._assets.Count; i++)
        {
            if (this._assets[i] == null)
            {
                continue;
            }
            IDIndieObject savedObj = this._assets[i];
            if (FoMGUID.IsID(savedObj.ID, guid))
            {
                return i;
            }
        }
        return -1;
    }

    public int FindIndex(System.Predicate<T> match)
    {
        return this._assets.FindIndex(match);
    }

    public T Find(System.Predicate<T> match)
    {
        return this._assets.Find(match);
    }

    public bool Exists(System.Predicate<T> match)
    {
        return this._assets.Exists(match);
    }

    public int Count
    {
        get { return _assets.Count; }
    }

    public T this[int index]
    {
        get { return _assets[index]; }
    }

    public string Path
    {
        get { return path;  }
    }

    /// <summary>
    /// Compares IDs with plain equality rather than FoMGUID.IsID.
    /// </summary>
    public bool ContainsID(int id)
    {
        for (int i = 0; i < _assets.Count; i++)
        {
            IDIndieObject obj = _assets[i];
            if (obj.ID == id)
            {
                return true;
            }
        }
        return false;
    }

    public bool ValidID(int guid)
    {
        return ContainsID(guid);
    }

    /// <summary>
    /// IDs come out in list order, one per entry, with duplicates kept.
    /// </summary>
    public List<int> GetIntIDList()
    {
        List<int> list = new List<int>();

        for (int i = 0; i < this.Count; i++)
        {
            list.Add(this[i].ID);
        }

        return list;
    }
}
