// Plain stand-in for the Unity engine: UnityEngine.SceneManagement (SceneManager, Scene,
// LoadSceneMode). There are no scene files: the host or a test registers what a scene holds
// with the stand-in's own SceneManager.Register(buildIndex, name, build), where build is an
// Action that creates the scene's objects. Loading a scene runs its build action (a scene that
// nobody registered loads empty). LoadScene takes effect at the end of the current frame (or of
// the next one, when called between frames); LoadSceneAsync's AsyncOperation completes on the
// next frame of EngineLoop. Single mode first destroys the root objects of the loaded scenes
// that are not marked DontDestroyOnLoad. sceneLoaded and sceneUnloaded are raised as in Unity.
// The objects that exist before any load belong to the first scene (build index 0), and objects
// created at run time to the active scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int m_handle;
        internal Scene(int handle) { m_handle = handle; }

        public static bool operator ==(Scene a, Scene b) { return a.m_handle == b.m_handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_handle != b.m_handle; }
        public override bool Equals(object other) { return other is Scene && this == (Scene)other; }
        public override int GetHashCode() { return m_handle; }
    }

    public static class SceneManager
    {
        internal class LoadedScene { public int handle, buildIndex; public string name; public bool loaded; public readonly List<GameObject> roots = new List<GameObject>(); }
        class Registration { public int buildIndex; public string name; public Action build; }

        static readonly List<Registration> s_registered = new List<Registration>();
        static readonly List<LoadedScene> s_loaded = new List<LoadedScene>();
        static LoadedScene s_active;
        static int s_nextHandle = 1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        // The stand-in's own: what loading the scene of this build index (or name) creates.
        public static void Register(int buildIndex, string name, Action build)
        {
            s_registered.RemoveAll(r => r.buildIndex == buildIndex);
            s_registered.Add(new Registration { buildIndex = buildIndex, name = name, build = build });
        }

        static LoadedScene First()
        {
            if (s_active == null)
            {
                Registration r = s_registered.FirstOrDefault(x => x.buildIndex == 0);
                s_active = new LoadedScene { handle = s_nextHandle++, buildIndex = 0, name = r == null ? "Scene0" : r.name, loaded = true };
                s_loaded.Add(s_active);
            }
            return s_active;
        }
        // For EngineLoop.Reset: no scene is loaded (the next lookup makes the first scene again).
        internal static void Unload() { s_loaded.Clear(); s_active = null; }
        internal static LoadedScene Find(int handle) { First(); return s_loaded.FirstOrDefault(s => s.handle == handle); }

        // Roots not claimed by a loaded scene (the first scene's, and those created at run time)
        // belong to the active scene, as new objects do in Unity; DontDestroyOnLoad objects
        // belong to none.
        internal static GameObject[] RootsOf(int handle)
        {
            LoadedScene first = First();
            LoadedScene scene = Find(handle);
            if (scene == null) return new GameObject[0];
            var claimed = new HashSet<GameObject>(s_loaded.Where(s => s != first).SelectMany(s => s.roots));
            claimed.ExceptWith(first.roots);
            return GameObject.s_scene.Where(g => g.transform.parent == null && !g.m_keepOnLoad
                && (scene == first ? !claimed.Contains(g) : scene.roots.Contains(g))).ToArray();
        }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { EngineLoop.AtFrameEnd(() => Load(ByIndex(sceneBuildIndex), sceneBuildIndex, null, mode)); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Later(() => Load(ByIndex(sceneBuildIndex), sceneBuildIndex, null, mode)); }

        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(int sceneBuildIndex) { return Unload(s_loaded.FirstOrDefault(s => s.buildIndex == sceneBuildIndex && s.loaded)); }

        static Registration ByIndex(int buildIndex) { return s_registered.FirstOrDefault(r => r.buildIndex == buildIndex); }

        // Runs the work on the next frame; the operation completes then (or, while the game
        // holds allowSceneActivation false, on the first frame after it lets go).
        static AsyncOperation Later(Action work)
        {
            var operation = new AsyncOperation();
            Action step = null;
            step = () =>
            {
                if (!operation.allowSceneActivation) { EngineLoop.After(0f, step); return; }
                work();
                operation.Complete();
            };
            EngineLoop.After(0f, step);
            return operation;
        }

        static void Load(Registration registration, int buildIndex, string name, LoadSceneMode mode)
        {
            First();
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in GameObject.s_scene.Where(g => g.transform.parent == null && !g.m_keepOnLoad).ToArray())
                    Object.DestroyImmediate(root);
                foreach (LoadedScene old in s_loaded.ToArray())
                {
                    old.loaded = false;
                    s_loaded.Remove(old);
                    if (sceneUnloaded != null) sceneUnloaded(new Scene(old.handle));
                }
                Time.levelLoadTime = Time.time;
            }
            var scene = new LoadedScene
            {
                handle = s_nextHandle++,
                buildIndex = registration != null ? registration.buildIndex : buildIndex,
                name = registration != null ? registration.name : name ?? "Scene" + buildIndex,
            };
            var before = new HashSet<GameObject>(GameObject.s_scene);
            if (registration != null && registration.build != null) registration.build();
            scene.roots.AddRange(GameObject.s_scene.Where(g => !before.Contains(g) && g.transform.parent == null));
            scene.loaded = true;
            s_loaded.Add(scene);
            if (mode == LoadSceneMode.Single) s_active = scene;
            if (sceneLoaded != null) sceneLoaded(new Scene(scene.handle), mode);
        }

        static bool Unload(LoadedScene scene)
        {
            if (scene == null || s_loaded.Count <= 1) return false;
            foreach (GameObject root in RootsOf(scene.handle)) Object.DestroyImmediate(root);
            scene.loaded = false;
            s_loaded.Remove(scene);
            if (s_active == scene) s_active = s_loaded[0];
            if (sceneUnloaded != null) sceneUnloaded(new Scene(scene.handle));
            return true;
        }
    }
}
