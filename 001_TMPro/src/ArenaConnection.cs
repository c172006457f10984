using UnityEngine;

/// <summary>
/// Points to an arena asset by ID; an ID that resolves to no asset makes the link invalid.
/// </summary>
[System.Serializable]
public class ArenaConnection
{
    //hack to pass in the disabled choice
    public ArenaConnection() { }

    // initialize the arena object
    // if you don't init and use it, null pointer error if theres no defaults
    public ArenaConnection(bool init)
    {
        // With false, arenaID keeps the default value int fields get, which is also 0.
        if (init)
        {
            ResetSelection();
        }
    }

    /// <summary>
    /// Valid only when the ID resolves to an existing arena asset.
    /// </summary>
    public bool ValidConnection()
    {
        // if arena doesn't exist, or there's not defaults found
        if (DatabaseLoader.Arenas.GetAsset(arenaID) == null)
            return false;

        return true;
    }

    public ArenaInfo GetArena()
    {
        return DatabaseLoader.Arenas.GetAsset(arenaID);
    }

    public void ResetSelection()
    {
        arenaID = 0;
    }

    public void Init()
    {
        ResetSelection();
    }
    public int arenaID;
}
