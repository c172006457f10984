/*
 * Runs conversations at runtime: a request looks up a conversation asset by ID, wraps it in a
 * SequenceConversation and keeps it in an active list until it ends. Each SequenceConversation
 * gathers speakers as it is built, then shows one line at a time through the manager's dialog
 * window. When the window reports a finish, the line's actions run, then the chosen branch's
 * actions, and the next line is chosen by branch target, line override, list order or range end.
 * Ending removes the conversation from the manager's list and calls its completion handler once.
 * Narration windows are instantiated and cancelled separately from dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogManager : BaseGameManager
{
	public NarrationWindow m_narrationWindowPrefab;

	public DialogWindow dialogWindow;

	private bool m_instantText;
	/// <summary>
	/// Clamped to 0..1 and used by DialogSpeed.
	/// </summary>
	public float TextSpeed
	{
		get
		{
			return m_dialogTextSpeed;
		}
		set
		{
			m_dialogTextSpeed = Mathf.Clamp01(value);
		}
	}
	private float m_dialogTextSpeed = 0.5f;

	public bool InstantText
	{
		get
		{
			return m_instantText;
		}
		set
		{
			m_instantText = value;
		}
	}

	/// <summary>
	/// Falls from 0.05 at TextSpeed 0 to 0.01 at TextSpeed 1; the default 0.5 gives 0.03.
	/// </summary>
	public float DialogSpeed
	{
		get
		{
			return Mathf.Lerp(0.05f, 0.01f, TextSpeed);
		}
	}

	private NarrationWindow m_currentNarration;

	/// <summary>
	/// Each call instantiates a new window and replaces m_currentNarration, so EndNarration only
	/// reaches the most recent one. completeHandler is passed to the window's Init.
	/// </summary>
	public void ActivateNarrationWindow(Vector2 screenPosition, float width, LocalizationSelection localization, bool autoType, float autoTypeSpeed, float time, float fadeTime, float fadeOutTime, System.Action completeHandler)
	{
		m_currentNarration = GameObject.Instantiate(m_narrationWindowPrefab) as NarrationWindow;
		m_currentNarration.Init(screenPosition, width, localization, autoType, autoTypeSpeed, time, fadeTime, fadeOutTime, completeHandler);
	}

	public void EndNarration()
	{
		if(m_currentNarration)
		{
			m_currentNarration.Cancel();
			m_currentNarration = null;
		}
	}

	/// <summary>
	/// A selection whose action is Non starts nothing, and the handler is not called.
	/// </summary>
	public void ActivateDialog(DialogSelection dialog, ActionManager.ActionCompleted conversationFinishedHandler)
	{
		if(dialog.m_action == DialogSelection.Action.Full_Dialog)
		{
			// Bounds of -1 mean the whole conversation, and range false lets branches and line
			// overrides steer playback.
			ActivateSequenceConversation(dialog.m_conversationID, conversationFinishedHandler, -1, -1, false);
		}
		else if(dialog.m_action == DialogSelection.Action.Line_Range)
		{
			ActivateSequenceConversation(dialog.m_conversationID, conversationFinishedHandler, dialog.m_lineIndexFrom, dialog.m_lineIndexTo, true);
		}
	}

	public bool IsDialogActive
	{
		get
		{
			return currentSequenceConversation.Count > 0;
		}
	}

	private List<SequenceConversation> currentSequenceConversation = new List<SequenceConversation>();

	private void EndConversation(SequenceConversation conversation)
	{
		currentSequenceConversation.Remove(conversation);
	}

	/// <summary>
	/// For an unknown ID the handler is invoked at once and null is returned, so callers still get
	/// their completion. The returned conversation has already shown its first line, because its
	/// constructor does that before it is added to the list.
	/// </summary>
	public SequenceConversation ActivateSequenceConversation(int id, ActionManager.ActionCompleted lineFinishedHandler, int lineIndexFrom = -1, int lineIndexTo = -1, bool range = false, bool handleInput = true)
	{
        Conversation conversation= DatabaseLoader.Conversations.GetAsset(id);
		if(conversation)
		{
			SequenceConversation conv = new SequenceConversation(conversation, dialogWindow, lineFinishedHandler, lineIndexFrom, lineIndexTo, range, handleInput);
			currentSequenceConversation.Add(conv);
			return conv;
		}
		
		if(lineFinishedHandler != null)
		{
			lineFinishedHandler.Invoke();
		}
		return null;
	}

	public override void Reset()
	{
		base.Reset();
		CloseAllDialogs();
	}

	/// <summary>
	/// Closes each window and drops the conversations without going through EndConversation, so
	/// their completion handlers are not invoked.
	/// </summary>
	public void CloseAllDialogs()
	{
		for(int i = 0; i < currentSequenceConversation.Count; i++)
		{
			currentSequenceConversation[i].CloseDialogWindow();
		}
		currentSequenceConversation.Clear();
	}

	/// <summary>
	/// Counts active battle characters that the conversation accepts and compares the count with
	/// the highest Battle slot number.
	/// </summary>
	public bool HasEnoughValidSpeakers(Conversation conversation)
	{
		int validCount = 0;
		List<BattleCharacter> characters = GameManager.BattleManager.characterManager.GetActiveCharacters();
		for(int i = 0; i < characters.Count; i++)
		{
			if(characters[i].IsActive && conversation.IsValidSpeaker(characters[i].VisualManager.VisualCharacter.Character.ID))
			{
				validCount++;
			}
		}
		return validCount >= conversation.SpeakersQuantity;
	}
	
	public abstract class BaseConversation
	{
		public Conversation m_currentConversation;

		protected struct DialogActorInfo
		{
			public BaseActor m_actor;
			public int m_locID;
		}

		/// <summary>
		/// For battle conversations, slot n of a Battle line is index n - 1 here; elsewhere this
		/// holds every actor the lines and look-at settings refer to.
		/// </summary>
		protected List<BaseActor> m_actorSpeakers = new List<BaseActor>();

		/// <summary>
		/// Speakers are gathered before any line is shown, because Battle lines index
		/// m_actorSpeakers directly.
		/// </summary>
		protected BaseConversation(Conversation conversation)
		{
			m_currentConversation = conversation;
			CompileSpeakerInfo();
		}

		private void CompileSpeakerInfo()
		{
			// In battle, characters that are inactive or not accepted are dropped, then the needed
			// number of speakers is drawn at random without repeats. If too few remain, no
			// speakers are added.
			if(GameManager.BattleManager.IsBattleActive())
			{
				List<BattleCharacter> validSpeakers = GameManager.BattleManager.characterManager.GetActiveCharacters();
				for(int i = 0; i < validSpeakers.Count; i++)
				{
					if(!validSpeakers[i].IsActive || !m_currentConversation.IsValidSpeaker(validSpeakers[i].VisualManager.VisualCharacter.Character.ID))
					{
						validSpeakers.RemoveAt(i);
						// Stepping back re-checks the element that shifted into position i after
						// the removal.
						i--;
					}
				}

				int quantity = m_currentConversation.SpeakersQuantity;
				if(quantity <= validSpeakers.Count)
				{
					for(int i = 0; i < quantity; i++)
					{
						// Example: with quantity 2 and three valid characters, the first draw
						// picks from 3 and removes it, and the second picks from the remaining 2.
						// Slot order is the draw order.
						int speakerIndex = UnityEngine.Random.Range(0, validSpeakers.Count);
						m_actorSpeakers.Add(validSpeakers[speakerIndex].view);
						validSpeakers.RemoveAt(speakerIndex);
					}
				}
			}
			else
			{
				// Outside battle, each line's actor and every look-at player and target are
				// gathered once each, so GetSpeaker finds them here first.
				for(int i = 0; i < m_currentConversation.dialogs.Count; i++)
				{					
					DialogActorInfo info = GetDialogActorInfo(m_currentConversation.dialogs[i]);
					if(!m_actorSpeakers.Contains(info.m_actor))
					{
						m_actorSpeakers.Add(info.m_actor);
					}
					Conversation.DialogLookAtSettings lookAts = m_currentConversation.dialogs[i].m_lookAtSettings;
					for(int j = 0; j < lookAts.m_playerSettings.Count; j++)
					{
						BaseActor player = GameManager.ActorManager.FindActor(lookAts.m_playerSettings[j].m_playerID);
						if(player && !m_actorSpeakers.Contains(player))
						{
							m_actorSpeakers.Add(player);
						}
						if(lookAts.m_playerSettings[j].m_action == BaseLookSettings.Action.LookAtPlayer)
						{
							BaseActor target = GameManager.ActorManager.FindActor(lookAts.m_playerSettings[j].m_targetPlayerID);
							if(target && !m_actorSpeakers.Contains(target))
							{
								m_actorSpeakers.Add(target);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Resolves the speaking actor and the name localization ID from the line's source; an
		/// alias replaces only the localization ID, never the actor.
		/// </summary>
		protected DialogActorInfo GetDialogActorInfo(Conversation.Dialog dialog)
		{
			DialogActorInfo info = new DialogActorInfo();
			if(dialog != null)
			{
				if(dialog.source == Conversation.Dialog.Source.Default)
				{
					info.m_locID = dialog.GetActorLocalizationID();
					info.m_actor = GameManager.ActorManager.FindActorWithLocalizationID(info.m_locID);
				}
				else if(dialog.source == Conversation.Dialog.Source.Player)
				{
					info.m_actor = GameManager.PlayerManager.GetPlayer();
					if(info.m_actor)
					{
						info.m_locID = info.m_actor.VisualCharacter.Character.m_localizationID;
					}
				}
				else if(dialog.source == Conversation.Dialog.Source.Battle)
				{
					// m_speakerNumber is 1-based, and the slot must have been filled by
					// CompileSpeakerInfo.
					info.m_actor = m_actorSpeakers[dialog.m_speakerNumber-1];
					if(info.m_actor)
					{
						info.m_locID = info.m_actor.VisualCharacter.Character.m_localizationID;
					}
				}
				if(dialog.useAlias)
				{
					info.m_locID = dialog.aliasID;
				}
			}
			return info;
		}

		/// <summary>
		/// Localization-file lines are keyed by the conversation's master, location, sub-location
		/// and conversation IDs plus the line ID as a string; manual lines carry their raw text.
		/// </summary>
		protected ConversationsLocalizationData.TextID GetTextID(Conversation conversation, Conversation.Dialog dialog)
		{
			if(dialog.textSource == Conversation.Dialog.TextSource.Localization_Files)
			{
				return new ConversationsLocalizationData.TextID(conversation.masterID, conversation.locationID, conversation.subLocationID, conversation.conversationID, dialog.ID.ToString());
			}
			else
			{
				return new ConversationsLocalizationData.TextID(dialog.text);
			}
		}
	}

	public delegate void DialogCompleted();

	public class SequenceConversation : BaseConversation
	{
		public DialogWindow dialogWindow;

		/// <summary>
		/// Only NextLine sets this, so it tracks position only in range mode; branch and list-order
		/// jumps leave it unchanged.
		/// </summary>
		private int currentDialogIndex = 0;

		private BaseActor currentActor;
		private EmoteSystem.EmoteType currentMood = EmoteSystem.EmoteType.NUM_EMOTE_TYPES;
		private ActionManager.ActionCompleted OnLineFinishedEvent;
		private int m_lineIndexFrom;
		private int m_lineIndexTo;
		private bool m_range;
		public Conversation.Dialog currentDialog;
		private Conversation.Dialog.Branch m_currentBranch;
		private bool m_handleInput;
		private bool m_finished;
		
		public SequenceConversation(Conversation conversationData, DialogWindow dialogWindow, ActionManager.ActionCompleted lineFinishedHandler, int lineIndexFrom = -1, int lineIndexTo = -1, bool range = false, bool handleInput = true): base(conversationData)
		{
			m_handleInput = handleInput;
			m_range = range;
			m_lineIndexFrom = lineIndexFrom;
			if(m_lineIndexFrom == -1)
			{
				m_lineIndexFrom = 0;
			}
			m_lineIndexTo = Mathf.Clamp(lineIndexTo, -1, conversationData.Count - 1);
			if(m_lineIndexTo == -1)
			{
				m_lineIndexTo = m_currentConversation.Count - 1;
			}
			currentDialogIndex = m_lineIndexFrom-1;
			this.dialogWindow = dialogWindow;
			OnLineFinishedEvent = lineFinishedHandler;
			if(m_range)
			{
				NextLine(m_lineIndexFrom);
			}
			else
			{
            	NextLine(0);
			}
		}
		
		/// <summary>
		/// Shows one line. The previous actor's emote is finished when the speaker changes. The
		/// same speaker replays an emote only when the mood changes, and a new speaker plays its
		/// mood unless it is the enum default. Gestures and look-at settings apply only when the
		/// line has an actor.
		/// </summary>
		public void StartDialog(Conversation.Dialog dialog)
		{
			currentDialog = dialog;
			DialogActorInfo info = GetDialogActorInfo(dialog);
			if(currentActor != null && info.m_actor != currentActor)
			{
				currentActor.FinishActorEmote();
			}
			if(info.m_actor)
			{
				if(currentActor == info.m_actor)
				{
                    if (currentMood != dialog.mood)
                    {
                        currentMood = dialog.mood;
                        currentActor.PlayActorEmote(dialog.mood);
					}
				}
				else
				{
					currentActor = info.m_actor;
					currentMood = dialog.mood;
					if(dialog.mood != default(EmoteSystem.EmoteType))
					{
						currentActor.PlayActorEmote(dialog.mood);
					}
				}
				if(dialog.actorAction != default(CutsceneActor.Gestures))
				{
					currentActor.PlayActorAction(dialog.actorAction);
                    if (dialog.m_pauseLookAtForGesture)
                    {
                        currentActor.VisualCharacter.LookAtSystem.PauseForGesture();
                    }
				}
				UpdateLookSettings(dialog.m_lookAtSettings);
			}
			else
			{
				currentActor = null;
			}

            // The window receives only active branches, the same filtered list that GetBranch
            // indexes, so a selected index maps back to the same branch.
            List<Conversation.Dialog.Branch> options = new List<Conversation.Dialog.Branch>();
            if (dialog.HasOptions())
            {
                List<Conversation.Dialog.Branch> lineOptions = dialog.GetBranchOptions();
                for (int i = 0; i < lineOptions.Count; i++)
                {
                    if (lineOptions[i].IsActive())
                    {
                        options.Add(lineOptions[i]);
                    }
                }
            }
            
			ConversationsLocalizationData.TextID id = GetTextID(m_currentConversation, dialog);
			Color nameColour = Color.white;
			if(currentActor && currentActor.VisualCharacter && currentActor.VisualCharacter.Character)
			{
				nameColour = currentActor.VisualCharacter.Character.m_nameColour;
			}
			Vector3 screenPosition = Vector3.zero;
			if(currentActor && currentActor.VisualCharacter)
			{
				screenPosition = currentActor.VisualCharacter.GetDialogWindowPosition();
			}
            // The window reports completion through DialogFinished with the selected branch index,
            // or -1 for none.
            dialogWindow.ShowDialog(info.m_locID, id, options, screenPosition, nameColour, dialog, DialogFinished, m_handleInput);
		}

		private void UpdateLookSettings(Conversation.DialogLookAtSettings lookAtSettings)
		{
			for(int i = 0; i < lookAtSettings.m_playerSettings.Count; i++)
			{
				UpdateLookSettings(lookAtSettings.m_playerSettings[i]);
			}
		}

		private void UpdateLookSettings(Conversation.PlayerLookAtSettings lookSettings)
		{
			BaseActor player = GetSpeaker(lookSettings.m_playerID);
			if(player)
			{
				BaseActor target = null; 
				if(lookSettings.m_action == BaseLookSettings.Action.LookAtPlayer)
				{
					target = target = GetSpeaker(lookSettings.m_targetPlayerID);
				}
				player.LookAt(lookSettings, target);
			}
		}

		/// <summary>
		/// Prefers actors gathered for this conversation and falls back to the actor manager's
		/// lookup.
		/// </summary>
		private BaseActor GetSpeaker(int playerID)
		{
			for(int i = 0; i < m_actorSpeakers.Count; i++)
			{
				if(m_actorSpeakers[i] && m_actorSpeakers[i].VisualCharacter.Character.ID == playerID)
				{
					return m_actorSpeakers[i];
				}
			}
			return GameManager.ActorManager.FindActor(playerID);
		}

		/// <summary>
		/// Moving the index to the range end makes range mode stop after this line; -1 tells the
		/// window that no branch was chosen.
		/// </summary>
		public void FinishDialog()
		{
			currentDialogIndex = m_lineIndexTo;
			dialogWindow.FinishDialog(-1);
		}

		/// <summary>
		/// Branch choices are ignored in range mode. The line's own actions always run first, and
		/// only their completion moves playback on.
		/// </summary>
		private void DialogFinished(int selectedBranch)
		{
			CloseDialogWindow();
            if (selectedBranch >= 0 && !m_range)
            {
                m_currentBranch = currentDialog.GetBranch(selectedBranch);
            }
            else
            {
                m_currentBranch = null;
            }

			GameManager.ActionManager.ActivateActions(currentDialog.actions, currentDialog.activationSequence, new ActionManager.ActionCompleted(DialogActionFinished));
		}

        /// <summary>
        /// With a chosen branch its actions run next; otherwise the line's end rules pick what
        /// follows.
        /// </summary>
        private void DialogActionFinished()
        {
            if (m_currentBranch != null)
			{
                BranchEndAction(m_currentBranch);
            }
            else 
			{
                DialogFinished();
            }
        }

        private void BranchEndAction(Conversation.Dialog.Branch branch)
        {
            GameManager.ActionManager.ActivateActions(branch.actions, branch.activationSequence, new ActionManager.ActionCompleted(BranchActionFinished));
        }

        /// <summary>
        /// A branch with no GoToNext target, or a negative one, ends the conversation here.
        /// </summary>
        private void BranchActionFinished()
        {
            if (m_currentBranch.Continues())
            {
                NextIDLine(m_currentBranch.GetNextDialogID());
            }
            else
            {
                EndConversation();
            }
        }

        private void NextIDLine(int dialogID)
        {
            Conversation.Dialog dialog = m_currentConversation.GetDialog(dialogID);
            StartDialog(dialog);
        }

		private void DialogFinished()
		{
			if(m_range)
			{
				if(currentDialogIndex >= m_lineIndexTo)
				{
					EndConversation();
				}
				else
				{
					NextLine(currentDialogIndex+1);
				}
			}
			else
			{
				if(currentDialog.Continues())
				{
					NextIDLine(currentDialog.GetNextDialogID());
				}
				else if(currentDialog.Ends())
				{
					EndConversation();
				}
				else if(m_currentConversation.HasNext(currentDialog))
				{
					StartDialog(m_currentConversation.GetNext(currentDialog));
				}
				else
				{
					EndConversation();
				}
			}
		}

		/// <summary>
		/// m_finished ensures the emote is finished, the manager entry is removed and the handler
		/// is invoked only once, even if ManualEnd and normal playback both arrive here.
		/// </summary>
		private void EndConversation()
		{
			if(!m_finished)
			{
				if(currentActor != null)
				{
					currentActor.FinishActorEmote();
				}

				GameManager.DialogManager.EndConversation(this);

				m_finished = true;
				if(OnLineFinishedEvent != null)
				{
					OnLineFinishedEvent.Invoke();
				}
			}
        }

		/// <summary>
		/// Every conversation started by the manager shares the manager's dialogWindow, so this
		/// closes whatever that window is showing.
		/// </summary>
		public void CloseDialogWindow()
		{
			dialogWindow.Close();
		}

		/// <summary>
		/// Ends immediately without running the current line's actions or branch actions.
		/// </summary>
		public void ManualEnd()
		{
			CloseDialogWindow();
			EndConversation();
		}

		private void NextLine(int dialogIndex)
		{
			currentDialogIndex = dialogIndex;
			Conversation.Dialog line = m_currentConversation.GetDialogWithIndex(currentDialogIndex);
			StartDialog(line);
		}

		public void SetCloseTime(float time)
		{
			dialogWindow.SetCloseTime(time);
		}
	}
}

[System.Serializable]
public class DialogSelection
{
	[System.NonSerialized]
	public bool m_foldout = false;
	/// <summary>
	/// Non makes ActivateDialog do nothing; Full_Dialog ignores the line indices.
	/// </summary>
	public enum Action {Non, Full_Dialog, Line_Range}
	public Action m_action;
	public int m_conversationID;
	public int m_lineIndexFrom;
	public int m_lineIndexTo;

	public DialogSelection()
	{}

	/// <summary>
	/// m_foldout is not copied and stays false.
	/// </summary>
	public DialogSelection(DialogSelection dialog)
	{
		m_action = dialog.m_action;
		m_conversationID = dialog.m_conversationID;
		m_lineIndexFrom = dialog.m_lineIndexFrom;
		m_lineIndexTo = dialog.m_lineIndexTo;
	}

	/// <summary>
	/// The range flag picks Line_Range; otherwise Full_Dialog is used and the indices are stored
	/// but not used by ActivateDialog.
	/// </summary>
	public DialogSelection(int id, int lineIndexFrom, int lineIndexTo, bool range)
	{
		m_conversationID = id;
		m_lineIndexFrom = lineIndexFrom;
		m_lineIndexTo = lineIndexTo;
		if(range)
		{
			m_action = Action.Line_Range;
		}
		else
		{
			m_action = Action.Full_Dialog;
		}
	}
}
