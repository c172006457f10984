/*
 * Provides a debug battle sandbox built from immediate-mode GUILayout panels. Init loads the
 * player characters and abilities from DatabaseLoader and sorts them. It also takes the battle
 * CharacterManager and creates a BattleActionQueue, and only after that does Update start ticking
 * the queue each frame. OnBattleTestGUI draws a toolbar over the State enum and shows the chosen
 * panel: spawning characters into free arena slots, picking the selected character, or queuing
 * stance changes and abilities for it. Actions are never run directly; they are added to
 * m_battleActionQueue, whose Update is driven from this class's Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BattleTestManager : MonoBehaviour {

	/// <summary>
	/// Stays false until Init has run; Update checks it because m_battleActionQueue is null before
	/// then.
	/// </summary>
	private bool m_active = false;
	private State m_state = State.Character_Spawn;
	/// <summary>
	/// This is the target of stance changes and abilities. It is set by the selection panel, or by
	/// the first spawn if it is still null.
	/// </summary>
	private BattleCharacter m_selectedCharacter;
	public BattleActionQueue m_battleActionQueue;
	private List<BaseCharacter> m_characters;
	private Vector2 m_characterScrollView;
	private List<BaseAbility> m_abilities;
	private Vector2 m_abilitiesScrollView;
	private Vector2 m_enemyScroll, m_playerScroll, m_battleAnimationScroll, m_abilitiesScroll;
	private AbilityType m_abilityType = AbilityType.Character;
	private CharacterManager m_characterManager;

	private enum State {
		Character_Spawn,
		Select_Character,
		Character_BattleAction,
		Character_Animation
	}
	private enum AbilityType { 
		All,
		Character
	}

	public void Init()
	{
		m_characterManager = GameManager.BattleManager.characterManager;
		m_characters = DatabaseLoader.PlayerCharacters.ToList();
		m_characters.Sort((BaseCharacter x, BaseCharacter y) => 
		{
			return x.ComapareNamePathTo(y);
		});
		m_abilities = DatabaseLoader.Abilities.ToList();
		m_abilities.Sort((BaseAbility x, BaseAbility y) => 
		{
			return x.ComapareNamePathTo(y);
		});
		// The queue reports completion to QueueFinished, which does nothing here, and the second
		// callback always returns true.
		m_battleActionQueue = new BattleActionQueue(QueueFinished, () => 
		{
			return true;
		});
		m_active = true;
	}
	public void QueueFinished()
	{
	}

	private void OnBattleTestGUI()
	{
		GUILayout.BeginVertical (GUI.skin.box);
		// EnumToolbar returns the State the user picked, so clicking a tab switches the panel
		// drawn in this same pass.
		m_state = FoMUtility.EnumToolbar<State> (m_state);
		if (m_selectedCharacter != null) {
			GUILayout.Label ("Selected Character: " + m_selectedCharacter.Name);
		}
		switch (m_state) {
		case State.Character_Spawn:
			OnCharacterSpawnGUI ();
			break;
		case State.Select_Character:
			OnCharacterSelectionGUI ();
			break;
		case State.Character_BattleAction:
			OnCharacterActionGUI ();
			break;
		// This state has no panel; only the toolbar and the selected-character label are drawn.
		case State.Character_Animation:

			break;
		}
		GUILayout.EndVertical ();
	}
	private void OnCharacterSelectionGUI()
	{
		GUILayout.BeginHorizontal ();

		GUILayout.BeginVertical (GUILayout.Width (150));
		GUILayout.Label ("Players");
		for (int i = 0; i < m_characterManager.players.Count; i++) {
			if (GUILayout.Button (m_characterManager.players [i].Name)) {
				m_selectedCharacter = m_characterManager.players [i];
			}
		}
		GUILayout.EndVertical ();

		GUILayout.BeginVertical (GUILayout.Width(150));
		GUILayout.Label ("Enemies");
		for (int i = 0; i < m_characterManager.enemies.Count; i++) {
			if (GUILayout.Button (m_characterManager.enemies [i].Name)) {
				m_selectedCharacter = m_characterManager.enemies [i];
			}
		}
		GUILayout.EndVertical ();

		GUILayout.EndHorizontal ();
	}
	private void OnCharacterActionGUI()
	{
		GUILayout.BeginVertical ();
		if (GUILayout.Button ("Change Stance")) {
			CharacterChangeStance ();
		}
		GUILayout.Space(20);
		m_abilityType = FoMUtility.EnumToolbar<AbilityType> (m_abilityType);
		m_abilitiesScroll = GUILayout.BeginScrollView (m_abilitiesScroll);
		switch (m_abilityType) {
		case AbilityType.All:
			OnAllAbilitiesGUI ();
			break;
		case AbilityType.Character:
			OnCharacterAbilitiesGUI ();
			break;
		}
		GUILayout.EndScrollView ();
		GUILayout.EndVertical ();
	}

	private void OnCharacterAbilitiesGUI()
	{
		// Lists only the learnedAbilities of the selected character's current Stance, and draws
		// nothing when no character is selected.
		if (m_selectedCharacter != null) {
			GameCharacter character = m_selectedCharacter.gameCharacter;
			for (int i = 0; i < character.Stance.learnedAbilities.Count; i++) {
				if (GUILayout.Button (character.Stance.learnedAbilities [i].Ability.Name)) {
					DoAbility (character.Stance.learnedAbilities [i].Ability);
				}
			}
		}
	}

	private void OnAllAbilitiesGUI()
	{
		for (int i = 0; i < m_abilities.Count; i++) {
			if (GUILayout.Button (m_abilities [i].Name)) {
				DoAbility (m_abilities [i]);
			}
		}
	}
	/// <summary>
	/// A click with no selected character is ignored; otherwise a BattleActionAbilityReady is
	/// queued rather than executed immediately.
	/// </summary>
	private void DoAbility(BaseAbility baseAbility)
	{
		if (m_selectedCharacter != null) {
			m_battleActionQueue.AddAction (new BattleActionAbilityReady (m_selectedCharacter, baseAbility));
		}
	}
	private void CharacterChangeStance()
	{
		if (m_selectedCharacter != null) {
			// GetOtherStance maps the current battle stance to its alternative, and the switch is
			// queued as a BattleActionChangeStance.
			int newStance = BattleCharacter.GetOtherStance (m_selectedCharacter.gameCharacter.BattleStance);
			m_battleActionQueue.AddAction(new BattleActionChangeStance(m_selectedCharacter, newStance));
		}
	}
	private void OnCharacterSpawnGUI()
	{
		GUILayout.BeginVertical ();
		m_characterScrollView = GUILayout.BeginScrollView (m_characterScrollView);
		for (int i = 0; i < m_characters.Count; i++) {
			GUILayout.BeginHorizontal ();
			GUILayout.Label (m_characters [i].Name + " : " + m_characters [i].path, GUILayout.Width (200));
			if (GUILayout.Button ("Friendly", GUILayout.Width (80))) {
				SpawnCharacter (m_characters [i], BattleSide.Player);
			}
			if (GUILayout.Button ("Enemy", GUILayout.Width (80))) {
				SpawnCharacter (m_characters [i], BattleSide.Enemy);
			}
			GUILayout.EndHorizontal ();
		}
		GUILayout.EndScrollView ();
		GUILayout.EndVertical ();
	}

	private void Update()
	{
		if (m_active) {
			m_battleActionQueue.Update();
		}
	}

	private void SpawnCharacter(BaseCharacter baseCharacter, BattleSide side) 
	{
		// When every slot on that side is taken, GetAvailableSlot returns null, the Unity object
		// test fails, and the spawn is silently skipped.
		ArenaSlot spawnSlot = GetAvailableSlot (side);
		if (spawnSlot) {
			GameCharacter character = new GameCharacter (baseCharacter, 1, 0, SlotManager.Slots.Non, side);
			// All abilities are unlocked on the new character before it is wrapped in a
			// BattleCharacter and placed in its slot.
			character.UnlockAllAbilities ();
			BattleCharacter battleCharacter = new BattleCharacter (character);
			battleCharacter.SetStartPosition (spawnSlot);
			GameManager.BattleManager.visualManager.SpawnCharacterView (battleCharacter);
			m_characterManager.AddCharacter (battleCharacter);
			// If nothing is selected yet, the character just spawned becomes the selection, so
			// actions can be queued right away.
			if (m_selectedCharacter == null) {
				m_selectedCharacter = battleCharacter;
			}
		}
	}

	private ArenaSlot GetAvailableSlot(BattleSide side)
	{
		// Builds the candidate list from all SlotManager.Slots values in Enum.GetValues order,
		// then removes Non and every slot held by an active character on the same side, and takes
		// the first one left. For example, with Non plus three slots and a same-side character on
		// the first, the second slot is returned. Characters on the other side do not remove any
		// entry.
		SlotManager.Slots[] allSlots = (SlotManager.Slots[])Enum.GetValues (typeof(SlotManager.Slots));
		List<SlotManager.Slots> availableSlots = new List<SlotManager.Slots>();
		for (int i = 0; i < allSlots.Length; i++) {
			availableSlots.Add(allSlots[i]);
		}
		availableSlots.Remove (SlotManager.Slots.Non);
		for (int i = 0; i < m_characterManager.activeCharacters.Count; i++) {
			BattleCharacter battleCharacter = m_characterManager.activeCharacters[i];
			if (battleCharacter.Side == side) {
				availableSlots.Remove(battleCharacter.currentSlot.slot);
			}
		}
		if (availableSlots.Count > 0) {
			return SlotManager.Instance.GetSlot(availableSlots[0], side);
		}
		return null;
	}
}
