using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gives each level connector a port number that no other connector in the scene uses.
/// </summary>
public class LevelConnectorManager : BaseLevelManager
{
    private List<BaseLevelConnector> connectors;

    /// <summary>
    /// Loads level connectors and initializes them
    /// </summary>
    public override void Init()
    {
        UpdateConnectors();
    }

    /// <summary>
    /// Registers a connector and makes sure it has an available connection port.
    /// </summary>
    /// <param name="levelConnector"></param>
    /// <returns></returns>
    public bool RegisterConnector(BaseLevelConnector levelConnector)
    {
        // Rescans first so the check sees connectors added since Init.
        UpdateConnectors();

        return SetAvailableConnectionPort(levelConnector);
    }

    /// <summary>
    /// Search for Connectors currently in scene
    /// </summary>
    public void UpdateConnectors()
    {
        this.connectors = new List<BaseLevelConnector>();
        this.connectors.AddRange(FindObjectsOfType<BaseLevelConnector>());
    }

    /// <summary>
    /// Here we make sure that we have an available exit port for some exits.
    /// </summary>
    /// <param name="levelConnector"></param>
    public bool SetAvailableConnectionPort(BaseLevelConnector levelConnector)
    {
        // A port that is already set and unique is kept, and the method returns false. Only a
        // shared port, or a negative one meaning unset, gets reassigned.
        if (levelConnector.connectionPort >= 0)
        {
            bool overlapping = false;

            for (int i = 0; i < this.connectors.Count; i++)
            {
                if (this.connectors[i] != levelConnector && this.connectors[i].connectionPort == levelConnector.connectionPort)
                {
                    // Clearing the port to -1 keeps this connector out of the gap search below.
                    levelConnector.connectionPort = -1;
                    overlapping = true;
                    break;
                }
            }

            if (!overlapping)        // If we do not share exit port with any other exit, just return.
                return false;
        }

        int usingPort = 0; // Using exit port we will give the current exit.
        // Sorting puts the used ports in ascending order so the first gap can be found in one
        // pass. It also reorders the list that GetConnectors returns.
        this.connectors.Sort((BaseLevelConnector x, BaseLevelConnector y) => (x.connectionPort.CompareTo(y.connectionPort)));
        // Now, we iterate through the exits. When exit port is identical to usingPort, we increment usingPort. If we are
        // not identical, we have found our exit port.
        for (int i = 0; i < this.connectors.Count; i++)
        {
            // Example: sorted ports -1, 0, 1, 3. The -1 is skipped, usingPort counts 0 to 1 to 2,
            // and the loop stops at 3, so 2 is assigned.
            if (this.connectors[i].connectionPort >= 0)
            {
                if (this.connectors[i].connectionPort != usingPort)
                    break;
                else
                    usingPort++;
            }
        }
        
        levelConnector.connectionPort = usingPort;
        return true;
    }
    
    public BaseLevelConnector GetConnector(int port)
    {
        // Negative ports mean unset, so they never match. The cached list is used without a
        // rescan.
        if (port >= 0)
        {
            BaseLevelConnector connector = this.connectors.Find(x => x.connectionPort == port);
            return connector;
        }

        return null;
    }

    public List<BaseLevelConnector> GetConnectors()
    {
        UpdateConnectors();

        return this.connectors;
    }

    [ContextMenu("Remove Component")]
    void RemoveComponent()
    {
    }
}
