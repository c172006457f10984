/*
 * Battle task that starts a character's action animation and maps three animation events onto the
 * task. Completion ends the task, climax goes to the base TaskClimax, and simple climax is passed
 * on to handlers added through RegisterSimpleClimaxHandler.
 */
using System.Xml.Serialization;
using UnityEngine;

public class BattleTaskActionAnimation : BaseBattleTask
{
    BattleCharacter character;
    AnimationManager.ActionAnimation actionAnimation;

    /// <summary>
    /// Starts with an empty handler, so Invoke never meets a null delegate.
    /// </summary>
    BaseBattleTask.TaskEvent OnTaskSimpleClimaxEvent = new BaseBattleTask.TaskEvent(a => { });

    public BattleTaskActionAnimation(BattleCharacter character, AnimationManager.ActionAnimation actionAnimation )
    {
        this.character = character;
        this.actionAnimation = actionAnimation;
    }

    protected override void ExecuteTask()
    {
        character.RequestActionAnimation( actionAnimation );
        character.VisualManager.RegisterActionHandlers( new CharacterAnimation.AnimationEvent( TaskComplete ), new CharacterAnimation.AnimationEvent( TaskClimax ), new CharacterAnimation.AnimationEvent( SimpleClimax ) );
    }

    public void RegisterSimpleClimaxHandler( BaseBattleTask.TaskEvent simpleClimaxHandler )
    {
        OnTaskSimpleClimaxEvent += simpleClimaxHandler;
    }

    void SimpleClimax()
    {
        // Simple-climax events that arrive after the task has completed are dropped.
        if( !m_taskCompleted )
        {
            OnTaskSimpleClimaxEvent.Invoke( this );
        }
    }

    protected override void TimeOutTask()
    {
        base.TimeOutTask();
    } 
}
