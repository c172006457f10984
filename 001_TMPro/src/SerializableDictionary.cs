using System;

/// <summary>
/// A serializable dictionary by its other name: the same store as UDictionary.
/// </summary>
[Serializable]
public class SerializableDictionary<K, V> : UDictionary<K, V>
{
}
