using UnityEngine;

/// <summary>
/// Runs one player ability at a time. The ability is chosen by the current visual character.
/// BoostManager calls AbilityFinished when the boost ends, which starts the cooldown that Update
/// counts up.
/// </summary>
public class PlayerAbilityManager : BaseGameManager {
	public enum PlayerAbilityType
	{
		Non,
		Stealth,
		Aggro,
		Hover
	}

	/// <summary>
	/// Seconds since the last ability finished; it only grows while m_abilityWasActive is set and
	/// the manager is not paused.
	/// </summary>
	private float m_coolDownTimer;
	/// <summary>
	/// The 15-second value applies until the first activation; after that, stealth and hover set it
	/// to 0.5 and aggro sets it to 1.
	/// </summary>
	private float m_coolDownTime = 15;
	/// <summary>
	/// True from StartAbility until the boost calls AbilityFinished.
	/// </summary>
	private bool m_abilityActive;
	private bool m_abilityWasActive;

	private PlayerAbilityType m_currentActiveAbility;
	
	public override void InitStart()
	{
		base.InitStart ();

		m_pauseLevel = PauseManager.PauseLevel.Soft;
	}

	public bool ActivatePlayerAbility()
	{
		// Pressing while an ability runs ends it instead. Pressing during cooldown does nothing
		// and returns false.
		if(IsFinished() && !m_abilityActive)
		{
			var playerAbility = GetPlayerAbility();

			return ActivateAbility(playerAbility);
		}
		else if(m_abilityActive)
		{
			DeactivateAbility();
		}

		return false;
	}

	void DeactivateAbility()
	{
		// Only stealth and hover are ended by a second press; aggro is ended through
		// CancelAbility.
		switch(m_currentActiveAbility)
		{
		case PlayerAbilityType.Stealth:
			
			CancelStealth();

			break;
		case PlayerAbilityType.Hover:

			CancelHover();
			
			break;
		}
	}
	
	bool ActivateAbility(PlayerAbilityType type)
	{
		switch(type)
		{
		case PlayerAbilityType.Stealth:
			
			ActivateStealth();
			
			return false;
		case PlayerAbilityType.Aggro:
			
			ActivateAggro();
			
			return false;
			
		case PlayerAbilityType.Hover:
			
			ActivateHover();
			
			return false;
			
		default:
			return false;
		}
	}
	
	void ActivateStealth()
	{
		StartAbility(PlayerAbilityType.Stealth);

		// AbilityFinished is the callback, so the end of the boost starts the cooldown.
		GameManager.BoostManager.ApplyPlayerStealthBoost(AbilityFinished);

		SetCoolDown(0.5f);
	}

	void ActivateHover()
	{
		StartAbility(PlayerAbilityType.Hover);

		GameManager.BoostManager.ApplyPlayerHoverBoost(AbilityFinished);

		SetCoolDown(0.5f);
	}

	void SetCoolDown(float time)
	{
		m_coolDownTime = time;
	}

	void ActivateAggro()
	{
		StartAbility(PlayerAbilityType.Aggro);

		GameManager.BoostManager.ApplyEngageBoost(1, 3, AbilityFinished, Color.red, DatabaseLoader.GlobalSettings.battle.m_shoutIcon);

		GameManager.PlayerManager.fomPlayer.PlayActorAction(CutsceneActor.Gestures.Interact5);

		SetCoolDown(1);
	}

	private void AbilityFinished()
	{
		m_abilityWasActive = true;
		m_abilityActive = false;

		GameManager.PlayerManager.ActivateAbilityEnd();
	}

	private void StartAbility(PlayerAbilityType type)
	{
		m_currentActiveAbility = type;
		m_abilityWasActive = false;
		m_abilityActive = true;
		// The next cooldown counts from zero.
		m_coolDownTimer = 0;

		GameManager.PlayerManager.ActivateAbilityStart();
	}

	private PlayerAbilityType GetPlayerAbility()
	{
		return GameManager.PlayerManager.m_currentVisualCharacter.m_playerAbility;
	}

	void Update()
	{
		if(!m_isPaused && m_abilityWasActive)
		{
			// For example, with a 0.5 cooldown at 60 frames per second, about 30 unpaused frames
			// pass before IsFinished turns true.
			m_coolDownTimer += Time.deltaTime;
		}
	}

	private bool IsFinished()
	{
		// Before any ability has finished, or after Reset, there is no wait.
		return !m_abilityWasActive || m_coolDownTimer >= m_coolDownTime;
	}

	public void CancelAbility()
	{

		if(m_abilityActive)
		{
			switch(m_currentActiveAbility)
			{
			case PlayerAbilityType.Stealth:

				CancelStealth();

				break;
			case PlayerAbilityType.Aggro:

				CancelAggro();
				
				break;

			case PlayerAbilityType.Hover:
				
				CancelHover();
				
				break;
			}
		}
	}
    
    void CancelStealth()
    {
        GameManager.BoostManager.CancelPlayerStealthBoost();
    }

	void CancelAggro()
	{
		GameManager.BoostManager.CancelAggroBoost();
	}
	
	void CancelHover()
	{
		GameManager.BoostManager.CancelPlayerHoverBoost();
	}

	public override void Reset()
	{
		base.Reset ();
		
		m_abilityActive = false;
		// Clearing both flags stops the timer and makes the ability ready at once.
		m_abilityWasActive = false;
	}
};
