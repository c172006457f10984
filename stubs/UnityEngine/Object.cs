// Plain stand-in for the Unity engine: UnityEngine.Object, the base of every engine object, with
// Unity's null-after-Destroy equality, Instantiate (clones a GameObject with its components and
// children, or a ScriptableObject), Destroy, DontDestroyOnLoad and FindObjectOfType(s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextID;
        readonly int m_instanceID = ++s_nextID;
        string m_name = "";
        internal bool m_destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }
        public HideFlags hideFlags { get; set; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return (other == null || other is Object) && this == (other as Object); }
        public override int GetHashCode() { return m_instanceID; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, position, rotation, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, null, null, parent, worldPositionStays); }

        static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldPositionStays = true)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (source == null)
            {
                Object copy = original.CloneObject();
                copy.m_destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneHierarchy(map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map) if (pair.Value is Component) RemapFields(pair.Value, map);
            Transform t = clone.transform;
            if (parent != null) t.Attach(parent);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent != null && worldPositionStays) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
            if (parent == null || !parent.gameObject.m_isAsset) clone.EnterScene();
            return original is GameObject ? clone : map[original];
        }

        // A copy of an object that is not part of a GameObject; a kind that holds collections
        // overrides it to copy them too.
        internal virtual Object CloneObject() { return (Object)MemberwiseClone(); }

        // Unity copies a script's serialized fields (public or [SerializeField], of a kind it can
        // serialize) and leaves the others as a new instance has them; the engine's own
        // components (declared here) keep all their state (a UnityEvent's calls copied whole).
        // References into the cloned hierarchy point at the clones.
        static void RemapFields(object target, Dictionary<Object, Object> map)
        {
            object fresh = null;
            for (Type type = target.GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                bool engine = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine || Serialized(field)) field.SetValue(target, CopyValue(field.GetValue(target), map, engine && !typeof(Events.UnityEvent).IsAssignableFrom(field.FieldType) ? 1 : 10));
                    else
                    {
                        if (fresh == null) fresh = Activator.CreateInstance(target.GetType(), true);
                        field.SetValue(target, field.GetValue(fresh));
                    }
                }
            }
        }

        static bool Serialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsNotSerialized) return false;
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) return false;
            Type type = field.FieldType;
            if (type.IsArray) type = type.GetElementType();
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) type = type.GetGenericArguments()[0];
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && !typeof(IDictionary).IsAssignableFrom(type) && !type.IsGenericTypeDefinition);
        }

        // A copy of a serialized value: references into the clone are remapped, arrays, lists
        // and serializable classes are copied to the given depth (Unity's serializer stops at 10).
        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            Object mapped;
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object) return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            if (depth <= 0) return value;
            Type type = value.GetType();
            if (value is Array)
            {
                var array = (Array)((Array)value).Clone();
                for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(array.GetValue(i), map, depth - 1), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth - 1));
                return list;
            }
            if (!type.IsSerializable || typeof(Delegate).IsAssignableFrom(type) || typeof(IEnumerable).IsAssignableFrom(type)) return value;
            object copy = type.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    field.SetValue(copy, CopyValue(field.GetValue(value), map, depth - 1));
            return copy;
        }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { EngineLoop.After(t, () => Destroy(obj)); return; }
            EngineLoop.AtFrameEnd(() => DestroyImmediate(obj));
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, so an asset is destroyed like any other
        /// object; Unity refuses to destroy an asset unless that argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject) ((GameObject)obj).DestroyHierarchy();
            else if (obj is Component) ((Component)obj).gameObject.RemoveComponent((Component)obj);
            else obj.m_destroyed = true;
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            // For an object that is not a root, this stub marks its root to be kept. Unity works
            // only on root GameObjects, or on components of them, and warns otherwise.
            if (go != null) go.transform.root.gameObject.m_keepOnLoad = true;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in GameObject.s_scene.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
}
