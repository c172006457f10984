/*
 * Shows a world-anchored icon prompt for an interactable trigger. ShowPrompt anchors it to the
 * trigger, scales it up from zero and sets the icon from the trigger's first required player.
 * HidePrompt scales it back to zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInteractablePrompt : MonoBehaviour
{
	[SerializeField]
	private Image m_icon;
	[SerializeField]
	private WorldToScreen m_toScreen;
	private Transform m_transform;
	public void ShowPrompt(IActivateTrigger trigger)
	{
		this.m_toScreen.worldParent = trigger.Transform;
		base.transform.localScale = Vector3.zero;
		base.gameObject.SetActive(true);
		iTweenExtensions.ScaleTo(base.gameObject, Vector3.one, 1f, 0f);
		this.UpdateIcon(trigger.RequiredPlayers);
	}
	private void UpdateIcon(List<int> playersList)
	{
		// An empty list, or no player character whose visualActor matches the first entry, clears
		// the sprite.
		if (playersList.Count > 0)
		{
			int requiredActor = playersList[0];
			GenericIDList<BaseCharacter> playerCharacters = DatabaseLoader.PlayerCharacters;
			for (int i = 0; i < playerCharacters.Count; i++)
			{
				if (playerCharacters[i].visualActor == requiredActor)
				{
					this.m_icon.sprite = playerCharacters[i].Icon;
					return;
				}
			}
		}
		this.m_icon.sprite = null;
	}
	public void HidePrompt()
	{
		// The string names ScaledDown, the only code here that deactivates the object after it
		// shrinks.
		iTweenExtensions.ScaleTo(base.gameObject, Vector3.zero, 1f, "ScaledDown");
	}
	private void ScaledDown()
	{
		base.gameObject.SetActive(false);
	}
}
