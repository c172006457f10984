// Plain stand-in for the CharacterShadow script (global namespace), which renders a character's
// shadow texture from a camera's culling and rendering callbacks. Nothing is rendered here.
using UnityEngine;

public class CharacterShadow : MonoBehaviour
{
    public void OnPreCull()
    {
    }

    public void OnPostRender()
    {
    }
}
