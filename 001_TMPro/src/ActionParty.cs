/*
 * Changes the party through the party manager, then ends at once. It can replace the party with
 * the one given by eraID and partyID, add m_characterID with stance m_stance, or remove
 * m_characterID.
 */
using UnityEngine;

[ActionAttribute(Action="Party/Modify Party", Type = ActionAttribute.ActionType.Script)] 
public class ActionParty : ActionBase
{
    public enum PartyAction
    {
        Set_Party,
        Add_PartyMember,
        Remove_PartyMember
    }

    public PartyAction partyAction = PartyAction.Set_Party;

    /// <summary>
    /// eraID and partyID are read only by Set_Party; m_characterID is read by both member cases,
    /// and m_stance only by Add_PartyMember.
    /// </summary>
    public int eraID = 0;
    public int partyID = 0;
    public int m_characterID = 0;
    public int m_stance = 0; 

	protected override void Activate()
	{
        if (partyAction == PartyAction.Set_Party)
		{
            GameManager.PartyManager.SetParty(eraID, partyID);
        }

        else if (partyAction == PartyAction.Add_PartyMember)
        {
            GameManager.PartyManager.AddPartyMember(m_characterID, m_stance, false, SlotManager.Slots.Non);
        }

        else if (partyAction == PartyAction.Remove_PartyMember)
        {
            GameManager.PartyManager.RemovePartyMember(m_characterID);
        }

		EndAction();
	}
}
