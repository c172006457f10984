/*
 * Marks a quest objective complete. When celebrating, it plays a reward sound and a positive
 * gesture on an actor and ends only after that actor's animation completes. Without celebration,
 * or with no actor found, it ends at once.
 */
using UnityEngine;

[Action("Quests/Complete Objective", ActionAttribute.ActionType.Content)]
public class ActionCompleteObjective : ActionBase
{
  public int m_questID;
  public int m_objectiveID;
  public bool m_celebrate;
  public CutsceneActorNode m_actorNode;

  protected override void Activate()
  {
    GameManager.QuestManager.CompleteObjective(this.m_questID, this.m_objectiveID);
    if (this.m_celebrate)
    {
      GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Award_XP);
      BaseActor actor = this.GetActor();
      if ((Object) actor != (Object) null)
      {
        actor.PlayActorAction(CutsceneActor.Gestures.React_Positive);
        actor.VisualCharacter.CharacterAnimators.SubscribeToAnimationCompleteEvent(new CharacterAnimation.AnimationEvent(this.EndAction));
        return;
      }
    }
    this.EndAction();
  }

  /// <summary>
  /// Uses the cutscene node's actor if one is assigned, otherwise the player.
  /// </summary>
  private BaseActor GetActor()
  {
    if ((Object) this.m_actorNode != (Object) null)
      return this.m_actorNode.Actor;
    return GameManager.PlayerManager.fomPlayer;
  }
}
