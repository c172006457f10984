/*
 * Stores string values under string keys in a dictionary, and reads fall back to a default when a
 * key is absent. Only the bool constructor creates the dictionary, and it does not read its
 * argument. The parameterless constructor leaves the dictionary null, so the methods need it set
 * by the bool constructor or by deserialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

#region Structures
[Serializable]
[RuntimeSerializable]
public class UserDataStoreSave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private Dictionary<string, string> m_values;

    public UserDataStoreSave() { }
    public UserDataStoreSave(bool save) : base(true) {
        m_values = new Dictionary<string, string>();
    }

    #region Interface
    public string GetString(string key) { return GetString(key, string.Empty); }
    public string GetString(string key, string defaultValue) {
        string savedValue;
        if (m_values.TryGetValue(key, out savedValue))
            return savedValue;
        else
            return defaultValue;
    }
    public bool HasKey(string key) { return m_values.ContainsKey(key); }
    /// <summary>
    /// Setting a key that already exists overwrites its value instead of throwing.
    /// </summary>
    public void SetString(string key, string value) {
        m_values[key] = value;
    }
    #endregion
}
#endregion
