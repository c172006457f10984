/*
 * Battle task that requests a timed, eased move of a character to a position after a delay. It
 * completes as soon as the request is made, so the task does not wait for the move to finish.
 */
using System.Xml.Serialization;
using UnityEngine;

public class BattleTaskMove : BaseBattleTask
{
    BattleCharacter character;

    Vector3 targetPosition;
    float distanceOffset;
    float delay;
    float time;
    iTween.EaseType easeType;
    
    public BattleTaskMove( BattleCharacter character, Vector3 targetPosition, float distanceOffset, float delay, float time, iTween.EaseType easeType  ) : base()
    {
        this.character = character;
        this.targetPosition = targetPosition;
        this.distanceOffset = distanceOffset;
        this.delay = delay;
        this.time = time;
        this.easeType = easeType;
    }

    protected override void ExecuteTask()
    {
        character.RequestMove( delay, targetPosition, time, easeType  );
        TaskComplete();
    }
}
