/*
 * Language selection menu. On enable it copies the available languages into a list whose order
 * matches the menu buttons, then shows the current language's name and the list. A button click
 * switches to the language at the clicked index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LanguageMenu : MonoBehaviour
{
	[SerializeField]
	private GUITemplate m_template;

	[SerializeField]
	private GUIMenuController m_controller;

	private List<LanguageDetails> m_availableLanguages;

	private void OnEnable()
	{
		var localizationManager = GameManager.Localization;

		// Current language
		var currentDetails = LocalizationManager.GetLanguageDetails(localizationManager.CurrentLanguage);

		int index = -1;
	
		// Language list
		var languageList = new List<Hashtable>();
		List<LanguageDetails> availableLanguages = LocalizationManager.GetAvailableLanguages();

		// Rebuilt on every enable so that button indices line up with the languages available at
		// that moment.
		m_availableLanguages = new List<LanguageDetails>();
		for (int i = 0; i < availableLanguages.Count; ++i)
		{
			m_availableLanguages.Add(availableLanguages[i]);
			languageList.Add(LanguageView(availableLanguages[i]));

			if (localizationManager.CurrentLanguage == availableLanguages[i].Language)
			{
				index = i;
			}
		}

		m_template.OnUpdateGUI(GUIStrings.Language, currentDetails.Name);
		m_template.OnUpdateGUI(GUIStrings.LanguageList, languageList);
	}

	private Hashtable LanguageView(LanguageDetails details)
	{
		// Each row's name entry gets the whole details object rather than a string.
		return new Hashtable
		{
			{ GUIStrings.Name, details },
		};
	}

	public void OnButtonClicked(MenuButtonEvent menuEvent)
	{
		SetLanguage(menuEvent.buttonNumber);
		GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Confirm);
	}

	private void SetLanguage(int index)
	{
		// Settings are marked edited and the label updated only when the index is in range and the
		// localization manager accepts the language.
		if (index >= 0 && index < m_availableLanguages.Count && GameManager.Localization.SetLanguage(m_availableLanguages[index].Language))
		{
			GameManager.SettingsManager.SettingsEdited();
			m_template.OnUpdateGUI(GUIStrings.Language, m_availableLanguages[index].Name);
		}
	}
}
