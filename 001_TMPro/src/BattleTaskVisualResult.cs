/*
 * Battle task that turns an ability result into visual reactions on its target. It picks a hit
 * reaction animation and type from the result and adds reaction subtasks. For damage or death
 * results it also adds critical camera and vibration feedback and dissolves destroyed characters
 * or removed swarm parts. Destruction callbacks then disable the character or destroy its corpse,
 * or refresh swarm visuals. The task calls TaskComplete after queueing its subtasks, and its
 * constructor sets completeIfNoSubTasks.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class BattleTaskVisualResult : BaseBattleTask
{
    BattleCharacter character;
    AbilityResult result;
    bool m_lastHit;

    public BattleTaskVisualResult( BattleCharacter character, AbilityResult result, bool lastHit = true ) : base()
    {
        this.character = character;
        this.result = result;
        completeIfNoSubTasks = true;
        m_lastHit = lastHit;
    }

    protected override void ExecuteTask()
    {
        ApplyVisualResult( result, character );
    }    

    void ApplyVisualResult( AbilityResult result, BattleCharacter target )
    {
        // The animation depends on whether this is the last hit. The type may come back None, in
        // which case it is filled from the result's mode below.
        AnimationManager.GetHitAnimation animation = result.GetHitAnimation( m_lastHit );
        AnimationManager.GetHitType type = result.GetHitType();

        if( result.type != AbilityResult.HitType.Miss )
        {
            // Damage and Death default an unset type to Negative, Restore and Recover to Positive,
            // applied death to Negative and cured death to Positive. Any other result plays only
            // when both type and animation are set.
            if( result.IsMode( AbilityResult.Mode.Damage ) || result.IsMode( AbilityResult.Mode.Death ) )
            {
                if( type == AnimationManager.GetHitType.None )
                {
                    type = AnimationManager.GetHitType.Negative;
                }

                // A None animation adds no reaction subtask, here and in each branch below.
                if( animation != AnimationManager.GetHitAnimation.None )
                {
                    NewSubTask( new BattleTaskReactionAnimation( target, animation, type, ReactionCompleted ) );
                }

                // Critical hits flash a vignette using the battle settings' flash time and
                // critical intensity, and trigger the critical vibration.
                if( result.type == AbilityResult.HitType.Critical )
                {
                    GlobalSettings.BattleSettings battleSettings = GlobalSettings.Instance.battle;
                    GameManager.CameraEffectsManager.DoVignette( battleSettings.cameraFlashTime, battleSettings.criticalIntensity, null );
                    DatabaseLoader.GlobalSettings.battle.m_criticalVibration.Activate();
                }

                // Every non-missed damage or death result goes through part destruction, either of
                // the whole character or of swarm parts.
                DestroyParts( target );
            }

            else if( result.IsMode( AbilityResult.Mode.Restore ) || result.IsMode( AbilityResult.Mode.Recover ) )
            {
                if( type == AnimationManager.GetHitType.None )
                {
                    type = AnimationManager.GetHitType.Positive;
                }

                if( animation != AnimationManager.GetHitAnimation.None )
                {
                    NewSubTask( new BattleTaskReactionAnimation( target, animation, type, ReactionCompleted ) );
                }
            }
            else if( result.DoesApplyDeath() )
            {
                if( type == AnimationManager.GetHitType.None )
                {
                    type = AnimationManager.GetHitType.Negative;
                }
                if( animation != AnimationManager.GetHitAnimation.None )
                {
                    NewSubTask( new BattleTaskReactionAnimation( target, animation, type, ReactionCompleted ) );
                }
            }
            else if( result.DoesCureDeath() )
            {
                if( type == AnimationManager.GetHitType.None )
                {
                    type = AnimationManager.GetHitType.Positive;
                }
                if( animation != AnimationManager.GetHitAnimation.None )
                {
                    NewSubTask( new BattleTaskReactionAnimation( target, animation, type, ReactionCompleted ) );
                }
            }
            else if( type != AnimationManager.GetHitType.None && animation != AnimationManager.GetHitAnimation.None )
            {
                NewSubTask( new BattleTaskReactionAnimation( target, animation, type, ReactionCompleted ) );
            }
        }
        else if( animation != AnimationManager.GetHitAnimation.None )
        {
            // A miss still plays its animation if one is set, always with type None.
            NewSubTask( new BattleTaskReactionAnimation( target, animation, AnimationManager.GetHitType.None, ReactionCompleted ) );
        }

        TaskComplete();
    }

    void DestroyParts( BattleCharacter target )
    {
        // A destroyed result dissolves the whole character; any other result takes the swarm path,
        // which removes parts by remaining health.
        if( result.destroyed )
        {
            DestroyCharacter( target );            
        }
        else
        {
            DestroyPartOfSwarm( target );            
        }
    }

    void DestroyCharacter( BattleCharacter target )
    {
        List<VisualCharacterPart> parts = new List<VisualCharacterPart>();
        parts = target.DestroyParts();
        if( parts.Count > 0 )
        {
            // Only the first part's dissolve carries DesctructionComplete, so the corpse is
            // handled once; the other parts and the weapons dissolve with no handler.
            NewSubTask( new BattleTaskCharacterDestroyEffect( parts[0], character.gameCharacter.character, DesctructionComplete ) );

            for( int i = 1; i < parts.Count; ++i )
            {
                NewSubTask( new BattleTaskCharacterDestroyEffect( parts[i], character.gameCharacter.character, null ) );
            }

            List<WeaponView> weapons = target.VisualManager.BattleVisual.GetWeapons();
            for( int i = 0; i < weapons.Count; ++i )
            {
                NewSubTask( new BattleTaskWeaponDestroyEffect( weapons[i], character.gameCharacter.character, null ) );                    
            }

            // The shadow fade starts alongside the dissolves, and only when there were parts.
            target.VisualManager.VisualCharacter.FadeOutShadow();
        }
    }

    void DestroyPartOfSwarm( BattleCharacter target )
    {
        List<VisualCharacterPart> parts = new List<VisualCharacterPart>();
        // Remaining health as a fraction, e.g. 30 of 120 gives 0.25, is passed to DestroySwarm,
        // which returns the parts to remove.
        float healthPercentage = ( (float)target.CurrentHealth / (float)target.GetMaxHealth() );
        parts = target.view.VisualCharacter.DestroySwarm( healthPercentage );
        if( parts.Count > 0 )
        {
            target.VisualManager.PlaySwarmDeathAnimation( parts );
        }

        for( int i = 0; i < parts.Count; ++i )
        {
            // Each removed part is reparented to the character's view before its dissolve is
            // queued.
            parts[i].transform.SetParent( target.view.transform );
            // Only the first part's dissolve refreshes the swarm visuals when it finishes.
            if( i == 0 )
            {                   
                NewSubTask( new BattleTaskCharacterDestroyEffect( parts[i], character.gameCharacter.character, PartOfSwarmDestroyed ) );
            }
            else
            {
                NewSubTask( new BattleTaskCharacterDestroyEffect( parts[i], character.gameCharacter.character, null ) );
            }
        }
    }

    void PartOfSwarmDestroyed( BaseBattleTask task )
    {
        character.VisualManager.VisualCharacter.VisualsUpdated();
    }

    void ReactionCompleted( BaseBattleTask task )
    {
    }

    void DesctructionComplete( BaseBattleTask task )
    {
        // Characters flagged m_destroyCorpse have their corpse destroyed; all others are disabled.
        if( character.gameCharacter.character.m_destroyCorpse )
        {
            character.DestroyCorpse();
        }
        else
        {
            character.Disable();
        }        
    }
}
