/*
 * Translates player actions into animation calls on the controller's visual character.
 * Interactions trigger the selected action object from animation events. An interaction plays a
 * gesture, subscribes to its interact and complete events, and reports back to PlayerManager when
 * it ends.
 */
using UnityEngine;

public class FoMPlayerAnimationController : MonoBehaviour
{
    public FoMPlayerController controller;
    bool hasInteracted = false;

    public void MoveUpdate(float speedValue)
    {
        controller.VisualCharacter.CharacterAnimators.SetMoveSpeed(speedValue);
    }

    public void Interact( PlayerManager.InteractionAnimation interaction )
    {
        // Maps each InteractionAnimation to the gesture with the same number; any other value
        // plays nothing.
        switch( interaction )
        {
            case PlayerManager.InteractionAnimation.Interact1:
                Interact( CutsceneActor.Gestures.Interact1 );
                break;
            case PlayerManager.InteractionAnimation.Interact2:
                Interact(CutsceneActor.Gestures.Interact2);
                break;
            case PlayerManager.InteractionAnimation.Interact3:
                Interact(CutsceneActor.Gestures.Interact3);
                break;
            case PlayerManager.InteractionAnimation.Interact4:
                Interact(CutsceneActor.Gestures.Interact4);
                break;
            case PlayerManager.InteractionAnimation.Interact5:
                Interact(CutsceneActor.Gestures.Interact5);
                break;
            case PlayerManager.InteractionAnimation.Interact6:
                Interact(CutsceneActor.Gestures.Interact6);
                break;
            case PlayerManager.InteractionAnimation.Interact7:
                Interact(CutsceneActor.Gestures.Interact7);
                break;
            case PlayerManager.InteractionAnimation.Interact8:
                Interact(CutsceneActor.Gestures.Interact8);
                break;
            case PlayerManager.InteractionAnimation.Interact9:
                Interact(CutsceneActor.Gestures.Interact9);
                break;
            case PlayerManager.InteractionAnimation.Interact10:
                Interact(CutsceneActor.Gestures.Interact10);
                break;
        }
    }

    public void Interact( CutsceneActor.Gestures interactionType )
    {
        // The flag is cleared before subscribing, so this interaction can trigger its action
        // object once.
        hasInteracted = false;
        controller.PlayActorAction(interactionType);
        controller.VisualCharacter.CharacterAnimators.SubscribeToAnimationInteractEvent(InteractAction);
        controller.VisualCharacter.CharacterAnimators.SubscribeToAnimationCompleteEvent(InteractDone);
    }

    void InteractAction()
    {
        // Triggers the selected action object at most once per interaction, whichever of the
        // interact or complete events arrives first.
        if( hasInteracted == false )
        {
            GameManager.ActionObjectManager.TriggerSelectedActionObject();            
            hasInteracted = true;
        }
    }

    void InteractDone()
    {
        // Called first, so the action object still fires if the animation raised no interact
        // event.
        InteractAction();
        GameManager.PlayerManager.InteractDone();
    }

    public void Die()
    {
        // Dying plays the KO gesture. Ressurect and the behaviour-mode methods return to an idle,
        // and ResetBehaviourMode returns to Normal.
        controller.PlayActorAction(CutsceneActor.Gestures.KO );
    }

    public void Ressurect()
    {
        controller.GoToActorIdle();
    }

    public void ActivateBehaviourMode( CutsceneActor.Idles type )
    {
        controller.GoToActorIdle( type );
    }

    public void ResetBehaviourMode()
    {
        controller.GoToActorIdle( CutsceneActor.Idles.Normal );
    }

    public void UpdateTailWag( float value )
    {
        controller.VisualCharacter.CharacterAnimators.SetTailWag( value );
    }

    public void SetLayerWeight( int layer, float value )
    {
        controller.VisualCharacter.CharacterAnimators.SetLayerWeight( layer, value );
    }
}
