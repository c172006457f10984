// Plain stand-in for the Unity engine: UnityEngine.Serialization (FormerlySerializedAs),
// ISerializationCallbackReceiver, and UnityEngine.Events' UnityEvent. A UnityEvent keeps the calls
// the inspector would hold, each a target object and its method's name (AddListener takes a method
// of an engine object, as the inspector does, so a clone's event calls the clone's objects), and
// Invoke calls them in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        readonly string m_oldName;
        public FormerlySerializedAsAttribute(string oldName) { m_oldName = oldName; }
        public string oldName { get { return m_oldName; } }
    }
}

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<Object> m_Targets = new List<Object>();
        [SerializeField] List<string> m_Methods = new List<string>();

        public void AddListener(UnityAction call)
        {
            m_Targets.Add((Object)call.Target);
            m_Methods.Add(call.Method.Name);
        }

        public void Invoke()
        {
            for (int i = 0; i < m_Targets.Count; i++)
                m_Targets[i].GetType().GetMethod(m_Methods[i], Type.EmptyTypes).Invoke(m_Targets[i], null);
        }
    }
}
