// Plain stand-in for the Minibuffer console (QuavoMex.MinibufferConsole): MinibufferListing, the
// asset a command class points at to list its console extensions; nothing reads it here.
using UnityEngine;

namespace QuavoMex.MinibufferConsole
{
    public class MinibufferListing : ScriptableObject
    {
    }
}
