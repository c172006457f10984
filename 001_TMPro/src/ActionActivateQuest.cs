/*
 * Marks a quest active through the quest manager and can add a notification. The notification is a
 * pop-up sound plus yellow text, shown above a cutscene actor's head, or on the player when no
 * actor node is set. The action always ends at once.
 */
using UnityEngine;

[ActionAttribute("Quests/Activate Quest", ActionAttribute.ActionType.Normal | ActionAttribute.ActionType.Local | ActionAttribute.ActionType.Sequence)]
public class ActionActivateQuest : ActionBase
{
    [DatabaseList("States/Quests/")]
    public int m_questID;
    [SerializeField]
    public bool m_includeNotification;
    public CutsceneActorNode m_actorNode;
    public LocalizationSelection m_notificationText = new LocalizationSelection();

    /// <summary>
    /// Looks the quest up in the database again on each read. The result is passed into the
    /// notification text.
    /// </summary>
    DatabaseQuest Quest
    {
        get
        {
            return DatabaseLoader.Quests.GetAsset(m_questID);
        }
    }

    protected override void Activate()
    {
        GameManager.QuestManager.ActivateQuest(m_questID);

        if (m_includeNotification)
        {
            GUIAudio.PlayGUIAudio(GUIAudio.AudioType.PopUp_Info);

            if (m_actorNode)
            {
                GameManager.TextManager.PopUpText.SpawnText(m_actorNode.Actor,
                    m_actorNode.Actor.VisualCharacter.HeadSocket.position,
                    Color.yellow,
                    BattleDamagePrompt.MovementType.Linear,
                    new LocalizationInfo(m_notificationText, false, Quest));
            }
            else
            {
                GameManager.PlayerManager.SpawnTextOnPlayer(new LocalizationInfo(m_notificationText, false, Quest), Color.yellow);
            }
        }

        EndAction();
    }
}
