using UnityEngine;
using System.Collections.Generic;

#region Class VisualCharacterSubParts

/// <summary>
/// Keeps a part's direct child parts, split into live and destroyed lists. A part moves from live
/// to destroyed, and never back.
/// </summary>
public class VisualCharacterSubParts : MonoBehaviour
{
    #region Fields

    private List< VisualCharacterPart > m_parts							= new List< VisualCharacterPart >( );           // The active parts on this character
    private List< VisualCharacterPart > m_destroyedParts				= new List< VisualCharacterPart >( );           // The destroyed parts on this character

    #endregion
    #region Properties

    /// <summary>
    /// Gets the count of current parts.
    /// </summary>
    /// <value>The count of current parts.</value>
    public int CurrentCount
    {
        get { return m_parts.Count; }
    }

    #endregion
    #region Methods

    /// <summary>
    /// Add the specified part.
    /// </summary>
    /// <param name="part">Part.</param>
    public void Add( VisualCharacterPart part )
    {
        m_parts.Add( part );
    }

    /// <summary>
    /// Gets the current sub count.
    /// </summary>
    /// <returns>The current sub count.</returns>
    public int GetCurrentSubCount()
    {
        // Counts every live part below, at any depth. Example: two live children, where one has
        // three live descendants, gives 2 + 3 = 5.
        int count = 0;
        for( int i = 0; i < m_parts.Count; ++i )
        {
            count++;
            count += m_parts[ i ].SubParts.GetCurrentSubCount();
        }

        return count;
    }

    /// <summary>
    /// Gets the total sub count.
    /// </summary>
    /// <returns>The total sub count.</returns>
    public int GetTotalSubCount()
    {
        // Counts live and destroyed parts below at any depth, so this number never drops as parts
        // are destroyed.
        int count = 0;
        for( int i = 0; i < m_parts.Count; ++i )
        {
            count++;
            count += m_parts[ i ].SubParts.GetTotalSubCount();
        }

        // A destroyed part can still hold sub parts, so its subtree is counted as well.
        for( int i = 0; i < m_destroyedParts.Count; ++i )
        {
            count++;
            count += m_destroyedParts[ i ].SubParts.GetTotalSubCount();
        }

        return count;
    }

    /// <summary>
    /// Gets the animation main.
    /// </summary>
    /// <value>The animation main.</value>
    public CharacterAnimation AnimationMain
    {
        get
        {
            // Returns the first non-null main animation, in list order. The order of the live list
            // therefore decides which part drives AnimationMain.
            for( int i = 0; i < m_parts.Count; i++ )
            {
                CharacterAnimation main = m_parts[i].AnimationMain;
                if( main )
                    return main;
            }

            return null;
        }
    }

    /// <summary>
    /// Transitions to.
    /// </summary>
    /// <param name="currentWeaponSet">Current weapon set.</param>
    /// <param name="newWeaponSet">New weapon set.</param>
    /// <param name="currentIdle">Current idle.</param>
    /// <param name="transitionNetwork">Transition network.</param>
    public void TransitionTo( CharacterWeaponSets.WeaponSet currentWeaponSet, CharacterWeaponSets.WeaponSet newWeaponSet, AnimationManager.AnimationIdleType currentIdle, RuntimeAnimatorController transitionNetwork )
    {
        for( int i = 0; i < m_parts.Count; i++ )
            m_parts[i].AnimationsTransitionTo( currentWeaponSet, newWeaponSet, currentIdle, transitionNetwork);
    }

    /// <summary>
    /// Animations the play battle idle.
    /// </summary>
    /// <param name="idleType">Idle type.</param>
    /// <param name="speed">Speed.</param>
    /// <param name="speedOffset">Speed offset.</param>
    /// <param name="updateTime">Update time.</param>
    public void AnimationsPlayBattleIdle( AnimationManager.AnimationIdleType idleType, AnimationManager.AnimationSpeed speed, float speedOffset = 0f, float updateTime = 0f )
    {
        for( int i = 0; i < m_parts.Count; i++ )
            m_parts[i].AnimationsPlayBattleIdle( idleType, speed, speedOffset, updateTime );
    }

    /// <summary>
    /// Animations the pause.
    /// </summary>
    public void AnimationPause()
    {
        for( int i = 0; i < m_parts.Count; i++ )
            m_parts[i].AnimationPause();
    }

    /// <summary>
    /// Animations the resume.
    /// </summary>
    public void AnimationResume()
    {
        for( int i = 0; i < m_parts.Count; i++ )
            m_parts[i].AnimationResume();
    }

    /// <summary>
    /// Animations the set speed.
    /// </summary>
    /// <param name="value">Value.</param>
    public void AnimationsSetSpeed( float value )
    {
        for( int i = 0; i < m_parts.Count; i++ )
            m_parts[i].AnimationsSetSpeed( value );
    }

    /// <summary>
    /// Animations the set tail wag.
    /// </summary>
    /// <param name="value">Value.</param>
    public void AnimationsSetTailWag( float value )
    {
        for( int i = 0; i < m_parts.Count; i++ )
            m_parts[i].AnimationsSetTailWag( value );
    }

    /// <summary>
    /// Animations the set layer weight.
    /// </summary>
    /// <param name="layer">Layer.</param>
    /// <param name="value">Value.</param>
    public void AnimationsSetLayerWeight( int layer, float value )
    {
        for( int i = 0; i < m_parts.Count; i++ )
            m_parts[i].AnimationsSetLayerWeight( layer, value );
    }

    /// <summary>
    /// Animations the got to idle.
    /// </summary>
    public void AnimationsGotToIdle()
    {
        for( int i = 0; i < m_parts.Count; i++ )
            m_parts[i].AnimationsGotToIdle();
    }

    /// <summary>
    /// Animations the set bool.
    /// </summary>
    /// <param name="boolHash">Bool hash.</param>
    /// <param name="value">If set to <c>true</c> value.</param>
    public void AnimationsSetBool( int boolHash, bool value )
    {
        for( int i = 0; i < m_parts.Count; i++ )
            m_parts[i].AnimationsSetBool( boolHash, value );
    }

    /// <summary>
    /// Animations the set new speed.
    /// </summary>
    /// <param name="speed">Speed.</param>
    public void AnimationsSetNewSpeed( AnimationManager.AnimationSpeed speed )
    {
        for( int i = 0; i < m_parts.Count; i++)
            m_parts[i].AnimationsSetNewSpeed( speed );
    }

    /// <summary>
    /// Animations the set controller.
    /// </summary>
    /// <param name="controller">Controller.</param>
    public void AnimationsSetController( RuntimeAnimatorController controller )
    {
        for( int i = 0; i < m_parts.Count; i++ )
            m_parts[i].AnimationsSetController( controller );
    }

    /// <summary>
    /// Animations play animation.
    /// </summary>
    /// <param name="state">State.</param>
    /// <param name="trigger">Trigger.</param>
    public void AnimationsPlayAnimation( int state, int trigger )
    {
        for( int i = 0; i < m_parts.Count; i++ )
            m_parts[i].AnimationsPlayAnimation( state, trigger );
    }

    /// <summary>
    /// Animations play animation behaviour.
    /// </summary>
    /// <param name="trigger">Trigger.</param>
    public void AnimationsPlayAnimationBehaviour( int trigger )
    {
        for( int i = 0; i < m_parts.Count; i++ )
            m_parts[i].AnimationsDoAnimationBehaviour( trigger );
    }

    /// <summary>
    /// Set Material Effect.
    /// </summary>
    /// <param name="effectID">Effect Id.</param>
    public void MeshesSetMaterialEffect(int effectID)
    {
        for (int i = 0; i < m_parts.Count; i++)
            m_parts[i].MeshesSetMaterialEffect(effectID);
    }

    /// <summary>
    /// Stops Material Effect.
    /// </summary>
    /// <param name="effectID">Effect Id.</param>
    public void MeshesStopMaterialEffect(int effectID)
    {
        for (int i = 0; i < m_parts.Count; i++)
            m_parts[i].MeshesStopMaterialEffect(effectID);
    }

    /// <summary>
    /// Destroy the specified part.
    /// </summary>
    public VisualCharacterPart DestroyPart()
    {
        // The caller must check GetCurrentSubCount first. With no live parts, Random.Range returns
        // 0 and indexing the empty list would throw.
        int index = Random.Range( 0, m_parts.Count );
        // The chosen child may destroy one of its own descendants instead of itself, and the
        // returned part is that descendant.
        VisualCharacterPart destroyedPart = m_parts[ index ].DestroyPart();
        if( destroyedPart && destroyedPart == m_parts[ index ] )
        {
            // The child at index moves to the destroyed list only when it is the part returned;
            // if one of its descendants was returned instead, the child stays live.
            m_destroyedParts.Add( m_parts[index] );
            m_parts.RemoveAt( index );
        }

        return destroyedPart;
    }

    /// <summary>
    /// Destroy this instance.
    /// </summary>
    public List< VisualCharacterPart > Destroy()
    {
        // The result first lists the direct children, then each child's destroyed descendants, in
        // depth-first order.
        List< VisualCharacterPart > parts = new List< VisualCharacterPart >( );
        parts.AddRange( m_parts );

        for( int i = 0; i < m_parts.Count; ++i )
            parts.AddRange( m_parts[ i ].Destroy() );

        // The live list is moved only after the loop, because the loop still reads m_parts by
        // index.
        m_destroyedParts.AddRange( m_parts );
        m_parts.Clear();

        return parts;
    }

    #endregion
}

#endregion
