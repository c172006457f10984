// Stand-in for VoxelBusters Runtime Serialization: the attributes that mark a class or struct as
// serializable by RSManager and pick its fields.
using System;

namespace VoxelBusters.RuntimeSerialization
{
    // Marks a type RSManager may serialize. Its fields marked [RuntimeSerializeField] are written;
    // with serializeAllPublicVariables (or ...NonPublic...) every public (or non-public) instance
    // field of the type is written as well. The object initializer type is not used here: objects
    // are created through their parameterless constructor.
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    public class RuntimeSerializableAttribute : Attribute
    {
        public Type ObjectInitializerType { get; private set; }
        public bool SerializeAllPublicVariables { get; private set; }
        public bool SerializeAllNonPublicVariables { get; private set; }

        public RuntimeSerializableAttribute() : this(null, true, false) { }
        public RuntimeSerializableAttribute(bool serializeAllPublicVariables, bool serializeAllNonPublicVariables)
            : this(null, serializeAllPublicVariables, serializeAllNonPublicVariables) { }
        public RuntimeSerializableAttribute(Type objectInitializerType, bool serializeAllPublicVariables, bool serializeAllNonPublicVariables)
        {
            ObjectInitializerType = objectInitializerType;
            SerializeAllPublicVariables = serializeAllPublicVariables;
            SerializeAllNonPublicVariables = serializeAllNonPublicVariables;
        }
    }

    // Marks a field, public or not, that RSManager writes.
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class RuntimeSerializeFieldAttribute : Attribute
    {
    }
}
