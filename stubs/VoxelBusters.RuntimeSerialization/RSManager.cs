// Stand-in for VoxelBusters Runtime Serialization: RSManager turns an object graph of
// [RuntimeSerializable] objects into bytes and back, so a save file round-trips. The work is
// handed to System.Text.Json (UTF-8 JSON bytes) with a contract made from the attributes:
// - a [RuntimeSerializable] type writes its [RuntimeSerializeField] fields, public or private,
//   through the whole class hierarchy, plus the public/non-public fields its attribute asks for;
// - any other class or struct (Vector3, Color, ...) writes its public instance fields;
// - primitives, strings, enums, DateTime, arrays, lists and dictionaries are the framework's own;
// - a value held as object (a Hashtable's keys and values) is written with its type name, so
//   it is read back as the same type (a boxed enum key stays that enum, an int[] stays int[]).
// Objects are created through their constructor without parameters, public or not.
// RSManager is in the global namespace: the save code calls it with no using of the library's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using VoxelBusters.RuntimeSerialization;

public static class RSManager
{
    static readonly JsonSerializerOptions s_options = CreateOptions();

    public static byte[] SerializeToByteArray<T>(T obj)
    {
        return JsonSerializer.SerializeToUtf8Bytes(obj, s_options);
    }

    public static T DeserializeData<T>(byte[] data)
    {
        return JsonSerializer.Deserialize<T>(data, s_options);
    }

    static JsonSerializerOptions CreateOptions()
    {
        var resolver = new DefaultJsonTypeInfoResolver();
        resolver.Modifiers.Add(FieldContract);
        var options = new JsonSerializerOptions
        {
            TypeInfoResolver = resolver,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            MaxDepth = 256,
        };
        options.Converters.Add(new TypedValueConverter());
        options.Converters.Add(new HashtableConverter());
        return options;
    }

    // Replaces the framework's property list of a class or struct with its serialized fields.
    static void FieldContract(JsonTypeInfo info)
    {
        if (info.Kind != JsonTypeInfoKind.Object) return;
        Type type = info.Type;
        info.Properties.Clear();
        var names = new HashSet<string>();
        foreach (FieldInfo field in SerializedFields(type))
        {
            string name = names.Add(field.Name) ? field.Name : field.DeclaringType.Name + "." + field.Name;
            JsonPropertyInfo property = info.CreateJsonPropertyInfo(field.FieldType, name);
            FieldInfo f = field;
            property.Get = f.GetValue;
            property.Set = f.SetValue;
            info.Properties.Add(property);
        }
        if (info.CreateObject == null && !type.IsAbstract)
        {
            ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (constructor != null) info.CreateObject = () => constructor.Invoke(null);
            else info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(type);
        }
    }

    static List<FieldInfo> SerializedFields(Type type)
    {
        bool runtimeSerializable = type.IsDefined(typeof(RuntimeSerializableAttribute), true);
        var levels = new List<List<FieldInfo>>();
        for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
        {
            var attribute = (RuntimeSerializableAttribute)Attribute.GetCustomAttribute(t, typeof(RuntimeSerializableAttribute), false);
            var level = new List<FieldInfo>();
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                bool take;
                if (!runtimeSerializable) take = field.IsPublic;
                else take = field.IsDefined(typeof(RuntimeSerializeFieldAttribute), true)
                    || (attribute != null && field.IsPublic && attribute.SerializeAllPublicVariables)
                    || (attribute != null && !field.IsPublic && attribute.SerializeAllNonPublicVariables);
                if (take) level.Add(field);
            }
            levels.Insert(0, level);
        }
        var fields = new List<FieldInfo>();
        foreach (List<FieldInfo> level in levels) fields.AddRange(level);
        return fields;
    }

    // A value held as object: {"$type": type name, "value": the value}.
    class TypedValueConverter : JsonConverter<object>
    {
        public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteString("$type", TypeName(value.GetType()));
            writer.WritePropertyName("value");
            if (value.GetType() == typeof(object)) { writer.WriteStartObject(); writer.WriteEndObject(); }
            else JsonSerializer.Serialize(writer, value, value.GetType(), options);
            writer.WriteEndObject();
        }

        public override object Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType != JsonTokenType.StartObject) throw new JsonException("Expected a typed value.");
            reader.Read();
            if (reader.TokenType != JsonTokenType.PropertyName || reader.GetString() != "$type") throw new JsonException("Expected $type.");
            reader.Read();
            Type type = Type.GetType(reader.GetString(), true);
            reader.Read();
            if (reader.TokenType != JsonTokenType.PropertyName || reader.GetString() != "value") throw new JsonException("Expected value.");
            reader.Read();
            object value;
            if (type == typeof(object)) { reader.Skip(); value = new object(); }
            else value = JsonSerializer.Deserialize(ref reader, type, options);
            reader.Read();
            if (reader.TokenType != JsonTokenType.EndObject) throw new JsonException("Expected the end of a typed value.");
            return value;
        }
    }

    // The full name, with the assembly's short name unless the type is one of the core library.
    static string TypeName(Type type)
    {
        return type.Assembly == typeof(object).Assembly ? type.FullName : type.FullName + ", " + type.Assembly.GetName().Name;
    }

    // A Hashtable: an array of [key, value] pairs, both written as typed values.
    class HashtableConverter : JsonConverter<Hashtable>
    {
        public override void Write(Utf8JsonWriter writer, Hashtable value, JsonSerializerOptions options)
        {
            writer.WriteStartArray();
            foreach (DictionaryEntry entry in value)
            {
                writer.WriteStartArray();
                JsonSerializer.Serialize(writer, entry.Key, typeof(object), options);
                JsonSerializer.Serialize(writer, entry.Value, typeof(object), options);
                writer.WriteEndArray();
            }
            writer.WriteEndArray();
        }

        public override Hashtable Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType != JsonTokenType.StartArray) throw new JsonException("Expected a Hashtable.");
            var table = new Hashtable();
            while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
            {
                reader.Read();
                object key = JsonSerializer.Deserialize<object>(ref reader, options);
                reader.Read();
                object value = JsonSerializer.Deserialize<object>(ref reader, options);
                reader.Read();
                table[key] = value;
            }
            return table;
        }
    }
}
