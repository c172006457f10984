// Plain stand-in for the Unity engine: UnityEngine.Serialization (FormerlySerializedAs),
// ISerializationCallbackReceiver, and UnityEngine.Events' UnityEvent. A UnityEvent keeps the calls
// the inspector would hold, each a target object, its method's name and the int argument the
// inspector may give it (AddListener and AddIntPersistentListener take a method of an engine
// object, as the inspector does, so a clone's event calls the clone's objects), and Invoke calls
// them in order.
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
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<Object> m_Targets = new List<Object>();
        [SerializeField] List<string> m_Methods = new List<string>();
        [SerializeField] List<object> m_Arguments = new List<object>();

        public void AddListener(UnityAction call) { Add(call.Target, call.Method.Name, null); }

        // A call with an int argument (the stand-in's own; the editor's UnityEventTools adds one so).
        public void AddIntPersistentListener(UnityAction<int> call, int argument) { Add(call.Target, call.Method.Name, argument); }

        void Add(object target, string method, object argument)
        {
            m_Targets.Add((Object)target);
            m_Methods.Add(method);
            m_Arguments.Add(argument);
        }

        public void Invoke()
        {
            for (int i = 0; i < m_Targets.Count; i++)
            {
                object argument = m_Arguments[i];
                Type[] types = argument == null ? Type.EmptyTypes : new[] { argument.GetType() };
                m_Targets[i].GetType().GetMethod(m_Methods[i], types).Invoke(m_Targets[i], argument == null ? null : new[] { argument });
            }
        }
    }
}
