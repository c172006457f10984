// Plain stand-in for the HeadLookController script (global namespace), which turns a character's
// head toward a target. The game only finds and removes it; it does nothing here.
using UnityEngine;

public class HeadLookController : MonoBehaviour
{
}
