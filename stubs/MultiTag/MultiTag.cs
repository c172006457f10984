// Plain stand-in for the MultiTag plug-in (global namespace): a component that gives its object
// more tags than Unity's one. It holds the tags set on it.
using UnityEngine;

public class MultiTag : MonoBehaviour
{
    public string[] Tags = new string[0];
}
