using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Visual character part. Keeps track of everying that belongs to that part of the character, recursively, animations, meshes, effects, and sub parts
/// </summary>
public class VisualCharacterPart : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// One part covers every node below it down to the next nested part or character. Those nodes
    /// are tracked as sub parts, and each has its own components.
    /// </summary>
    private VisualCharacterMeshes m_meshes;
    private VisualCharacterEffects m_effects;
    private VisualCharacterAnimators m_animators;
    private VisualCharacterSubParts m_subParts;

    private bool m_destroyed;               // Whether or not we are destroyed

    private Transform m_transform;      // Cache the Transform component

    #endregion
    #region Properties

    /// <summary>
    /// Gets the visual character's meshes.
    /// </summary>
    /// <value>The meshes.</value>
    public VisualCharacterMeshes Meshes
    {
        get
        {
            return m_meshes;
        }
    }

    /// <summary>
    /// Gets the visual character's effects.
    /// </summary>
    /// <value>The effects.</value>
    public VisualCharacterEffects Effects
    {
        get
        {
            return m_effects;
        }
    }

    /// <summary>
    /// Gets the visual character's animators.
    /// </summary>
    /// <value>The animators.</value>
    public VisualCharacterAnimators Animators
    {
        get
        {
            return m_animators;
        }
    }

    /// <summary>
    /// Gets the visual character's sub parts.
    /// </summary>
    /// <value>The sub parts.</value>
    public VisualCharacterSubParts SubParts
    {
        get
        {
            return m_subParts;
        }
    }

    #endregion
    #region Methods

    // Find all parts, and cache them
    protected void Awake()
    {
        // Awake adds the helper components before FindParts runs, because the walk writes into all
        // four of them.
        GameObject go = gameObject;
        m_transform = transform;

        // These are added without checking for existing copies, so each part object gets fresh
        // helpers.
        m_meshes = go.AddComponent< VisualCharacterMeshes >( );
        m_effects = go.AddComponent< VisualCharacterEffects >( );
        m_animators = go.AddComponent< VisualCharacterAnimators >( );
        m_subParts = go.AddComponent< VisualCharacterSubParts >( );

        FindParts( m_transform );
    }

    // Recursively find parts, and cache them
    private void FindParts( Transform target )
    {
        // The part's own node and its plain child nodes all feed this part's meshes, effects and
        // animators.
        m_meshes.FindMesh( target );
        m_effects.FindEffect( target );
        m_animators.FindAnimator( target );

        for( int i = 0; i < target.childCount; i++ )
        {
            Transform child = target.GetChild( i );

            // A child that carries its own VisualCharacter is skipped entirely: it is a separate
            // character, not part of this one.
            VisualCharacter character = child.GetComponent< VisualCharacter >( );
            if( character == null )
            {
                // A child with its own VisualCharacterPart stops the walk here. Its contents
                // belong to that sub part, which finds them in its own Awake.
                VisualCharacterPart subPart = child.GetComponent< VisualCharacterPart >( );
                if( subPart == null )
                    FindParts( child );
                else
                    m_subParts.Add( subPart );
            }
        }
    }

    // Determine if a part has sub parts
    private bool HasSubParts( Transform target )
    {
        // GetComponentsInChildren includes target itself, so a count above 1 means at least one
        // nested part.
        VisualCharacterPart[] parts = target.GetComponentsInChildren<VisualCharacterPart>( );
        return parts.Length > 1;
    }

    // Determine if a part has visual content
    private bool HasVisuals()
    {
        return m_meshes.Count > 0;
    }

    // Determine if this part has visual content
    private bool HasContent()
    {
        return m_meshes.Count > 0 || m_effects.Count > 0 || m_animators.Count > 0;
    }

    /// <summary>
    /// Gets the animation main.
    /// </summary>
    /// <value>The animation main.</value>
    public CharacterAnimation AnimationMain
    {
        get
        {
            // This part's own main animation wins. Otherwise the first sub part that has one,
            // searched depth first, supplies it, or the result is null.
            if( Animators.Count > 0 )
                return Animators.Main;
            
            return SubParts.AnimationMain;
        }
    }

    /// <summary>
    /// Animations transition to.
    /// </summary>
    /// <param name="currentWeaponSet">Current weapon set.</param>
    /// <param name="newWeaponSet">New weapon set.</param>
    /// <param name="currentIdle">Current idle.</param>
    /// <param name="transitionNetwork">Transition network.</param>
    public void AnimationsTransitionTo( CharacterWeaponSets.WeaponSet currentWeaponSet, CharacterWeaponSets.WeaponSet newWeaponSet, AnimationManager.AnimationIdleType currentIdle, RuntimeAnimatorController transitionNetwork )
    {
        // Every animation call is applied to this part's animators first, then passed down through
        // all live sub parts. Destroyed sub parts no longer receive it.
        Animators.TransitionTo( currentWeaponSet, newWeaponSet, currentIdle, transitionNetwork );
        SubParts.TransitionTo( currentWeaponSet, newWeaponSet, currentIdle, transitionNetwork );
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
        Animators.PlayBattleIdle( idleType, speed, speedOffset, updateTime );
        SubParts.AnimationsPlayBattleIdle( idleType, speed, speedOffset, updateTime );
    }

    /// <summary>
    /// Animations the pause.
    /// </summary>
    public void AnimationPause()
    {
        Animators.Pause();
        SubParts.AnimationPause();
    }

    /// <summary>
    /// Animations the resume.
    /// </summary>
    public void AnimationResume()
    {
        Animators.Resume();
        SubParts.AnimationResume();
    }

    /// <summary>
    /// Animations the set speed.
    /// </summary>
    /// <param name="value">Value.</param>
    public void AnimationsSetSpeed( float value )
    {
        Animators.SetSpeed( value );
        SubParts.AnimationsSetSpeed( value );
    }

    /// <summary>
    /// Animations the set layer weight.
    /// </summary>
    /// <param name="layer">Layer.</param>
    /// <param name="value">Value.</param>
    public void AnimationsSetLayerWeight( int layer, float value )
    {
        Animators.SetLayerWeight( layer, value );
        SubParts.AnimationsSetLayerWeight( layer, value );
    }

    /// <summary>
    /// Animations the set tail wag.
    /// </summary>
    /// <param name="value">Value.</param>
    public void AnimationsSetTailWag( float value )
    {
        Animators.SetTailWag( value );
        SubParts.AnimationsSetTailWag( value );
    }

    /// <summary>
    /// Animations the got to idle.
    /// </summary>
    public void AnimationsGotToIdle()
    {
        Animators.GotToIdle();
        SubParts.AnimationsGotToIdle();
    }

    /// <summary>
    /// Animations the set bool.
    /// </summary>
    /// <param name="boolHash">Bool hash.</param>
    /// <param name="value">If set to <c>true</c> value.</param>
    public void AnimationsSetBool( int boolHash, bool value )
    {
        Animators.SetBool( boolHash, value );
        SubParts.AnimationsSetBool( boolHash, value );
    }

    /// <summary>
    /// Animations the set new speed.
    /// </summary>
    /// <param name="speed">Speed.</param>
    public void AnimationsSetNewSpeed( AnimationManager.AnimationSpeed speed )
    {
        Animators.SetNewSpeed( speed );
        SubParts.AnimationsSetNewSpeed( speed );
    }

    /// <summary>
    /// Animations the set controller.
    /// </summary>
    /// <param name="controller">Controller.</param>
    public void AnimationsSetController( RuntimeAnimatorController controller )
    {
        Animators.SetController( controller );
        SubParts.AnimationsSetController( controller );
    }

    /// <summary>
    /// Animations play animation.
    /// </summary>
    /// <param name="state">State.</param>
    /// <param name="trigger">Trigger.</param>
    public void AnimationsPlayAnimation( int state, int trigger )
    {
        Animators.PlayAnimation( state, trigger );
        SubParts.AnimationsPlayAnimation( state, trigger );
    }

    /// <summary>
    /// Animations play animation behaviour.
    /// </summary>
    /// <param name="trigger">Trigger.</param>
    public void AnimationsDoAnimationBehaviour( int trigger )
    {
        Animators.PlayAnimationBehaviour( trigger );
        SubParts.AnimationsPlayAnimationBehaviour( trigger );
    }

    /// <summary>
    /// Destroys  the part.
    /// </summary>
    public VisualCharacterPart DestroyPart()
    {
        // Destruction happens from the leaves up. While any live sub part remains anywhere below,
        // one random live sub part is destroyed instead, and this part stays intact.
        if( SubParts.GetCurrentSubCount() > 0 )
            return SubParts.DestroyPart();

        // This point is reached only when no live sub parts remain below, so this part itself is
        // now marked destroyed.
        m_destroyed = true;
        m_effects.Deactivate( );
        return this;
    }

    /// <summary>
    /// Destroys  the part.
    /// </summary>
    public List< VisualCharacterPart > Destroy()
    {
        // This destroys the part together with its whole subtree at once. The returned list holds
        // every descendant part, but not this one.
        m_destroyed = true;
        m_effects.Deactivate( );
        return m_subParts.Destroy();
    }

    /// <summary>
    /// Set Material Effect.
    /// </summary>
    /// <param name="effectID">Effect Id.</param>
    public void MeshesSetMaterialEffect(int effectID)
    {
        Meshes.SetMaterialEffect(effectID);
        SubParts.MeshesSetMaterialEffect(effectID);
    }

    /// <summary>
    /// Stop Material Effect.
    /// </summary>
    /// <param name="effectID">Effect Id.</param>
    public void MeshesStopMaterialEffect(int effectID)
    {
        Meshes.StopMaterialEffect(effectID);
        SubParts.MeshesStopMaterialEffect(effectID);
    }

    /// <summary>
    /// Returns True if given effectID is an effect's.
    /// </summary>
    /// <param name="effectID">Effect's Id.</param>
    public bool IsEffect(int effectID)
    {
        // Only this part's own manager is asked; sub parts are not consulted.
        return (Meshes.MaterialEffectsManager.IsEffect(effectID));
    }

    /// <summary>
    /// Returns Current Effect ID.
    /// </summary>
    public int MeshesGetMaterialEffect()
    {
        return Meshes.MaterialEffectsManager.CurrentEffectID;
    }

    /// <summary>
    /// Destroy using dissolve material effect.
    /// </summary>
    /// <param name="settings">Dissolve settings.</param>
    /// <param name="finishedHandler">Finished callback.</param>
    public void Destroy(DissolveSettings settings, DissolveCharacter.Finished finishedHandler)
    {
        // A new DissolveCharacter is added on every call. Only this part's own meshes are handed
        // to it, not those of sub parts.
        DissolveCharacter dissolveCharacter = gameObject.AddComponent<DissolveCharacter>();

        dissolveCharacter.Init(Meshes.MeshList, settings, finishedHandler);

        // The manager is told about the dissolve after Init, so the dissolve setup is in place
        // when the manager reacts.
        Meshes.MaterialEffectsManager.Dissolving();
    }

    #endregion
}
