/*
 * Holds a conversation asset as an ordered list of dialog lines, each with its speaker, text
 * source, mood, gesture, branch options, actions and look-at settings. Lines are found either by
 * list position or by their own ID, and linear playback moves between lines by list position.
 * Speaker queries turn each line's actor localization ID into a visual character ID from the
 * database loader's visual character list. The localization ID is either stored on the line or
 * looked up from the character name. Battle lines name a numbered speaker slot, and
 * SpeakersQuantity reports the highest slot used so callers can check that enough speakers are
 * present.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Conversation : BaseAsset
{
	public enum ConversationType
	{
		Normal,
		Sequence,
		Lore
	}
	
	public ConversationType conversationType;
	public int dialogCount;
	public int masterID;
	public string locationID;
	public string subLocationID;
	public string conversationID;

	public List<Dialog> dialogs = new List<Dialog>();
	/// <summary>
	/// Read by IsValidSpeaker, which returns true as soon as any entry matches through
	/// FoMGUID.IsID; with an empty list no speaker is valid.
	/// </summary>
	public List<int> m_validSpeakers = new List<int>();

	/// <summary>
	/// The start is always the first entry in list order, not the line with the lowest ID; an empty
	/// conversation gives null.
	/// </summary>
	public Dialog GetStartDialog()
	{
		if(dialogs.Count > 0)
		{
			return dialogs[0];
		}

		return null;
	}

	/// <summary>
	/// Searches by the line's own ID, not its position; with duplicate IDs the first in list order
	/// wins, and an unknown ID gives null.
	/// </summary>
	public Dialog GetDialog(int dialogID)
	{
		for(int i = 0; i < dialogs.Count; i++)
		{
			if(dialogs[i].ID == dialogID)
			{
				return dialogs[i];
			}
		}
		return null;
	}

	public Dialog GetDialogWithIndex(int index)
	{
		if(index >= 0 && index < dialogs.Count)
		{
			return dialogs[index];
		}
		return null;
	}

	public int Count
	{
		get
		{
			return dialogs.Count;
		}
	}

	/// <summary>
	/// Gives the highest slot number among Battle lines, not the number of distinct slots: Battle
	/// lines numbered 1, 3 and 1 give 3. With no Battle lines the result is 0.
	/// </summary>
	public int SpeakersQuantity
	{
		get
		{
			int speakers = 0;
			for(int i = 0; i < dialogs.Count; i++)
			{
				if(dialogs[i].source == Dialog.Source.Battle && dialogs[i].m_speakerNumber > speakers)
				{
					speakers = dialogs[i].m_speakerNumber;
				}
			}
			return speakers;
		}
	}

	public bool IsValidSpeaker(int ID)
	{
		for(int i = 0; i < m_validSpeakers.Count; i++)
		{
			if(FoMGUID.IsID(ID, m_validSpeakers[i]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// lineIndex is a list position; an out-of-range index is ignored and nothing is recorded.
	/// </summary>
	public void AddReference(int levelID, string sourceName, int lineIndex)
	{
		if(lineIndex >= 0 && lineIndex < dialogs.Count)
		{
			dialogs[lineIndex].AddReference(levelID, sourceName);
		}
	}

	public void ClearReferences()
	{
		for(int i = 0; i < dialogs.Count; i++)
		{
			dialogs[i].ClearReferences();
		}
	}

	/// <summary>
	/// Compares references against the last entry, so the list must not be empty when this is
	/// called.
	/// </summary>
	public bool HasNext(Dialog currentDialog)
	{
		if(dialogs[dialogs.Count - 1] != currentDialog)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The loop stops one short of the end so that i + 1 stays in range; the last line and any line
	/// not in the list both give null.
	/// </summary>
	public Dialog GetNext(Dialog currentDialog)
	{
		for(int i = 0; i < dialogs.Count - 1; i++)
		{
			if(dialogs[i] == currentDialog)
			{
				return dialogs[i + 1];
			}
		}
		return null;
	}

	/// <summary>
	/// Distinct actor localization IDs in order of first appearance.
	/// </summary>
	public List<int> GetLocIDs()
	{
		List<int> ids = new List<int>();
		for(int i = 0; i < dialogs.Count; i++)
		{
			int locID = dialogs[i].GetActorLocalizationID();
			if(!ids.Contains(locID))
			{
				ids.Add(locID);
			}
		}
		return ids;
	}

	/// <summary>
	/// Lines whose localization ID matches no visual character map to 0, which is added only once
	/// like any other ID.
	/// </summary>
	public List<int> GetPlayerIDs()
	{
		List<int> ids = new List<int>();
		for(int i = 0; i < dialogs.Count; i++)
		{
			int playerID = FindVisualCharacterWithLocID(dialogs[i].GetActorLocalizationID());
			if(!ids.Contains(playerID))
			{
				ids.Add(playerID);
			}
		}
		return ids;
	}

	/// <summary>
	/// Returns the first visual character whose localization ID matches, or 0 when none does.
	/// </summary>
	public int FindVisualCharacterWithLocID(int locID)
	{
		GenericIDList<DatabaseCharacter> characters = DatabaseLoader.VisualCharacters;
		for(int i = 0; i < characters.Count; i++)
		{
			if(characters[i].m_localizationID == locID)
			{
				return characters[i].ID;
			}
		}
		return 0;
	}

	[System.Serializable]
	public class Dialog : IDIndieObject
	{
        public Dialog(string name, int id): base(name, id)
        {

        }
		public enum TextSource
		{
			Localization_Files,
			Manual_Input,
		}

		public enum Source
		{
			Default,
			Player,
			Battle
		}

		public enum EndType
		{
			End,
			GoToNext
		}

		public string characterName = string.Empty;
		public string text;
		public TextSource textSource;
		public Source source;

		public int m_speakerNumber;
		public int characterNameID;
		public bool m_useCharacterNameID;

		public bool useAlias;
		public int aliasID;

		public EmoteSystem.EmoteType mood;
		public CutsceneActor.Gestures actorAction;
		public bool m_pauseLookAtForGesture;

		public bool m_overrideEndType;
		public EndType endType;
		/// <summary>
		/// This is a line ID, not a list position, and it is only followed when m_overrideEndType
		/// is set and endType is GoToNext.
		/// </summary>
		public int goToDialogId = -1;
		
		public List<Branch> branches = new List<Branch>();

		public bool actionDialog;

		public ActionActivateMultipleActions.ActivationSequence activationSequence;

		public enum DialogStates
		{
			Settings,
			Actions,
			Branches
		}

		/// <summary>
		/// Not serialized, so this reverts to -1 whenever the asset is loaded.
		/// </summary>
		[System.NonSerialized]
		public int selectedBranch = -1;

		public List<ActionBase> actions = new List<ActionBase>();
		[System.NonSerialized]
		public int selectedAction = -1;
		[System.NonSerialized]
		public Vector2 actionsPosition = new Vector2();
		
		public List<LineReference> m_references = new List<LineReference>();

		public DialogLookAtSettings m_lookAtSettings = new DialogLookAtSettings();

        public bool HasOptions()
        {
            return branches.Count > 0;
        }

        /// <summary>
        /// Builds a new list each call, keeping only branches whose IsActive holds at that moment.
        /// </summary>
        public List<Branch> GetBranchOptions()
        {
            List<Branch> options = new List<Branch>();
            for (int i = 0; i < branches.Count; i++)
            {
                if (branches[i].IsActive())
                {
                    options.Add(branches[i]);
                }
            }
            return options;
        }

		/// <summary>
		/// Continues and Ends are both false unless the override flag is set, so a line without the
		/// override follows list order during playback.
		/// </summary>
		public bool Continues()
		{
			return m_overrideEndType && endType == Dialog.EndType.GoToNext;
		}

		public bool Ends()
		{
			return m_overrideEndType && endType == Dialog.EndType.End;
		}

		public int GetNextDialogID()
		{
			return goToDialogId;
		}

		/// <summary>
		/// The index counts only active branches: if branch A is inactive and B is active, index 0
		/// returns B. This matches the option list the dialog window is given.
		/// </summary>
		public Branch GetBranch(int index)
		{
			List<Branch> options = GetBranchOptions();
			if(index >= 0 && index < options.Count)
			{
				return options[index];
			}
			return null;
		}

		/// <summary>
		/// For Localization_Files the ID is either the stored characterNameID or a lookup by
		/// characterName; any other text source returns characterNameID whatever
		/// m_useCharacterNameID says.
		/// </summary>
		public int GetActorLocalizationID()
		{
			switch(textSource)
			{
				case TextSource.Localization_Files:
				{
					if(m_useCharacterNameID)
					{
						return characterNameID;
					}
					else
					{
						return LocalizationManager.GetLocalizationIDInfo(LocalizationManager.UtilityType.Characters, characterName);
					}
				}
				default:
					break;
			}
			return characterNameID;
		}
		
		/// <summary>
		/// Creates the list if it is null so a reference can always be appended.
		/// </summary>
		public void AddReference(int levelID, string sourceName)
		{
			if(m_references == null)
			{
				m_references = new List<LineReference>();
			}
			m_references.Add(new LineReference(levelID, sourceName));
		}

		public void ClearReferences()
		{
			if(m_references != null)
			{
				m_references.Clear();
			}
		}

		[System.Serializable]
		public class Branch : IDIndieObject
		{
			public enum BranchState
			{
				Settings,
				Requirements,
				Actions
			}

			public string text;
            public LocalizationSelection m_textLoc = new LocalizationSelection();
			public bool m_customTextColor;
			public Color m_textColor;
            public Conversation.Dialog.EndType endType = Conversation.Dialog.EndType.GoToNext;
            public int goToDialogId = -1;
            public ActionRequirement branchRequirement = new ActionRequirement();

            public ActionActivateMultipleActions.ActivationSequence activationSequence;

            [System.NonSerialized]
            public int selectedAction = -1;
            [System.NonSerialized]
            public Vector2 actionsPosition = new Vector2();
            
            public List<ActionBase> actions = new List<ActionBase>();

            public Branch(string name, int id)
                : base(name, id)
            {

		    }

			/// <summary>
			/// A branch is offered only if its requirement is met and it has some text, either a
			/// localization selection with a nonzero utility type or a non-empty manual string.
			/// </summary>
			public bool IsActive()
			{
				return branchRequirement.IsRequirementMet() && (m_textLoc.m_utilityType != 0 || !string.IsNullOrEmpty(text));
			}

			/// <summary>
			/// A localization selection with a nonzero utility type takes precedence over the
			/// manual text.
			/// </summary>
			public LocalizationInfo GetTextInfo()
			{
				if(m_textLoc.m_utilityType != 0)
				{
                    return new LocalizationInfo(m_textLoc);
				}
				else
				{
					return new LocalizationInfo(text);
				}
			}

			/// <summary>
			/// Unlike Dialog.Continues, this also needs a non-negative target, so a branch left at
			/// the default -1 ends the conversation after its actions.
			/// </summary>
			public bool Continues()
			{
				return endType == Conversation.Dialog.EndType.GoToNext && goToDialogId > -1;
			}

			public int GetNextDialogID()
			{
				return goToDialogId;
			}
		}
	}

	[System.Serializable]
	public class LineReference
	{
		public int m_levelID;
		public string m_name;

		public LineReference(int levelID, string sourceName)
		{
			m_levelID = levelID;
			m_name = sourceName;
		}
	}

	[System.Serializable]
	public class DialogLookAtSettings
	{
		public List<Conversation.PlayerLookAtSettings> m_playerSettings = new List<Conversation.PlayerLookAtSettings>();
	}

	[System.Serializable]
	public class PlayerLookAtSettings : BaseLookSettings
	{
		public int m_playerID;
		public int m_targetPlayerID;
	}
}
