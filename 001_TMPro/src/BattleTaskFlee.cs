/*
 * Battle task that carries out a flee ability in one of two ways. For Flee, the character's
 * effects are turned off, the character manager flees it, and its visual turns around and moves
 * away, followed by a timer subtask and a prompt. For Feign_Death, each active member of the
 * returned party gets a fall-death reaction subtask and is forced into the dead visual state, then
 * a prompt is shown. Any other flee type only completes the task.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class BattleTaskFlee : BaseBattleTask
{
    BattleCharacter m_character;
    AbilityFlee m_fleeInfo;

    public BattleTaskFlee( BattleCharacter character, AbilityFlee fleeInfo ) : base()
    {
        m_character = character;
        m_fleeInfo = fleeInfo;
    }

    protected override void ExecuteTask()
    {
        if( m_fleeInfo.m_fleeType == AbilityFlee.FleeType.Flee)
        {
            m_character.RequestDeactivateCharacterEffects();

            GameManager.BattleManager.characterManager.FleeCharacter( m_character );
            m_character.RequestFleeAnimation();

            if( m_character.VisualManager.HasVisuals )
            {
                // The target point is 5 units behind the view's facing. With forward (0,0,1) and
                // the visual at (2,0,3), the target is (2,0,-2).
                Vector3 tgt = m_character.VisualManager.BattleVisual.transform.position + (m_character.view.transform.forward * -5.0f);               

                // The visual turns 180 degrees around Y over 0.5 s while the move runs linearly
                // over 2 s.
                iTween.RotateBy(m_character.VisualManager.BattleVisual.gameObject, new Vector3( 0, 180, 0 ), .5f);
                iTween.MoveTo( m_character.VisualManager.BattleVisual.gameObject, iTween.Hash( iTween.TweenArgument.Position, tgt, iTween.TweenArgument.Time, 2f, iTween.TweenArgument.EaseType, iTween.EaseType.linear ) );
            }

            // The timer is built with 2, the same figure as the move time.
            NewSubTask( new BattleTaskTimer( 2 ) );
            GameManager.BattleManager.promptManager.CharacterFled( m_fleeInfo.m_fleeMessage, m_character.gameCharacter );            
        }

        else if( m_fleeInfo.m_fleeType == AbilityFlee.FleeType.Feign_Death )
        {
            List<BattleCharacter> characters =  GameManager.BattleManager.characterManager.FleeParty(m_character);
            for( int i = 0; i < characters.Count; ++i )
            {
                // Inactive party members get neither the reaction animation nor ForceDead.
                if( characters[i].IsActive )
                {
                    NewSubTask( new BattleTaskReactionAnimation( characters[i], AnimationManager.GetHitAnimation.Death_Fall, AnimationManager.GetHitType.Negative ) );
                    characters[i].VisualManager.ForceDead();
                }
                
            }

            GameManager.BattleManager.promptManager.CharacterFeignedDeath( m_fleeInfo.m_fleeMessage, m_character.gameCharacter );                           
        }
       

        TaskComplete();
    }
}
