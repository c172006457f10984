/*
 * Holds a Resources path and loads the asset either synchronously through Prefab or Load, or
 * asynchronously through GetAsync, keeping the result in loadedPrefab. Async callers queue
 * handlers that all run when the load completes; m_isLoading keeps a second request from starting
 * another load and keeps UnLoad from clearing the reference mid-load.
 */
using UnityEngine;

[System.Serializable]
public class ResourcePrefab<T> : PathObject where T : Object
{
    [System.NonSerialized]
    protected T loadedPrefab;

    public delegate void AsyncLoadComplete(T item);
    AsyncLoadComplete m_onAsyncLoadComplete = null;

    [System.NonSerialized]
    protected bool m_isLoading = false;

    /// <summary>
    /// accessor to the asset at runtime
    /// </summary>
    public T Prefab
    {
        get
        {
            Load();

            return loadedPrefab;
        }
    }

    public void GetAsync(AsyncLoadComplete getHandler)
    {
        // Handlers are added to the delegate and cleared once a completion has called them.
        m_onAsyncLoadComplete += getHandler;

        // Starts a load only if none is cached or running; with a cached prefab the handlers run
        // at once, and during a load they wait.
        if(loadedPrefab == false && m_isLoading == false)
        {
            m_isLoading = true;
            GameManager.Instance.AsyncLoadHelper<T>( Resources.LoadAsync<T>(resourcePath), CompletedLoad );
        }
        else if(loadedPrefab && m_isLoading == false)
        {
            CompletedLoad(loadedPrefab);
        }
    }

    void CompletedLoad(T item)
    {
        m_isLoading = false;
        loadedPrefab = item;

        // Cleared before invoking, so each queued handler runs only once.
        AsyncLoadComplete handlers = m_onAsyncLoadComplete;
        m_onAsyncLoadComplete = null;

        if(handlers != null)
            handlers(loadedPrefab);
    }
    
    public virtual void UnLoad()
    {
        if (loadedPrefab && (m_isLoading == false))
            loadedPrefab = null;
    }

    /// <summary>
    /// loads the resource from resources path
    /// </summary>
    public virtual void Load()
    {
        // Unity's null check treats a destroyed object as missing, so it reloads; an empty path or
        // missing resource leaves null.
        if(loadedPrefab == null)
        {
            if(string.IsNullOrEmpty(resourcePath))
                return;

            loadedPrefab = Resources.Load<T>(resourcePath);
        }
    }
}
