/*
 * Forwards the main panel's menu events to the party menu. Clicks and pointer enters go through
 * direct calls; exit, alternate and cancel go through SendMessage.
 */
using UnityEngine;

public class MainPartyPanel : MonoBehaviour
{
	[SerializeField]
	private PartyMenu m_partyMenu;

	//---------------------------------------
	public void OnButtonClicked(MenuButtonEvent menuEvent)
	{
		m_partyMenu.OnButtonClickedMain(menuEvent);
    }

	private void OnPointerEnter(int index)
	{
		m_partyMenu.OnPointerEnterMain(index);
    }

	public void OnExitClicked(MenuButtonEvent menuEvent)
	{
		m_partyMenu.SendMessage("OnExitClicked", menuEvent);
	}

	private void OnAltClicked(MenuButtonEvent menuEvent)
	{
		m_partyMenu.SendMessage("OnAltClicked", menuEvent);
	}

	private void OnCancelClicked(MenuButtonEvent menuEvent)
	{
		m_partyMenu.SendMessage("OnCancelClicked", menuEvent);
	}
}
