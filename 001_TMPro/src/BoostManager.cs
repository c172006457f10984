/*
 * Applies and times player boosts described by BoostSettings. ApplyBoost dispatches on the effect:
 * HP, Money and BattleBond act once through other managers, while the rest create or extend an
 * ActiveBoost subclass held in m_activeBoosts. Every apply path looks up an existing boost by type
 * first, so the list holds at most one instance per subclass. Update, skipped while paused, ticks
 * each boost and disables and removes those whose time has run out; untimed boosts leave only
 * through the Cancel methods. Each subclass puts its effect on other managers in Activate and
 * reverses it in Disable.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostManager : BaseGameManager 
{
	[System.Serializable]
	public class BoostSettings
	{
		[SerializeField]
		private BoostEffect m_effect;
		[SerializeField]
		private float m_value;
		[SerializeField]
		private float m_time;
		[SerializeField]
		private Sprite m_timerIcon;
		[SerializeField]
		private Color m_timerColor = Color.white;
		/// <summary>
		/// Only the Stealth effect passes these two flags on; the other effects ignore them.
		/// </summary>
		public bool m_pauseEngagement = true;
		public bool m_fadePlayer = true;
		
		public BoostEffect Effect
		{
			get { return m_effect; }
		}
		public float Value
		{
			get { return m_value; }
		}
		public float Time
		{
			get { return m_time; }
		}
		public Color Color
		{
			get { return m_timerColor; }
		}
		public Sprite Icon
		{
			get { return m_timerIcon; }
		}
	}
	public enum BoostEffect
	{
		HP,
		Speed,
		Stealth,
		XP,
		Friendship_XP,
		Money,
		BattleBond
	}
	
	private List<ActiveBoost> m_activeBoosts = new List<ActiveBoost>();

	public override void PreInit ()
	{
		base.PreInit ();
		// PreInit sets the pause level this manager responds to; Update does nothing while
		// m_isPaused is set.
		m_pauseLevel = PauseManager.PauseLevel.Soft;
	}
	private void Update()
	{
		if (!m_isPaused) {
			for(int i = 0;i < m_activeBoosts.Count;i++)
			{
				// Update returns true once a timed boost expires. The boost is disabled before it
				// is removed, and i is stepped back so the element that shifts into slot i is not
				// skipped.
				if(m_activeBoosts[i].Update())
				{
					m_activeBoosts[i].Disable();
					m_activeBoosts.RemoveAt(i);
					i--;
				}
			}
		}
	}
	
	public void ApplyBoost(BoostSettings settings, GameObject source)
	{
		switch(settings.Effect)
		{
		case BoostEffect.HP:
			ApplyHPBoost(settings.Value, source);
			break;
		case BoostEffect.Speed:
			ApplySpeedBoost(settings.Time, settings.Value, source, settings.Color, settings.Icon);
			break;
		case BoostEffect.Stealth:
			ApplyStealthBoost(settings.Time, source, settings.Color, settings.Icon, true, settings.m_pauseEngagement, settings.m_fadePlayer);
			break;
		case BoostEffect.XP:
			ApplyXPBoost(settings.Value, settings.Time, source, settings.Color, settings.Icon);
			break;
		case BoostEffect.Friendship_XP:
			ApplyFriendshipXPBoost(settings.Value, settings.Time, source, settings.Color, settings.Icon);
			break;
		case BoostEffect.Money:
			ApplyMoneyBoost(settings.Value, source);
			break;
		case BoostEffect.BattleBond:
			ApplyBattleBondBoost(settings.Value, source);
			break;
		}
	}
	public void ApplyHPBoost(float hp, GameObject source)
	{
		// The float value is truncated to an int percentage, so 25.9 restores 25 percent.
		ActionRecoverHealth.RestoreInfo restoreInfo = new ActionRecoverHealth.RestoreInfo(true, false, false);
		restoreInfo.m_healthPercentage = (int)hp;
		GameManager.PartyManager.RestCharacters(restoreInfo);
		GameManager.TextManager.SpawnStatRestoredText(restoreInfo, source.transform);
	}
	public void ApplySpeedBoost(float time, float value, GameObject source, Color color, Sprite icon)
	{
		ApplyTimedBoost<SpeedBoost>(time, color, icon, value);
		DoBoostText(source, UtilityTextManager.UtilityType.Boost_Speed, new object[] {time, value});
	}
	public void ApplyStealthBoost(float time, GameObject source, Color color, Sprite icon, bool withText = false, bool pauseEngagement = false, bool fadePlayer = false)
	{
		// Stealth and player stealth exclude each other, because applying either one cancels the
		// other type first.
		CancelBoost<PlayerStealthBoost> ();
		ApplyTimedBoost<StealthBoost>(time, color, icon, 0, pauseEngagement, fadePlayer);
		if(withText)
		{
			DoBoostText(source, UtilityTextManager.UtilityType.Boost_Stealth, new object[] {time});
		}
	}
	public void ApplyPlayerStealthBoost(System.Action finishedHandler)
	{
		CancelBoost<StealthBoost> ();
		// This boost is untimed, so it lasts until cancelled. Applying it again reuses the
		// existing boost and adds one more finished handler, and every registered handler runs
		// when it ends.
		PlayerStealthBoost boost = ApplyBoost<PlayerStealthBoost>();
		boost.RegisterFinishedHandler(finishedHandler);
	}
	public void ApplyPlayerHoverBoost(System.Action finishedHandler)
	{
		PlayerHoverBoost boost = ApplyBoost<PlayerHoverBoost> ();
		boost.RegisterFinishedHandler (finishedHandler);
	}
	public void ApplyXPBoost(float xpPercent, float time, GameObject source, Color color, Sprite icon)
	{
		ApplyTimedBoost<XPBoost>(time, color, icon, xpPercent);
		DoBoostText(source, UtilityTextManager.UtilityType.Boost_XP, new object[] {xpPercent, time});
	}
	public void ApplyFriendshipXPBoost(float fxpPercent, float time, GameObject source, Color color, Sprite icon)
	{
		ApplyTimedBoost<FriendshipXPBoost>(time, color, icon, fxpPercent);
		DoBoostText(source, UtilityTextManager.UtilityType.Boost_FP, new object[] {fxpPercent, time});
	}
	public void ApplyMoneyBoost(float money, GameObject source)
	{
		// Truncates in the same way as the HP boost: 12.9 adds 12 money, and the popup shows the
		// same truncated amount.
		GameManager.InventoryManager.AddMoney((int)money);
		GameManager.TextManager.PopUpText.SpawnText (source.transform, source.transform.position, Color.white, BattleDamagePrompt.MovementType.Swirl, GameManager.TextWindowManager.GetMoneyText(((int)money)), DatabaseLoader.GlobalSettings.gui.m_dalerIcon);
	}
	public void ApplyEngageBoost(float time, float distanceMultiplier, System.Action finishedHandler, Color color, Sprite icon)
	{
		// The distance multiplier becomes the boost value, which EngageBoost writes into
		// CritterViewRangeFactor.
		EngageBoost engageBoost = ApplyTimedBoost<EngageBoost> (time, color, icon, distanceMultiplier);
		engageBoost.RegisterFinishedHandler (finishedHandler);
	}
	public void ApplyBattleBondBoost(float battleBond, GameObject source)
	{
		GameManager.PartyManager.FillBattleBonds ((int)battleBond);
	}
	
	/// <summary>
	/// If a boost of type T is already running, its duration is extended through BoostTimedEffect,
	/// and the colour, icon and flags passed here go unused. Otherwise a new boost is initialised
	/// with a timer view and activated.
	/// </summary>
	private T ApplyTimedBoost<T>(float time, Color color, Sprite icon, float value = 0f, bool pauseengagement = false, bool fadeplayer = false) where T : ActiveBoost, new()
	{
		T existingBoost = GetBoost<T> ();
		if (existingBoost != null) {
			existingBoost.BoostTimedEffect (time, value);
			return existingBoost;
		} else {
			T newBoost = new T();
			newBoost.Init (time, value, color, icon, pauseengagement, fadeplayer);
			ApplyBoost (newBoost);
			return newBoost;
		}
	}
	/// <summary>
	/// This is the untimed variant. An existing boost gets BoostEffect, which does nothing in the
	/// base class, while a new one is initialised without a timer.
	/// </summary>
	private T ApplyBoost<T>(float value = 0f) where T : ActiveBoost, new()
	{
		T existingBoost = GetBoost<T> ();
		if (existingBoost != null) {
			existingBoost.BoostEffect (value);
			return existingBoost;
		} else {
			T newBoost = new T ();
			newBoost.Init (value);
			ApplyBoost (newBoost);
			return newBoost;
		}
	}
	private void CancelBoost<T>() where T: ActiveBoost
	{
		T existingBoost = GetBoost<T>();
		if(existingBoost != null)
		{
			// The boost is removed before Disable runs, so IsBoostActive checks made inside
			// Disable no longer find it.
			m_activeBoosts.Remove(existingBoost);
			existingBoost.Disable();
		}
	}
	public void CancelPlayerStealthBoost()
	{
		CancelBoost<PlayerStealthBoost> ();
	}
	public void CancelAggroBoost()
	{
		CancelBoost<EngageBoost> ();
	}
	public void CancelPlayerHoverBoost()
	{
		CancelBoost<PlayerHoverBoost> ();
	}
	/// <summary>
	/// Ends the Speed and Stealth boosts and leaves the player stealth, hover and engage boosts
	/// running.
	/// </summary>
	public void CancelPlantBoosts()
	{
		CancelBoost<SpeedBoost>();
		CancelBoost<StealthBoost>();
	}

	private void ApplyBoost(ActiveBoost boost)
	{
		boost.Activate ();
		m_activeBoosts.Add (boost);
	}
	private T GetBoost<T>() where T : ActiveBoost
	{
		for (int i = 0; i < m_activeBoosts.Count; i++) {
			// Returns the first boost that is T or derives from it, or null when none is active.
			if(m_activeBoosts[i] is T)
			{
				return m_activeBoosts[i] as T;
			}
		}
		return null;
	}

	private void DoBoostText(GameObject source, UtilityTextManager.UtilityType utilityType, params object[] args)
	{
		LocalizationInfo text = GameManager.TextManager.GetText(utilityType, args);
		GameManager.TextManager.PopUpText.SpawnText(source.transform, source.transform.position, Color.white, BattleDamagePrompt.MovementType.Swirl, text);
	}
	private bool IsBoostActive<T>() where T : ActiveBoost
	{
		return GetBoost<T> () != null;
	}

	public override void Reset ()
	{
		base.Reset ();
		// The list is cleared directly without calling Disable, so no effects are reversed and no
		// finished handlers run here.
		m_activeBoosts.Clear ();
	}
	
	/// <summary>
	/// Base for all boosts. A timed boost counts m_timer up by Time.deltaTime until it reaches
	/// m_activeTime, while an untimed one never expires on its own.
	/// </summary>
	private class ActiveBoost {
		private bool m_timedBoost;
		private float m_activeTime;
		private float m_timer;
		protected bool m_pauseEngagement;
		protected bool m_fadePlayer;
		protected float m_value;
		private System.Action m_finished;
		private TimerView m_timerView;

		public void RegisterFinishedHandler(System.Action finishedHandler)
		{
			m_finished += finishedHandler;
		}
		public void Init(float value)
		{
			m_value = value;
			m_timedBoost = false;
		}
		public void Init(float activeTime, float value, Color color, Sprite icon, bool pauseEngagement, bool fadeplayer)
		{
			m_value = value;
			m_timedBoost = true;
			m_activeTime = activeTime;
			m_timerView = new TimerView(color, icon);
			m_pauseEngagement = pauseEngagement;
			m_fadePlayer = fadeplayer;
		}
		public virtual void BoostEffect(float value)
		{

		}
		/// <summary>
		/// Extends the total duration without resetting the elapsed timer. For example, a 10 s
		/// boost that is 4 s in and gets 10 s more has m_activeTime 20 and 16 s left.
		/// </summary>
		public virtual void BoostTimedEffect(float time, float value = 0f)
		{
			m_activeTime += time;
		}
		public virtual void Activate()
		{

		}
		public virtual bool Update()
		{
			if(m_timedBoost)
			{
				m_timer += Time.deltaTime;
				if(m_timerView != null)
				{
					// Feeds the elapsed fraction to the timer view; 3 s of 12 s gives 0.25.
					m_timerView.Update(m_timer / m_activeTime);
				}
				if(m_timer >= m_activeTime)
				{
					if(m_timerView != null)
					{
						m_timerView.EndTimer();
					}
					return true;
				}
			}
			return false;
		}
		public virtual void Disable()
		{
			if(m_timerView != null)
			{
				m_timerView.EndTimer();
			}
			// Handlers run after the timer view has ended, on both the expiry path and the cancel
			// path.
			if(m_finished != null)
			{
				m_finished();
			}
		}
	}
	private class SpeedBoost : ActiveBoost {
		/// <summary>
		/// Extending a speed boost calls Activate again, which re-applies the stored m_value to the
		/// player speed modifier.
		/// </summary>
		public override void BoostTimedEffect (float time, float multiplier)
		{
			base.BoostTimedEffect (time, multiplier);
			Activate ();
		}
		public override void Activate ()
		{
			GameManager.PlayerManager.SetSpeedModifier(m_value);
		}
		public override void Disable ()
		{
			// Hover also sets the speed modifier to 1.5, so while hover is still active that value
			// is restored instead of the neutral 1.
			if(GameManager.BoostManager.IsBoostActive<PlayerHoverBoost>())
			{
				GameManager.PlayerManager.SetSpeedModifier(1.5f);
			}
			else
			{
				GameManager.PlayerManager.SetSpeedModifier(1);
			}
			base.Disable ();
		}
	}
	private class StealthBoost : ActiveBoost {
		public override void Activate ()
		{
			GameManager.EngageManager.FleePause(m_pauseEngagement, m_fadePlayer);
		}
		public override void Disable ()
		{
			GameManager.EngageManager.EndFleePause(m_fadePlayer);
			base.Disable ();
		}
	}
	private class PlayerStealthBoost : ActiveBoost {
		public override void Activate ()
		{
			// Either a battle beginning or being engaged cancels this boost through the manager,
			// which removes it and runs Disable.
			GameManager.BattleManager.m_onBattleBegin += BeingEngaged;
			GameManager.EngageManager.m_onBeingEngaged += BeingEngaged;
			// Critter view range shrinks to a quarter of normal while this stealth is active.
			GameManager.EngageManager.CritterViewRangeFactor = 0.25f;
			GameManager.PlayerManager.SetStealthWalk(true);
		}
		private void BeingEngaged()
		{
			GameManager.BoostManager.CancelBoost<PlayerStealthBoost>();
		}
		public override void Disable ()
		{
			// Unsubscribes both handlers added in Activate, so they do not outlive the boost.
			GameManager.BattleManager.m_onBattleBegin -= BeingEngaged;
			GameManager.EngageManager.m_onBeingEngaged -= BeingEngaged;
			GameManager.PlayerManager.SetStealthWalk(false);
			GameManager.EngageManager.ResetCritterViewRangeModification();
			base.Disable ();
		}
	}
	private class PlayerHoverBoost : ActiveBoost {
		public override void Activate ()
		{
			GameManager.PlayerManager.SetSpeedModifier(1.5f);
			GameManager.PlayerManager.SetHoverMode(true);
		}
		private void BeingEngaged()
		{
			GameManager.BoostManager.CancelBoost<PlayerHoverBoost>();
		}
		public override void Disable ()
		{
			// The modifier is left alone while a SpeedBoost is active, so that boost's value
			// survives the end of hover.
			if(!GameManager.BoostManager.IsBoostActive<SpeedBoost>())
			{
				GameManager.PlayerManager.SetSpeedModifier(1);
			}
			GameManager.PlayerManager.SetHoverMode(false);
			base.Disable ();
		}
	}
	private class XPBoost : ActiveBoost {
		public override void BoostTimedEffect (float time, float percentage)
		{
			base.BoostTimedEffect (time, percentage);
			Activate ();
		}
		public override void Activate ()
		{
			GameManager.BattleManager.SetXPMultiplier (m_value);
		}
		public override void Disable ()
		{
			GameManager.BattleManager.SetXPMultiplier (0);
			base.Disable ();
		}
	}
	private class FriendshipXPBoost : ActiveBoost {
		public override void BoostTimedEffect (float time, float percentage)
		{
			base.BoostTimedEffect (time, percentage);
			Activate ();
		}
		public override void Activate ()
		{
			GameManager.BattleManager.SetFXPMultiplier (m_value);
		}
		public override void Disable ()
		{
			GameManager.BattleManager.SetFXPMultiplier (1);
			base.Disable ();
		}
	}
	private class EngageBoost : ActiveBoost {
		public override void BoostTimedEffect (float time, float distanceMultiplier)
		{
			base.BoostTimedEffect (time, distanceMultiplier);
			Activate ();
		}
		public override void Activate ()
		{
			// Any completed battle cancels this boost, and Disable then unsubscribes the handler
			// and resets the critter view range.
			GameManager.BattleManager.m_onAnyBattleCompletedEvent += BattleCompleted;
			GameManager.EngageManager.CritterViewRangeFactor = m_value;
			GameManager.EngageManager.SetTargetForCritters();
		}
		private void BattleCompleted(BattleResult result)
		{
			GameManager.BoostManager.CancelBoost<EngageBoost> ();
		}
		public override void Disable ()
		{
			GameManager.BattleManager.m_onAnyBattleCompletedEvent -= BattleCompleted;
			GameManager.EngageManager.ResetCritterViewRangeModification();
			base.Disable ();
		}
	}
}
