/*
 * Spawns, shows, hides or removes an attachment prefab on one socket of an actor. The actor comes
 * from the node if it yields one, otherwise from a search by actor ID; with no actor found,
 * nothing changes. The action ends at once in every case, without waiting for any scaling.
 */
using UnityEngine;

[ActionAttribute("Actor/Attachment", ActionAttribute.ActionType.Normal | ActionAttribute.ActionType.Local | ActionAttribute.ActionType.Sequence)]
public class ActionAttachment : ActionBase
{
    public enum Action
    {
        Spawn,
        SpawnAndShow,
        Show,
        Hide,
        DeSpawn
    }

    [SerializeField]
    private bool m_useScale;
    [SerializeField]
    private Action m_action = Action.SpawnAndShow;
    [SerializeField]
    private CharacterSocketInfo.Socket m_socketType = CharacterSocketInfo.Socket.Head;
    [SerializeField]
    private float m_scaleSpeed = 1;
    [SerializeField, DatabaseList("VisualCharacters/")]
    private int m_actorID;
    [SerializeField]
    private ActorNode m_node;
    [SerializeField]
    private Transform m_attachmentPrefab;

    protected override void Activate()
    {
        BaseActor actor = null;

        if (m_node)
        {
            actor = m_node.Actor;
        }

        // Also covers a node whose Actor is null, so the ID search is the fallback whether the
        // node is missing or empty.
        if (!actor)
        {
            actor = GameManager.ActorManager.FindActor(m_actorID);
        }

        // The same prefab and socket pair is passed in every case below.
        if (actor)
        {
            switch (m_action)
            {
                case Action.Spawn:
                    {
                        actor.Attach(m_attachmentPrefab, m_socketType);
                        break;
                    }
                // SpawnAndShow is Spawn followed by Show in one step, so it attaches and then
                // makes the attachment visible with the same scale settings.
                case Action.SpawnAndShow:
                    {
                        actor.Attach(m_attachmentPrefab, m_socketType);
                        actor.SetAttachmentVisibility(m_attachmentPrefab, m_socketType, true, m_useScale, m_scaleSpeed);
                        break;
                    }
                case Action.Show:
                    {
                        actor.SetAttachmentVisibility(m_attachmentPrefab, m_socketType, true, m_useScale, m_scaleSpeed);
                        break;
                    }
                case Action.Hide:
                    {
                        actor.SetAttachmentVisibility(m_attachmentPrefab, m_socketType, false, m_useScale, m_scaleSpeed);
                        break;
                    }
                // Removal takes m_useScale but not m_scaleSpeed.
                case Action.DeSpawn:
                    {
                        actor.RemoveAttachment(m_attachmentPrefab, m_socketType, m_useScale);
                        break;
                    }
            }
        }

        EndAction();
    }
}
