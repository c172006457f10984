// Stand-in for the SerializableDictionary utility (global namespace): a dictionary that Unity's
// inspector can serialize. Here it is a plain .NET dictionary.
using System;
using System.Collections.Generic;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
