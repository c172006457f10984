// Plain stand-in for FullSerializer as bundled with the Minibuffer console
// (QuavoMex.FullSerializer): the data, result and converter types a custom converter
// (KeyChordConverter) is written against.
using System;

namespace QuavoMex.FullSerializer
{
    // A serialized value; here a string or null.
    public sealed class fsData
    {
        readonly object m_value;

        public fsData(string str) { m_value = str; }

        public bool IsNull { get { return m_value == null; } }
        public bool IsString { get { return m_value is string; } }
        public string AsString
        {
            get
            {
                if (!IsString) throw new InvalidCastException("fsData is not a string: " + this);
                return (string)m_value;
            }
        }

        public override string ToString() { return m_value == null ? "null" : "\"" + m_value + "\""; }
    }

    public struct fsResult
    {
        bool m_failed;
        string m_message;

        public static readonly fsResult Success = new fsResult();

        public static fsResult Fail(string warning) { return new fsResult { m_failed = true, m_message = warning }; }
    }

    public abstract class fsBaseConverter
    {
        public virtual object CreateInstance(fsData data, Type storageType) { return Activator.CreateInstance(storageType, true); }
        public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);
        public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);
    }

    // A converter for exactly one type, its ModelType.
    public abstract class fsDirectConverter : fsBaseConverter
    {
        public abstract Type ModelType { get; }
    }
}
