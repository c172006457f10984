/*
 * Forwards this camera's pre-cull and post-render callbacks to shadow, which has to be assigned
 * from code.
 */
using UnityEngine;

public class CharacterShadowHelper : MonoBehaviour
{
    [HideInInspector]
    public CharacterShadow shadow;

    void OnPreCull()
    {
        shadow.OnPreCull();
    }

    void OnPostRender()
    {
        shadow.OnPostRender();
    }
}
