/*
 * Battle task that turns a character toward its targets and later back to its slot's facing. Two
 * flags decide when the turn back starts: one set by the look-complete callback and one by
 * ActionAnimationComplete, which is public for other code to call. The task completes only when
 * the rotation back finishes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class BattleTaskLookAtTarget : BaseBattleTask
{
    BattleCharacter character;
    List<BattleCharacter> targets;
    AbilityMovement m_movement;

    bool m_lookToComplete;
    bool m_actionAnimComplete;

    public BattleTaskLookAtTarget( BattleCharacter character, List<BattleCharacter> targets, AbilityMovement lookInfo ): base()
    {
        this.character = character;
        this.targets = targets;
        m_movement = lookInfo;
    }

    protected override void ExecuteTask()
    {
        character.RequestLookTo( GetLookPosition(), m_movement.m_lookTime );
        character.VisualManager.RegisterLookCompleteHandler( LookComplete );
    }

    void LookComplete()
    {
        m_lookToComplete = true;
        // Without m_rotateBackAfterAnim, the turn back starts as soon as the look ends. With it,
        // whichever of the look and the action animation ends second starts the turn back.
        if( !m_movement.m_rotateBackAfterAnim || m_actionAnimComplete )
        {
            LookBack();
        }
    }

    public void ActionAnimationComplete()
    {
        m_actionAnimComplete = true;
        if( m_lookToComplete && m_movement.m_rotateBackAfterAnim )
        {
            LookBack();
        }        
    }

    void LookBack()
    {
        // The character rotates back to its slot's Euler angles, and that rotation's completion
        // ends the task.
        character.RequestRotateTo( character.currentSlot.transform.eulerAngles, m_movement.m_lookBackTime );
        character.VisualManager.RegisterRotateCompleteHandler( TaskCompletedTest );
    }

    void TaskCompletedTest()
    {
        TaskComplete();
    }

    Vector3 GetLookPosition()
    {
        Vector3 lookPosition = Vector3.zero;

        // One target uses its slot ground position, and several are averaged: (0,0,4) and (2,0,6)
        // give (1,0,5). An empty list leaves the zero vector.
        if( targets.Count == 1 )
        {
            lookPosition = targets[0].GetSlotGroundPosition();
        }

        else if( targets.Count > 1 )
        {
            for( int i = 0; i < targets.Count; ++i )
            {
                lookPosition += targets[i].GetSlotGroundPosition();
            }

            lookPosition /= targets.Count;
        }

        // The height is taken from the character's own slot, so the look stays level.
        lookPosition.y = character.currentSlot.transform.position.y;

        return lookPosition;
    }
}
