// Plain stand-in for the Unity engine: Resources, an in-memory table of assets by path (there
// are no Resources folders). The host and tests put assets into it with the stand-in's own
// Resources.Add(path, asset) (path as Unity writes it: relative, without the file extension,
// e.g. "Database/Items/Sword"); Load, LoadAll and LoadAsync read it; an unknown path gives null.
// Paths match without regard to case. Also TextAsset, ResourceRequest and AssetBundle (there
// are no bundle files: AssetBundle.LoadFromFile gives null, as for a file that fails to load).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        class Entry { public string path; public Object asset; }
        static readonly List<Entry> s_assets = new List<Entry>();

        // The stand-in's own: puts an asset into the table under path. A GameObject put here is
        // made an asset (a prefab): it gets no messages, and Instantiate puts clones into the scene.
        public static void Add(string path, Object asset)
        {
            if (asset is GameObject) ((GameObject)asset).SetAsset(true);
            s_assets.Add(new Entry { path = Normal(path), asset = asset });
        }

        static string Normal(string path) { return path.Replace('\\', '/').Trim('/'); }

        // Unity's Load<T> for a component type gives that component of the prefab's root.
        static Object As(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)asset).GetComponent(type);
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = Normal(path);
            foreach (Entry e in s_assets)
            {
                if (!string.Equals(e.path, key, StringComparison.OrdinalIgnoreCase) || !e.asset) continue;
                Object found = As(e.asset, systemTypeInstance);
                if (found != null) return found;
            }
            return null;
        }

        // Every asset at path or in the folder path and the folders below it.
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string key = Normal(path);
            var found = new List<Object>();
            foreach (Entry e in s_assets)
            {
                bool inside = key.Length == 0 || string.Equals(e.path, key, StringComparison.OrdinalIgnoreCase)
                    || e.path.StartsWith(key + "/", StringComparison.OrdinalIgnoreCase);
                Object asset = inside && e.asset ? As(e.asset, systemTypeInstance) : null;
                if (asset != null) found.Add(asset);
            }
            return found.ToArray();
        }

        // Completes on the next frame of EngineLoop.
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            EngineLoop.After(0f, () => { request.m_asset = Load(path, type); request.Complete(); });
            return request;
        }

        // Every object of the type: scene objects active or not, and the assets of the table.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var found = new List<Object>();
            var roots = GameObject.s_scene.Where(g => g.transform.parent == null).ToList();
            roots.AddRange(s_assets.Select(e => e.asset as GameObject).Where(g => g && g.transform.parent == null));
            foreach (GameObject root in roots.Distinct())
                foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                {
                    if (type.IsInstanceOfType(t.gameObject)) found.Add(t.gameObject);
                    found.AddRange(t.gameObject.m_components.Where(type.IsInstanceOfType));
                }
            found.AddRange(s_assets.Select(e => e.asset).Where(a => !(a is GameObject) && a && type.IsInstanceOfType(a)));
            return found.Distinct().ToArray();
        }

        public static void UnloadAsset(Object assetToUnload) { }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset { get { return m_asset; } }
    }

    public class TextAsset : Object
    {
        readonly string m_text;
        readonly byte[] m_bytes;
        public TextAsset(string text) { m_text = text ?? ""; m_bytes = System.Text.Encoding.UTF8.GetBytes(m_text); }
        public string text { get { return m_text; } }
        public override string ToString() { return m_text; }
    }

    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static AssetBundle LoadFromFile(string path) { return null; }

        public T LoadAsset<T>(string name) where T : Object { Object asset; return m_assets.TryGetValue(name, out asset) ? asset as T : null; }
        public T[] LoadAllAssets<T>() where T : Object { return m_assets.Values.OfType<T>().ToArray(); }
    }

    public sealed class AssetBundleManifest : Object
    {
        public string[] GetAllAssetBundles() { return new string[0]; }
    }
}
