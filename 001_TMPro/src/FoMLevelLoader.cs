/*
 * Loads game levels and battle arenas asynchronously through Unity's SceneManager and reports the
 * result through a callback. Levels replace all loaded scenes, while arenas load on top of the
 * current level and are unloaded again by build index.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FoMLevelLoader : MonoBehaviour
{
    public delegate void ArenaLoaded(Arena arena);

    public delegate void LevelLoaded(GameLevel level);

    /// <summary>
    /// A negative build index is ignored silently, with no callback.
    /// </summary>
    public void LoadLevel(BaseLevel.LevelID info, LevelLoaded levelLoaded)
    {
        int buildIndex = info.GetBuildIndex();
        if (buildIndex >= 0)
        {
            base.StartCoroutine(this.LoadLevelCoroutine(buildIndex, levelLoaded));
        }
    }

    private IEnumerator LoadLevelCoroutine(int buildIndex, LevelLoaded levelLoaded)
    {
        yield return new WaitForEndOfFrame();
        // Input is held by a consumer handler at priority 80 from the end of the frame until the
        // load completes.
        GameManager.InputManager.PushConsumerHandler(this, 80);
        AsyncOperation async = SceneManager.LoadSceneAsync(buildIndex, LoadSceneMode.Single);
        yield return async;
        GameManager.InputManager.PopHandler(this);
        GameLevel loadedLevel = this.GetLoadedLevel();
        if (loadedLevel != null)
        {
            // The callback runs only if a GameLevel exists after loading.
            levelLoaded(loadedLevel);
        }
        yield break;
    }

    /// <summary>
    /// True means the load has started, not finished; false for an invalid connection or a negative
    /// arena index.
    /// </summary>
    public bool LoadArena(ArenaConnection connection, ArenaLoaded loaded)
    {
        if (!connection.ValidConnection())
        {
            return false;
        }
        ArenaInfo arena = connection.GetArena();
        int arenaIndex = arena.GetArenaIndex();
        if (arenaIndex < 0)
        {
            return false;
        }
        base.StartCoroutine(this.LoadArenaCoroutine(arenaIndex, loaded));
        return true;
    }

    private IEnumerator LoadArenaCoroutine(int buildIndex, ArenaLoaded loaded)
    {
        yield return new WaitForEndOfFrame();
        GameManager.InputManager.PushConsumerHandler(this, 80);
        AsyncOperation async = SceneManager.LoadSceneAsync(buildIndex, LoadSceneMode.Additive);
        yield return async;
        GameManager.InputManager.PopHandler(this);
        Arena loadedArena = this.GetLoadedArena();
        // Unlike the level path, the callback runs even when no Arena is found, passing null.
        loaded(loadedArena);
        yield break;
    }

    public GameLevel GetLoadedLevel()
    {
        return FindObjectOfType(typeof(GameLevel)) as GameLevel;
    }

    public Arena GetLoadedArena()
    {
        return FindObjectOfType(typeof(Arena)) as Arena;
    }

    public void UnloadCurrentArena(BaseLevel.LevelID info)
    {
        SceneManager.UnloadScene(info.GetBuildIndex());
    }
}
