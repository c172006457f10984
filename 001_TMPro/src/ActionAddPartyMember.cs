/*
 * Adds a character to the party or removes one, with an optional window announcing the join or the
 * leave. A shown window receives EndAction and the method returns; without a window the action
 * ends at the bottom.
 */
using System.Collections.Generic;
using UnityEngine;

[ActionAttribute("Party/Add Party Member", ActionAttribute.ActionType.Normal | ActionAttribute.ActionType.Local | ActionAttribute.ActionType.Sequence)]
public class ActionAddPartyMember : ActionBase
{
    public enum Type
    {
        Add,
        Remove,
    }

    /// <summary>
    /// Read-only view of the serialized m_type.
    /// </summary>
    public Type AddType
    {
        get
        {
            return m_type;
        }
    }

    [SerializeField]
    private Type m_type;
    [DatabaseList("Player/Characters/", false, true)]
    public int characterID;
    public int stance;
    public bool includeNotification;
    public bool m_averageOutLevel;
    public SlotManager.Slots m_desiredSlot;

    protected override void Activate()
    {
        if (m_type == Type.Add)
        {
            GameManager.PartyManager.AddPartyMember(characterID, stance, m_averageOutLevel, m_desiredSlot);

            if (includeNotification)
            {
                // The character is looked up in the database only for the notice. If the lookup
                // finds nothing, no window shows and the action ends directly.
                BaseCharacter addedCharacter = DatabaseLoader.PlayerCharacters.GetAsset(characterID);

                if (addedCharacter)
                {
                    GameManager.TextWindowManager.ShowPartyMemberJoinedText(addedCharacter, EndAction);
                    return;
                }
            }
        }
        else if (m_type == Type.Remove)
        {
            GameCharacter removedPartyMember = GameManager.PartyManager.RemovePartyMember(characterID);

            // A null result skips the notice, and the action ends directly.
            if (removedPartyMember != null && includeNotification)
            {
                GameManager.TextWindowManager.ShowPartyMemberLeftText(removedPartyMember.character, EndAction);
                return;
            }
        }

        EndAction();
    }
}
