/*
 * NPC asset data: a visual character id, a prefab, behaviour settings and a list of dialogs, each
 * guarded by an ActionRequirement. Loading and unloading cascade to the prefab and the visual
 * character. GetConversationData picks a dialog whose requirement is met, either the first in list
 * order or a random one, depending on m_dialogPickType. GetConversation reduces that pick to its
 * conversation id.
 */
using UnityEngine;
using System.Collections.Generic;

public class DatabaseNPC : BaseAsset {
	/// <summary>
	/// The character is looked up from DatabaseLoader by the visualActor id on every access; the
	/// bool checks below treat a null result as no visual actor.
	/// </summary>
	public DatabaseCharacter VisualActor { get { return DatabaseLoader.VisualCharacters.GetAsset(visualActor); }}
	public int visualActor;
	public NPCPrefab npcPrefab = new NPCPrefab();
	public List<NPCDialog> dialogs = new List<NPCDialog>();

	public DialogPickType m_dialogPickType;
	public enum DialogPickType {
		FirstValid,
		RandomValid
	}

	[SerializeField]
	private NPCBehaviour.NPCBehaviourSettings m_behaviourSettings;
	public NPCBehaviour.NPCBehaviourSettings BehaviourSettings { get { return m_behaviourSettings; } }
	
	protected override void LoadChild () {
		base.LoadChild ();
		npcPrefab.Load();	
		if (VisualActor) {
			VisualActor.Load();
		}
	}
	
	protected override void UnLoadChild () {
		base.UnLoadChild ();
		npcPrefab.UnLoad();			
		if (VisualActor) {
			VisualActor.UnLoad();
		}
	}
	
	public bool HasValidConversation() {
		for (int i = 0 ; i < dialogs.Count; i++ ) {
			if (dialogs[i].requirement.IsRequirementMet()) {
				return true;
			}
		}
		return false;
	}

	public int GetConversation() {
		NPCDialog validDialog = GetConversationData();
		if (validDialog != null) {
			return validDialog.conversationID;
		}
		// 0 means no dialog's requirement is currently met.
		return 0;
	}

	public NPCDialog GetConversationData() {
		switch (m_dialogPickType) {
			case DialogPickType.FirstValid:
				for (int i = 0 ; i < dialogs.Count; i++ ) {
					if (dialogs[i].requirement.IsRequirementMet()) {
						return dialogs[i];
					}
				}
				break;
			case DialogPickType.RandomValid: {
					// Collects every dialog whose requirement holds; Random.Range with int
					// arguments excludes its upper bound, so three valid dialogs yield index 0, 1
					// or 2.
					List<NPCDialog> temp = new List<NPCDialog>();
					for (int i = 0 ; i < dialogs.Count; i++ ) {
						if (dialogs[i].requirement.IsRequirementMet()) {
							temp.Add(dialogs[i]);
						}
					}
					if (temp.Count > 0) {
						return temp[UnityEngine.Random.Range(0, temp.Count)];
					}
					break;
				}
		}
		return null;
	}

	public bool HasAnyIndicators () {
		for (int i = 0 ; i < dialogs.Count; i++ ) {
			// Only checks whether an indicator Transform is assigned; m_indicatorRequirement is
			// not consulted here.
			if (dialogs[i].m_indicator != null) {
				return true;
			}
		}
		return false;
	}

	[System.Serializable]
	public class NPCDialog : NameIndieObject {

		public NPCDialog(string name) : base(name) {
		}

		public Type m_type;
		public enum Type {
			Conversation,
			Activator
		}

		public int conversationID;
		public ActionRequirement requirement = new ActionRequirement();
		public Transform m_indicator;
		public ActionRequirement m_indicatorRequirement = new ActionRequirement();
		public LocalizationSelection m_promptText = new LocalizationSelection();
	}
}
