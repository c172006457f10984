using UnityEngine;
using System.Collections.Generic;

#region Class VisualCharacterEffects

/// <summary>
/// Holds the VisualCharacterEffect components found for one part, so they can all be deactivated
/// together.
/// </summary>
public class VisualCharacterEffects : MonoBehaviour
{
    #region Fields

    private List<VisualCharacterEffect> m_effects	= new List<VisualCharacterEffect>( );   // List of all the effects on the character

    #endregion
    #region Properties

    /// <summary>
    /// Gets the count of effects.
    /// </summary>
    /// <value>The count of effects.</value>
    public int Count
    {
        get { return m_effects.Count; }
    }

    #endregion
    #region Methods

    // Finds the effect and caches it
    public void FindEffect( Transform target )
    {
        // Only the target itself is checked here, not its children; the part's recursive walk
        // visits each child in turn.
        VisualCharacterEffect effect = target.GetComponent<VisualCharacterEffect>();
        if( effect )
            m_effects.Add( effect );
    }

    // Finds all the effects and caches them
    public void FindEffects( Transform target )
    {
        // This searches the whole hierarchy below target, so it can also pick up effects that
        // belong to nested parts.
        m_effects.AddRange( target.GetComponentsInChildren<VisualCharacterEffect>( ) );
    }

    // Deactivates the effects
    public void Deactivate()
    {
        for( int i = 0; i < m_effects.Count; i++ )
            m_effects[i].Deactivate();
    }

    #endregion
}

#endregion
