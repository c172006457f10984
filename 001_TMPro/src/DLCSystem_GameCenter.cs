/*
 * Treats a DLC as installed when its GameCenter entry is DefaultEnabled.
 */
using UnityEngine;

public class DLCSystem_GameCenter : BaseDLCSystem
{
    public override bool IsDLCInstalled(DatabaseDLC dlc)
    {
        return dlc.GetPlatformID(FoMPlatformSettings.Platforms.GameCenter).DefaultEnabled;
    }
}
