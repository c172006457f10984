/*
 * Drives the animator's move-speed parameter smoothly. SetAnimationState picks a target speed,
 * Update eases the current speed toward it each frame, and Pause/UnPause stop and resume that
 * easing.
 */
using UnityEngine;

public class CritterAnimationController : MonoBehaviour
{
    public BaseCritter critter;
    public float anim_acc = 3;

    private const string m_onAnimation = "OnAnimation";

    public enum AnimationState { Idle, Running, Walking, Waiting, CombatInit }

    private float speed, targetSpeed;

    /// <summary>
    /// Idle, Walking and Running map to 0, 0.5 and 1. Waiting and CombatInit keep the previous
    /// target.
    /// </summary>
    public void SetAnimationState( AnimationState state )
    {
        switch( state )
        {
            case AnimationState.Idle:
                targetSpeed = 0;
                break;
            case AnimationState.Walking:
                targetSpeed = 0.5f;
                break;
            case AnimationState.Running:
                targetSpeed = 1f;
                break;
            case AnimationState.Waiting:
                break;
            case AnimationState.CombatInit:
                break;
        }
    }

    private void Update()
    {
        if( critter != null && critter.VisualCharacter != null && critter.VisualCharacter.CharacterAnimators != null )
        {
            // Covers anim_acc × deltaTime of the remaining gap each frame. Example: anim_acc 3 at
            // 60 fps covers 5% per frame.
            speed = Mathf.Lerp( speed, targetSpeed, anim_acc * Time.deltaTime );
            critter.VisualCharacter.CharacterAnimators.SetMoveSpeed( speed );
        }
    }

    /// <summary>
    /// Unlike Update, this does not null-check, so the critter and its animators must exist. After
    /// UnPause, easing restarts from 0 toward the unchanged target.
    /// </summary>
    public void Pause()
    {
        enabled = false;
        speed = 0;
        critter.VisualCharacter.CharacterAnimators.SetMoveSpeed( 0 );
    }

    public void UnPause()
    {
        enabled = true;
    }
}
