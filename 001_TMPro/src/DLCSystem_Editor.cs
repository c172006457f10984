using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps owned add-ons in memory for testing; the list is lost when the object goes away.
/// </summary>
public class DLCSystem_Editor : BaseDLCSystem
{
    private List<DatabaseDLC> m_installedDLCs = new List<DatabaseDLC>();

    public override bool IsDLCInstalled(DatabaseDLC dlc)
    {
        return m_installedDLCs.Contains(dlc);
    }

    public override void InstallDLC(DatabaseDLC dlc)
    {
        // Adding twice would raise the callback again; Remove below drops only the first match.
        if(!IsDLCInstalled(dlc))
        {
            m_installedDLCs.Add(dlc);
            //Simulate the platform's install callback to keep game flow the same.
            OnInstalled(dlc);
        }
    }

    public override void UnInstallDLC(DatabaseDLC dlc)
    {
        m_installedDLCs.Remove(dlc);
        //Simulate the platform's install callback to keep game flow the same.
        OnInstalled(dlc);
    }
}
