using UnityEngine;

/// <summary>
/// Visual character mechanic.
/// </summary>
public class VisualCharacterMechanic : MonoBehaviour
{
    /// <summary>
    /// Gets a value indicating whether this <see cref="VisualCharacterMechanic"/> is paused.
    /// </summary>
    /// <value><c>true</c> if paused; otherwise, <c>false</c>.</value>
    public bool Paused
    {
        // This only reports the flag; subclasses decide what pausing actually does.
        get
        {
            return m_pause;
        }
    }

    private bool m_pause = false;

    /// <summary>
    /// The base Activate and Deactivate do nothing, so subclasses override only what they need.
    /// </summary>
    public virtual void Activate()
    {

    }

    public virtual void Deactivate()
    {

    }

    /// <summary>
    /// Overrides should call the base method, or Paused will no longer match the real state.
    /// </summary>
    public virtual void Pause()
    {
        m_pause = true;
    }

    public virtual void Resume()
    {
        m_pause = false;
    }
}
