using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The FoM database assets (effects, characters, abilities, scene definitions, characters, statuses, etc.)
/// all have a BaseAsset base script which includes a generated ID variable.
/// These IDs are used to cache their object's info and reference the object again at runtime.
/// Several behaviors (Triggers, yield nodes, scene changers, prefab placers, etc) can reference these IDs
/// to spawn the appropriate prefabs.
/// </summary>
[System.Serializable]
public struct FoMGUID
{
    /// <summary>
    /// Zero is reserved as the empty ID, so generated IDs are never zero.
    /// </summary>
    public const int empty = 0;

    [SerializeField]
    private int m_guidA;

    [SerializeField]
    private int m_guidB;

    /// <summary>
    /// Empty guid constant.
    /// </summary>
    public static readonly FoMGUID emptyID = new FoMGUID();

    private FoMGUID(int generatedIDA, int generatedIDB)
    {
        m_guidA = generatedIDA;
        m_guidB = generatedIDB;
    }

    public bool IsValid()
    {
        // The default struct, with both parts zero, is the only invalid value.
        return (this != emptyID);
    }

    public override string ToString()
    {
        // Digits are concatenated with no separator, so different pairs can produce the same
        // string.
        return m_guidA + string.Empty + m_guidB;
    }

    public static bool operator !=(FoMGUID guid1, FoMGUID guid2)
    {
        return !(guid1 == guid2);
    }

    public static bool operator ==(FoMGUID guid1, FoMGUID guid2)
    {
        return (guid1.m_guidA == guid2.m_guidA && guid1.m_guidB == guid2.m_guidB);
    }

    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    //Generate and return a FoM GUID.
    public static FoMGUID GenerateGUID()
    {
        return new FoMGUID(GenerateIntID(), GenerateIntID());
    }

    //Generate a random new GUID piece.
    private static int GenerateIntID()
    {
        // Random.Range with ints excludes the upper bound, so int.MaxValue itself is never
        // returned.
        return Random.Range(int.MinValue, int.MaxValue);
    }

    /// <summary>
    /// Generates a valid (unique) ID, per the provided validation list.
    /// </summary>
    public static int GenerateValidID<T>(int id, List<T> validationList, IObjectID obj = null) where T : IObjectID
    {
        return GenerateValidID(id, validationList.ToArray(), obj);
    }

    /// <summary>
    /// Returns id unchanged if it is already unique and nonzero, otherwise retries random values
    /// and gives up with empty after 10000 attempts.
    /// </summary>
    public static int GenerateValidID<T>(int id, T[] validationList, IObjectID obj = null) where T : IObjectID
    {
        int validID = id;
        int timeOut = 0;
        while (!ValidateID(validationList, validID, obj))
        {
            validID = Random.Range(int.MinValue, int.MaxValue);

            timeOut++;

            if (timeOut == 10000)
            {
                return empty;
            }
        }

        return validID;
    }

    /// <summary>
    /// Generates a new valid id, for non-database objects (i.e. scene-specific objects / objects that
    /// might not be in the database).
    /// </summary>
    public static int GenerateNewID<T>() where T : IDObject
    {
        // Only objects currently loaded in open scenes are searched.
        IObjectID[] assets = Object.FindObjectsOfType<T>();
        return GenerateValidID<IObjectID>(empty, assets);
    }

    /// <summary>
    /// (Overloaded) Generates a new valid GUID for a list of IDObjects.
    /// </summary>
    public static int GenerateNewID<T>(List<T> validationList) where T : IObjectID
    {
        return GenerateValidID<T>(empty, validationList);
    }

    /// <summary>
    /// (Overloaded) Generates a new valid GUID for a list of database assets.
    /// </summary>
    public static int GenerateNewID(IDList validationList = null)
    {
        if (validationList == null) return GenerateValidID<IObjectID>(empty, (IObjectID[])null);
        return GenerateNewID(validationList.assets);
    }

    //Validate the ID by comparing it against a validation list of unique GUIDs.
    private static bool ValidateID<T>(T[] validationList, int id, IObjectID obj = null) where T : IObjectID
    {
        if (IsEmpty(id)) return false;

        if (validationList != null)
        {
            for (int j = 0; j < validationList.Length; j++)
            {
                // The object being given an ID is skipped so it does not collide with its own
                // current ID.
                if (validationList[j].Equals(obj)) continue;

                if (IsID(validationList[j].ID, id))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Determines if the FoMGUID's are equal.
    /// </summary>
    /// <param name="sourceID">Source identifier.</param>
    /// <param name="targetID">Target identifier.</param>
    public static bool IsID(int sourceID, int targetID)
    {
        return sourceID == targetID;
    }

    /// <summary>
    /// Determines if this instance is an empty GUID value.
    /// </summary>
    public static bool IsEmpty(int id)
    {
        return (id == empty);
    }
}
