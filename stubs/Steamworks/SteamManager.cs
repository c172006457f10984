// Plain stand-in for Steamworks.NET's SteamManager script (global namespace), which starts the
// Steam API. The Steam client stands in as running, so it is initialised.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get { return true; } }
}
