/*
 * Forwards every input event from the reserve panel to the linked PartyMenu: clicks and hover
 * through its reserve handlers, exit, alt and cancel by SendMessage.
 */
using UnityEngine;

public class ReservePartyPanel : MonoBehaviour
{
	[SerializeField]
	private PartyMenu m_partyMenu;
	public void OnButtonClicked(MenuButtonEvent menuEvent)
	{
		this.m_partyMenu.OnButtonClickedReserve(menuEvent);
	}
	private void OnPointerEnter(int index)
	{
		this.m_partyMenu.OnPointerEnterReserve(index);
	}
	public void OnExitClicked(MenuButtonEvent menuEvent)
	{
		this.m_partyMenu.SendMessage("OnExitClicked", menuEvent);
	}
	private void OnAltClicked(MenuButtonEvent menuEvent)
	{
		this.m_partyMenu.SendMessage("OnAltClicked", menuEvent);
	}
	private void OnCancelClicked(MenuButtonEvent menuEvent)
	{
		this.m_partyMenu.SendMessage("OnCancelClicked", menuEvent);
	}
}
