/*
 * Keeps one looping movement sound per critter, chosen from the animation state it is told about.
 */
using UnityEngine;

public class CritterAudio : MonoBehaviour
{
    public int idleAudioID;
    public int walkAudioID;
    public int runAudioID;

    /// <summary>
    /// Holds the last requested id, even an empty one, so repeating a request does nothing.
    /// </summary>
    private int currentAudioID;

    /// <summary>
    /// Waiting and CombatInit leave the current sound unchanged.
    /// </summary>
    public void OnAnimation( CritterAnimationController.AnimationState anim )
    {
        switch( anim )
        {
            case CritterAnimationController.AnimationState.Idle:
                PlayAudio( idleAudioID );
                break;
            case CritterAnimationController.AnimationState.Running:
                PlayAudio( runAudioID );
                break;
            case CritterAnimationController.AnimationState.Walking:
                PlayAudio( walkAudioID );
                break;
        }
    }

    /// <summary>
    /// Does nothing if the sound is already playing. An empty id stops the current sound and
    /// plays nothing.
    /// </summary>
    private void PlayAudio(int audioID)
    {
        if(currentAudioID != audioID)
        {
            if(!FoMGUID.IsEmpty(currentAudioID))
            {
                GameManager.AudioManager.StopAudio( currentAudioID, gameObject );
            }

            currentAudioID = audioID;
            if( !FoMGUID.IsEmpty( audioID ) )
            {
                GameManager.AudioManager.PlayAudio( currentAudioID, gameObject );
            }
        }
    }
}
