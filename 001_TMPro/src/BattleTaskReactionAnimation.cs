/*
 * Battle task that plays a hit reaction animation with a given hit type. It completes when the
 * character's visual manager reports that the reaction has finished, and any optional complete
 * handler is passed to the base class.
 */
using System.Xml.Serialization;
using UnityEngine;

public class BattleTaskReactionAnimation : BaseBattleTask
{
    BattleCharacter character;
    AnimationManager.GetHitAnimation animation;
    AnimationManager.GetHitType type;

    public BattleTaskReactionAnimation( BattleCharacter character, AnimationManager.GetHitAnimation animation, AnimationManager.GetHitType type, TaskEvent taskCompleteHandler = null)
        : base( taskCompleteHandler )
    {
        this.character = character;
        this.animation = animation;
        this.type = type;
    }

    protected override void ExecuteTask()
    {
        character.RequestHitReactionAnimation( animation, type );
        character.VisualManager.RegisterHitreactionCompleteHandlers( new CharacterAnimation.AnimationEvent( Complete ) );
    }

    void Complete()
    {
        TaskComplete();
    }
}
