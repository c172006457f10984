/*
 * Awards XP to the whole party, then can show a pop-up XP text above an actor and celebrate with a
 * sound and a positive gesture. The actor is the cutscene node's actor or, without a node, the
 * player.
 */
using UnityEngine;

[ActionAttribute("Party/Add XP", ActionAttribute.ActionType.Normal | ActionAttribute.ActionType.Local | ActionAttribute.ActionType.Sequence)]
public class ActionAddXP : ActionBase
{
    [SerializeField]
    private int m_xp;
    [SerializeField]
    private bool m_showNotification;
    [SerializeField]
    private bool m_celebrate;
    [SerializeField]
    private CutsceneActorNode m_actorNode;

    protected override void Activate()
    {
        GameManager.PartyManager.AwardXPAll(m_xp);

        BaseActor actor = GetActor();

        if (m_showNotification && actor)
        {
            GameManager.TextManager.PopUpText.SpawnText(actor.VisualCharacter.HeadSocket, actor.VisualCharacter.HeadSocket.position,
                   Color.white, BattleDamagePrompt.MovementType.Swirl, GameManager.TextWindowManager.GetAwardedXP(m_xp));
        }

        // The sound plays even without an actor. Only with an actor does the action wait, ending
        // when the gesture's animation completes.
        if (m_celebrate)
        {
            GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Award_XP);

            if (actor)
            {
                actor.PlayActorAction(CutsceneActor.Gestures.React_Positive);
                actor.VisualCharacter.CharacterAnimators.SubscribeToAnimationCompleteEvent(EndAction);
                return;
            }
        }

        EndAction();
    }

    /// <summary>
    /// Falls back to the player only when no node is set. A node whose Actor is null yields null,
    /// so the notice and the gesture are skipped.
    /// </summary>
    private BaseActor GetActor()
    {
        if (m_actorNode)
        {
            return m_actorNode.Actor;
        }
        else
        {
            return GameManager.PlayerManager.fomPlayer;
        }
    }
}
