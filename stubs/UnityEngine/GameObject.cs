// Plain stand-in for the Unity engine: GameObject, with its components, active state and the
// messages Unity sends when components are added, enabled, disabled and destroyed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        // Every GameObject of the running scene; assets (prefabs) are not in it.
        internal static readonly List<GameObject> s_scene = new List<GameObject>();
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isAsset;
        internal bool m_keepOnLoad;
        Transform m_transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            m_isAsset = isAsset;
            if (!isAsset) s_scene.Add(this);
            m_transform = new Transform { m_gameObject = this };
            m_components.Add(m_transform);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy { get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); } }
        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Refresh();
        }

        /// <summary>
        /// The tag strings are only compared; Unity also reports an error when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform) && m_transform != null && !(m_transform is RectTransform)) return m_transform;
            if (typeof(Transform).IsAssignableFrom(componentType) && m_transform != null)
            {
                // Unity swaps the Transform for a RectTransform in place.
                var rect = (Transform)Activator.CreateInstance(componentType, true);
                rect.CopyFrom(m_transform);
                rect.m_gameObject = this;
                m_components[m_components.IndexOf(m_transform)] = rect;
                m_transform = rect;
                return rect;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.m_gameObject = this;
            m_components.Add(component);
            // The required components are added after this one, so this one stays first in the
            // list. Each nested AddComponent runs Refresh, which sends this component its Awake
            // and OnEnable before the added one gets its own. Unity adds the required components
            // before the component that requires them.
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            Refresh();
            return component;
        }

        internal void RemoveComponent(Component component)
        {
            var behaviour = component as Behaviour;
            if (behaviour != null && behaviour.m_onEnableSent) { behaviour.m_onEnableSent = false; EngineLoop.Send(behaviour, "OnDisable"); }
            if (behaviour != null && behaviour.m_awoken) EngineLoop.Send(behaviour, "OnDestroy");
            m_components.Remove(component);
            component.m_destroyed = true;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return m_components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return m_components.OfType<T>().ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(m_components.OfType<T>()); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }
        void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(m_components.Where(type.IsInstanceOfType));
            foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.CollectInChildren(type, includeInactive, found);
        }

        public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            for (Transform t = m_transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.m_components.Where(type.IsInstanceOfType));
            return found.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var behaviour in m_components.OfType<MonoBehaviour>().ToArray())
                received |= EngineLoop.Send(behaviour, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.BroadcastMessage(methodName, parameter, options);
        }

        // A primitive shape with a mesh (holding no vertices here), a renderer and the collider
        // Unity gives it.
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            go.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule: case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
                default: go.AddComponent<MeshCollider>(); break;
            }
            return go;
        }

        // ---- the stand-in's own plumbing ----
        // Sends Awake, OnEnable and OnDisable as the active state of this object and its children now asks.
        internal void Refresh()
        {
            if (m_isAsset || m_destroyed) return;
            bool active = activeInHierarchy;
            foreach (Behaviour behaviour in m_components.OfType<Behaviour>().ToArray())
            {
                if (active && !behaviour.m_awoken) { behaviour.m_awoken = true; EngineLoop.Send(behaviour, "Awake"); }
                bool enable = active && behaviour.m_enabled && !behaviour.m_destroyed;
                if (enable && !behaviour.m_onEnableSent) { behaviour.m_onEnableSent = true; EngineLoop.Send(behaviour, "OnEnable"); }
                else if (!enable && behaviour.m_onEnableSent) { behaviour.m_onEnableSent = false; EngineLoop.Send(behaviour, "OnDisable"); }
            }
            foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.Refresh();
        }

        internal void SetAsset(bool isAsset)
        {
            if (m_isAsset == isAsset) return;
            m_isAsset = isAsset;
            if (isAsset) s_scene.Remove(this); else s_scene.Add(this);
            foreach (Transform child in m_transform.m_children) child.gameObject.SetAsset(isAsset);
        }

        internal void EnterScene() { SetAsset(false); Refresh(); }

        internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
        {
            var clone = new GameObject(name, true) { tag = tag, layer = layer, m_activeSelf = m_activeSelf };
            map[this] = clone;
            clone.m_components.Clear();
            foreach (Component component in m_components)
            {
                Component copy = component.CloneFor(clone);
                if (component == m_transform) clone.m_transform = (Transform)copy;
                clone.m_components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in m_transform.m_children)
                child.gameObject.CloneHierarchy(map).m_transform.Attach(clone.m_transform);
            return clone;
        }

        internal void DestroyHierarchy()
        {
            foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.DestroyHierarchy();
            foreach (Component component in m_components.ToArray()) RemoveComponent(component);
            if (m_transform.parent != null) m_transform.parent.m_children.Remove(m_transform);
            s_scene.Remove(this);
            m_destroyed = true;
        }
    }
}
