/*
 * Handles the on-screen side of a battle: spawning character and weapon views, the selection
 * indicator, damage numbers and status visuals. It also reports when character animations finish.
 * When visualsEnabled is false, the status, indicator and damage-number calls return without
 * acting, and WaitForVisualsComplete calls its handler at once. Completion waiting gathers every
 * active character whose visual manager is busy and subscribes to each one's completion. The
 * stored handlers fire together when the last of those characters reports. Reset drops all event
 * subscribers, the indicator and the pending list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class VisualBattleManager : MonoBehaviour
{
	public delegate void MovementComplete();

	public delegate void AbilityTriggered(BattleCharacter character);

	public delegate void AbilityComplete();

	public delegate void AbilityEffectApplied();

	public delegate void StatusEffectApplied();

	public delegate void VisualComplete();

	public delegate void DelayComplete();

	public GameObject highlightPrefab;

	public GameObject characterIndicatorPrefab;

	public GameObject m_characterIndicatorPrefab_Special;

	public bool visualsEnabled = true;

	public VisualBattleManager.AbilityTriggered abilityTriggeredEvent;

	public VisualBattleManager.AbilityTriggered abilitySimpleEvent;

	public VisualBattleManager.AbilityComplete abilityCompleteEvent;

	public VisualBattleManager.AbilityEffectApplied abilityEffectAppliedEvent;

	public VisualBattleManager.StatusEffectApplied OnStatusEffectAppliedEvent;

	/// <summary>
	/// Holds every handler passed to WaitForVisualsComplete since the last time it fired. It is
	/// invoked once, then set to null.
	/// </summary>
	private VisualBattleManager.VisualComplete OnVisualCompleteEvent;

	private Transform characterIndicator;

	/// <summary>
	/// Characters whose animations are still running. Each WaitForAnimationsComplete call replaces
	/// this list with a new one.
	/// </summary>
	private List<BattleCharacter> waitForAnimationsComplete;

	public event VisualBattleManager.MovementComplete movementCompleteEvent;

	public void Reset()
	{
		this.movementCompleteEvent = null;
		this.abilityTriggeredEvent = null;
		this.abilitySimpleEvent = null;
		this.abilityCompleteEvent = null;
		this.abilityEffectAppliedEvent = null;
		this.OnStatusEffectAppliedEvent = null;
		this.OnVisualCompleteEvent = null;
		if (this.characterIndicator != null)
		{
			// Destroys the indicator at once, unlike HideIndicator, which shrinks it first.
			Object.Destroy(this.characterIndicator.gameObject);
		}
		if (this.waitForAnimationsComplete != null)
		{
			this.waitForAnimationsComplete.Clear();
		}
	}

	public void DoUpdateWeaponView(BattleCharacter character, Vector3 startSize)
	{
		this.UpdateWeapons(character, startSize);
	}

	public void ApplyVisualStatusEffect(BattleCharacter character, GameStatuses.ActiveVisualEffect visualEffect)
	{
		if (!this.visualsEnabled)
		{
			return;
		}
		character.VisualManager.ApplyStatusVisualEffect(visualEffect);
	}

	private void ShowIndicator(BattleCharacter character)
	{
		// Characters in their special state get the alternate indicator prefab. The indicator is
		// placed at the slot's ground position, with the prefab's own rotation.
		GameObject characterIndicatorPrefab = (!character.IsInSpecial) ? this.characterIndicatorPrefab : this.m_characterIndicatorPrefab_Special;
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(characterIndicatorPrefab, character.GetSlotGroundPosition(), characterIndicatorPrefab.transform.rotation);
		this.characterIndicator = gameObject.transform;
		iTween.ScaleFrom(gameObject, Vector3.zero, 0.5f);
	}

	public void HideIndicator()
	{
		float time = 0.5f;
		if (this.characterIndicator != null)
		{
			// Shrinks to zero over 0.5 seconds and destroys the object after the same delay, so
			// the tween finishes before removal.
			iTween.ScaleTo(this.characterIndicator.gameObject, Vector3.zero, time);
			UnityEngine.Object.Destroy(this.characterIndicator.gameObject, time);
		}
	}

	public void OnSelectCharacter(BattleCharacter character)
	{
		if (!this.visualsEnabled)
		{
			return;
		}
		// Any previous indicator is hidden before the new one is shown, so only the newest stays.
		this.HideIndicator();
		this.ShowIndicator(character);
	}

	public void SpawnDamageNumbers(BattleCharacter target, AbilityResult result)
	{
		if (!this.visualsEnabled)
		{
			return;
		}
		GameManager.TextManager.PopUpText.SpawnDamageNumbers(target, result);
	}

	public BattleCharacterVisual SpawnCharacterView(BattleCharacter character)
	{
		// The view must be registered on the character before SpawnWeapons, which reaches the view
		// through character.view and VisualManager.
		BattleCharacterVisual battleCharacterVisual = this.InstantiateCharacterView(character);
		character.RegisterView(battleCharacterVisual);
		this.SpawnWeapons(character, Vector3.one);
		return battleCharacterVisual;
	}

	public void UpdateWeapons(BattleCharacter character, Vector3 startScale)
	{
		BaseWeapon previousWeapon = character.PreviousWeapon;
		BaseWeapon currentWeapon = character.CurrentWeapon;
		// When a weapon is present and differs from the previous one, all weapon views are
		// rebuilt. When the weapon is the same, the existing views are updated in place. When
		// there is no current weapon, nothing changes.
		if (currentWeapon && previousWeapon != currentWeapon)
		{
			this.SpawnWeapons(character, startScale);
		}
		else if (previousWeapon && previousWeapon == currentWeapon)
		{
			character.UpdateWeapon();
			character.VisualManager.VisualCharacter.VisualsUpdated();
		}
	}

	public void SpawnWeapons(BattleCharacter character, Vector3 startScale)
	{
		BaseWeapon currentWeapon = character.CurrentWeapon;
		if (currentWeapon)
		{
			// Existing weapon views are cleared first, so respawning never stacks duplicates. Then
			// one view is spawned and registered per entry in m_weaponViews.
			character.view.ClearWeapons();
			for (int i = 0; i < currentWeapon.m_weaponViews.Count; i++)
			{
				WeaponView weaponView = CharacterSpawnSystem.SpawnWeapon(currentWeapon.m_weaponViews[i]);
				character.RegisterWeapon(currentWeapon.m_weaponViews[i], weaponView, Vector3.one);
			}
			character.VisualManager.VisualCharacter.VisualsUpdated();
		}
	}

	private BattleCharacterVisual InstantiateCharacterView(BattleCharacter character)
	{
		BattleCharacterVisual battleCharacterVisual = CharacterSpawnSystem.SpawnGenericActor<BattleCharacterVisual>(character.gameCharacter.character.visualActor, character.GetSlotPosition(), character.currentSlot.transform.rotation, DatabaseCharacter.VisualType.Battle, true);
		// Parented under this manager's transform and named after the character.
		battleCharacterVisual.transform.parent = base.transform;
		battleCharacterVisual.name = character.gameCharacter.character.Name;
		return battleCharacterVisual;
	}

	public void WaitForVisualsComplete(VisualBattleManager.VisualComplete visualCompleteHandler)
	{
		if (this.visualsEnabled)
		{
			// Handlers from several calls accumulate and fire together. Each call also restarts
			// the wait with a fresh list of busy characters.
			this.OnVisualCompleteEvent += visualCompleteHandler;
			this.WaitForAnimationsComplete();
		}
		else
		{
			visualCompleteHandler();
		}
	}

	private void WaitForAnimationsComplete()
	{
		this.waitForAnimationsComplete = new List<BattleCharacter>();
		foreach (BattleCharacter battleCharacter in GameManager.BattleManager.characterManager.activeCharacters)
		{
			if (battleCharacter.VisualManager.IsActive())
			{
				this.waitForAnimationsComplete.Add(battleCharacter);
				battleCharacter.VisualManager.SubscribeToCompletedEvent(new CharacterVisualManager.VisualCompleted(this.WaitForAnimationComplete));
			}
		}
		// When no character is busy, the handlers fire at once instead of waiting for a callback
		// that would never come.
		if (this.waitForAnimationsComplete.Count == 0)
		{
			this.OnVisualCompleteEvent();
			this.OnVisualCompleteEvent = null;
		}
	}

	private void WaitForAnimationComplete(BattleCharacter character)
	{
		// Example: if characters A and B were busy, A finishing leaves one entry and nothing
		// fires. B finishing empties the list, which fires all stored handlers and then clears
		// them.
		this.waitForAnimationsComplete.Remove(character);
		if (this.waitForAnimationsComplete.Count == 0)
		{
			this.OnVisualCompleteEvent();
			this.OnVisualCompleteEvent = null;
		}
	}

	public void DelayHelper(float time, VisualBattleManager.DelayComplete delayCompleteHandler)
	{
		base.StartCoroutine(this.DelayFunction(time, delayCompleteHandler));
	}

	/// <summary>
	/// Waits the given seconds, then calls the handler. A null handler is allowed and simply
	/// results in a plain wait.
	/// </summary>
	private IEnumerator DelayFunction(float time, VisualBattleManager.DelayComplete delayCompleteHandler)
	{
		yield return new WaitForSeconds(time);
		if (delayCompleteHandler != null)
		{
			delayCompleteHandler();
		}
		yield break;
	}
}
