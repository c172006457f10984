using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dictionary the serializer can store: the entries are kept as two parallel lists of keys and
/// values on save (OnBeforeSerialize) and the lookup is rebuilt from them on load
/// (OnAfterDeserialize). When the key is an enum, loading also gives every member of the enum an
/// entry, so a lookup by any enum value finds one (EnumDictionary relies on this in its
/// constructor).
/// </summary>
[Serializable]
public class UDictionary<K, V> : IEnumerable<KeyValuePair<K, V>>, ISerializationCallbackReceiver
{
	[SerializeField]
	private List<K> m_keys = new List<K>();
	[SerializeField]
	private List<V> m_values = new List<V>();

	[NonSerialized]
	private Dictionary<K, V> m_dictionary = new Dictionary<K, V>();

	public int Count { get { return Lookup.Count; } }

	public Dictionary<K, V>.KeyCollection Keys { get { return Lookup.Keys; } }

	public Dictionary<K, V>.ValueCollection Values { get { return Lookup.Values; } }

	public V this[K key]
	{
		get { return Lookup[key]; }
		set { Lookup[key] = value; }
	}

	/// <summary>
	/// A copy made by the serializer may arrive without the lookup; it is then rebuilt from the
	/// lists.
	/// </summary>
	private Dictionary<K, V> Lookup
	{
		get
		{
			if (m_dictionary == null)
			{
				OnAfterDeserialize();
			}
			return m_dictionary;
		}
	}

	public void Add(K key, V value)
	{
		Lookup.Add(key, value);
	}

	public bool Remove(K key)
	{
		return Lookup.Remove(key);
	}

	public bool ContainsKey(K key)
	{
		return Lookup.ContainsKey(key);
	}

	public bool TryGetValue(K key, out V value)
	{
		return Lookup.TryGetValue(key, out value);
	}

	public void Clear()
	{
		Lookup.Clear();
	}

	public Dictionary<K, V>.Enumerator GetEnumerator()
	{
		return Lookup.GetEnumerator();
	}

	IEnumerator<KeyValuePair<K, V>> IEnumerable<KeyValuePair<K, V>>.GetEnumerator()
	{
		return Lookup.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return Lookup.GetEnumerator();
	}

	public void OnBeforeSerialize()
	{
		m_keys = new List<K>(Lookup.Keys);
		m_values = new List<V>(Lookup.Values);
	}

	/// <summary>
	/// Rebuilds the lookup from the saved lists. A key saved twice keeps its last value; a key
	/// without a value gets the value type's default.
	/// </summary>
	public void OnAfterDeserialize()
	{
		m_dictionary = new Dictionary<K, V>();

		if (m_keys != null)
		{
			for (int i = 0; i < m_keys.Count; i++)
			{
				if (m_keys[i] == null)
				{
					continue;
				}
				m_dictionary[m_keys[i]] = (m_values != null && i < m_values.Count) ? m_values[i] : default(V);
			}
		}

		if (typeof(K).IsEnum)
		{
			foreach (K key in Enum.GetValues(typeof(K)))
			{
				if (!m_dictionary.ContainsKey(key))
				{
					m_dictionary.Add(key, NewValue());
				}
			}
		}
	}

	/// <summary>
	/// A new entry gets a fresh instance of a serializable class, as the serializer would create
	/// it; references to engine objects, strings and value types start at their default.
	/// </summary>
	private static V NewValue()
	{
		Type type = typeof(V);
		if (type.IsValueType || type == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
		{
			return default(V);
		}
		return Activator.CreateInstance<V>();
	}
}
