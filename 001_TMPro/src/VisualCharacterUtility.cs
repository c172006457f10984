/*
 * Base component for per-character visual utilities. Awake disables it, so Unity skips its frame
 * callbacks until something enables it. Init stores the GameCharacter and calls InitChild for
 * subclasses; Activate and Deactivate are overridable hooks.
 */
using UnityEngine;

public class VisualCharacterUtility : MonoBehaviour
{
    protected GameCharacter m_character;

    void Awake()
    {
        enabled = false;
    }

    public void Init(GameCharacter character)
    {
        m_character = character;
        InitChild();
    }

    protected virtual void InitChild()
    {
    }

    public virtual void Activate()
    {
    }
    public virtual void Deactivate()
    {
    }
}
