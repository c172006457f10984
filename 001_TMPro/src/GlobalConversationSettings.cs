/*
 * Asset holding game-wide localization settings: import strings for dialog sources and emotes,
 * localization IDs for rune nodes and runes, selections per input mode, and font parents.
 * GetSource and GetEmote turn a name back into its enum key with a case-insensitive search, and
 * fall back to a default value when nothing matches. Per-language conversation and utility files
 * are held by LocalizationManager. The inspector helpers here fetch the right per-language object
 * from it and register a file there. Language packages are loaded from Resources by language name.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[System.Serializable]
public class GlobalConversationSettings : BaseAsset
{
	[System.Serializable]
	public class EmoteImportStringsDictionary : EnumDictionary<EmoteSystem.EmoteType, string> {}
	[System.Serializable]
	public class SourceImportStringsDictionary : EnumDictionary<Conversation.Dialog.Source, string>
	{
		public SourceImportStringsDictionary() : base() {}
	}

	[System.Serializable]
	public class UtilitySettings : EnumDictionary<LocalizationManager.UtilityType, TextAsset>
	{
		public UtilitySettings() : base() {}
		/// <summary>
		/// Unity objects convert to false when null or destroyed, so a missing asset gives an empty
		/// string instead of throwing.
		/// </summary>
		string GetText(TextAsset asset) { return asset ? asset.text : string.Empty; }
		public string GetText(LocalizationManager.UtilityType type) { return GetText(this[type]); }

		public void SetTextFile(LocalizationManager.UtilityType type, TextAsset file) { this[type] = file; }
	}
	[System.Serializable]
	public class ConversationSettings
	{
		public List<TextAsset>		m_texts = new List<TextAsset>();

		public ConversationSettings() {}

		/// <summary>
		/// Keeps one file per name suffix. Null slots are skipped. The scan stops at the first
		/// entry that is either this same asset, which is already present so nothing is added, or a
		/// different asset whose name ends with the suffix, which is removed before the new asset
		/// is appended. Only that first match is removed. Example: with name "12_English", an entry
		/// named "Dialog_12_English" is replaced by textAsset.
		/// </summary>
		public void AddTextFile(TextAsset textAsset, string name)
		{
			bool found = false;
			for (int i = 0; i < m_texts.Count; ++i)
			{
				if (m_texts[i] == null)
					continue;
				if (m_texts[i] != textAsset)
				{
					if (m_texts[i].name.EndsWith(name))
					{
						m_texts.RemoveAt(i);
						break;
					}
				}else
				{
					found = true;
					break;
				}
			}
			if (!found)
				m_texts.Add(textAsset);
		}
	}

	[System.Serializable]
	public class InputModeLocalizationSettings : EnumDictionary<InputManager.Mode, LocalizationSelection> { }

	[System.Serializable]
	public class UtilityLocalizationSettings
	{
		public LocalizationSelection			m_engagePrompt;

	}

	[System.Serializable]
	public class RuneLocalizationSettings
	{
		// node
		public int					m_brokenNodeID;
		public int					m_abilityNodeID;
		public int					m_perkNodeID;
		public int					m_statNodeID;
		public int					m_originNodeID;

		// runes
		public int					m_abilityRuneID;
		public int					m_perkRuneID;
		public int					m_statRuneID;
		public int					m_originRuneID;

		public LocalizationInfo GetBrokenNode(UtilityLocalizationData.BaseLocalization.Info info) { return new LocalizationInfo(LocalizationManager.UtilityType.Items, m_brokenNodeID, info); }
		/// <summary>
		/// All node and rune entries point into the Items utility table; only the stored ID differs
		/// by rune type. A type outside the four handled cases gives null.
		/// </summary>
		public LocalizationInfo GetNode(GameRuneNode.RuneType type, UtilityLocalizationData.BaseLocalization.Info info)
		{
			switch (type)
			{
				case GameRuneNode.RuneType.Ability:
					return new LocalizationInfo(LocalizationManager.UtilityType.Items, m_abilityNodeID, info);
				case GameRuneNode.RuneType.Perk:
					return new LocalizationInfo(LocalizationManager.UtilityType.Items, m_perkNodeID, info);
				case GameRuneNode.RuneType.Stat:
					return new LocalizationInfo(LocalizationManager.UtilityType.Items, m_statNodeID, info);
				case GameRuneNode.RuneType.Origin:
					return new LocalizationInfo(LocalizationManager.UtilityType.Items, m_originNodeID, info);
			}
			// not supported
			return null;
		}
		public LocalizationInfo GetRune (GameRuneNode.RuneType type, UtilityLocalizationData.BaseLocalization.Info info)
		{
			switch (type)
			{
				case GameRuneNode.RuneType.Ability:
					return new LocalizationInfo(LocalizationManager.UtilityType.Items, m_abilityRuneID, info);
				case GameRuneNode.RuneType.Perk:
					return new LocalizationInfo(LocalizationManager.UtilityType.Items, m_perkRuneID, info);
				case GameRuneNode.RuneType.Stat:
					return new LocalizationInfo(LocalizationManager.UtilityType.Items, m_statRuneID, info);
				case GameRuneNode.RuneType.Origin:
					return new LocalizationInfo(LocalizationManager.UtilityType.Items, m_originRuneID, info);
			}
			return null;
		}

	}

	[SerializeField]
	FontAssetParent m_fontParent;
	[SerializeField]
	FontAssetParent m_fontGlowParent;

	public FoMLanguage				m_fallbackLanguage = FoMLanguage.English;	// This should be the language the developer writes in
	public FoMLanguage				m_debugSystemLanguage = FoMLanguage.English;

	public EmoteImportStringsDictionary		emoteStrings = new EmoteImportStringsDictionary();
	public SourceImportStringsDictionary	sourceStrings = new SourceImportStringsDictionary();

	public RuneLocalizationSettings			m_runeLocalization = new RuneLocalizationSettings();
	public UtilityLocalizationSettings		m_utilityLocalization = new UtilityLocalizationSettings();
	public InputModeLocalizationSettings	m_inputModesLocalization = new InputModeLocalizationSettings();

	public FontAssetParent FontParent { get { return m_fontParent; } }
	public FontAssetParent FontGlowParent { get { return m_fontGlowParent; } }

	/// <summary>
	/// An empty import string falls back to the enum member's own name. A source with no configured
	/// string can therefore still be matched by typing its enum name in any case.
	/// </summary>
	public Conversation.Dialog.Source GetSource(string name)
	{
		foreach(var value in sourceStrings)
		{
			string tag = value.Value;
			if (string.IsNullOrEmpty(tag))
				tag = value.Key.ToString();

			if (tag.Equals(name, System.StringComparison.OrdinalIgnoreCase))
				return value.Key;
		}

		// Not found
		return Conversation.Dialog.Source.Default;
	}
	/// <summary>
	/// Unlike GetSource, an empty table string is not replaced by the enum name, so that emote can
	/// only match an empty name.
	/// </summary>
	public EmoteSystem.EmoteType GetEmote(string name)
	{
		foreach(var value in emoteStrings)
		{
			if (value.Value.Equals(name, System.StringComparison.OrdinalIgnoreCase))
				return value.Key;
		}

		// Not found
		return EmoteSystem.EmoteType.Normal;
	}

	// From LocalizationManager
	public ConversationSettings GetConversationLocalization(FoMLanguage language) { return LocalizationManager.GetConversationLocalization(language); }
	public UtilitySettings GetUtilityLocalization(FoMLanguage language) { return LocalizationManager.GetUtilityLocalization(language); }

	// Helper functions for inspector
	public void AddConversationLocalizationFile(TextAsset textAsset, int dialogDocumentID, FoMLanguage language)
	{
		// Builds the suffix "<documentID>_<language>"; for example, 12 and English give
		// "12_English". AddTextFile uses it to find an older file for the same document and
		// language.
		string name = string.Format("{0}_{1}", dialogDocumentID, language.ToString());
		GetConversationLocalization(language).AddTextFile(textAsset, name);
	}
	public void AddUtilityFile(LocalizationManager.UtilityType type, FoMLanguage language, TextAsset file)
	{
		// Assigns through the dictionary indexer, so the file set last for a type is the one that
		// UtilitySettings.GetText reads.
		GetUtilityLocalization(language).SetTextFile(type, file);
	}
	public LanguagePackage GetLanguagePackage(FoMLanguage language)
	{
		// The path is built from the language enum name, for example
		// "GameContent/Languages/English". Resources.Load returns null when no LanguagePackage is
		// found there.
		return Resources.Load<LanguagePackage>("GameContent/Languages/" + language.ToString());
	}
}
