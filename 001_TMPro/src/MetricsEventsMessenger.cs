/// <summary>
/// Forwards game events to a BaseMetricsManager that this class creates itself. Each override calls
/// the matching metrics method with the same arguments and then the base hook. Every base hook
/// except ZoneEntered is overridden this way, so zone events reach only the empty base method. Each
/// instance owns its own metrics manager, kept in a private field.
/// </summary>
public class MetricsEventsMessenger : BaseGameEventsMessenger
{
	/// <summary>
	/// Set only in the constructor and never reassigned in this class, so it is non-null for every
	/// forwarded call.
	/// </summary>
	private BaseMetricsManager m_metrics;

	public MetricsEventsMessenger()
	{
		m_metrics = new BaseMetricsManager();
	}

	/// <summary>
	/// Metrics run first. If the metrics call throws, the base hook for that event is not reached.
	/// </summary>
	public override void SetPresence(string presenceID)
	{
		m_metrics.SetPresence(presenceID);

		base.SetPresence(presenceID);
	}

	public override void LevelLoaded(int levelID)
	{
		m_metrics.LevelLoaded(levelID);

		base.LevelLoaded(levelID);
	}

	/// <summary>
	/// Each BattleStarted overload forwards to the metrics overload that takes the same setup type.
	/// </summary>
	public override void BattleStarted(PartySetup setup)
	{
		m_metrics.BattleStarted(setup);

		base.BattleStarted(setup);
	}

	public override void BattleStarted(EngageManager.EngageSetup setup)
	{
		m_metrics.BattleStarted(setup);

		base.BattleStarted(setup);
	}

	public override void GameProgress(float progress)
	{
		m_metrics.GameProgress(progress);

		base.GameProgress(progress);
	}

	public override void MoneyAdded(int added)
	{
		m_metrics.MoneyAdded(added);

		base.MoneyAdded(added);
	}

	public override void MoneyTotal(int total)
	{
		m_metrics.MoneyTotal(total);

		base.MoneyTotal(total);
	}

	public override void ItemsAdded(int added)
	{
		m_metrics.ItemsAdded(added);

		base.ItemsAdded(added);
	}

	public override void ItemsTotal(int total)
	{
		m_metrics.ItemsTotal(total);

		base.ItemsTotal(total);
	}

	public override void XPAdded(int added)
	{
		m_metrics.XPAdded(added);

		base.XPAdded(added);
	}

	public override void XPTotal(int total)
	{
		m_metrics.XPTotal(total);

		base.XPTotal(total);
	}

	public override void FPAdded(int added)
	{
		m_metrics.FPAdded(added);

		base.FPAdded(added);
	}

	public override void FPTotal(int total)
	{
		m_metrics.FPTotal(total);

		base.FPTotal(total);
	}

	public override void BattleVictory()
	{
		m_metrics.BattleVictory();

		base.BattleVictory();
	}

	public override void BattleVictoryTotal(int total)
	{
		m_metrics.BattleVictoryTotal(total);

		base.BattleVictoryTotal(total);
	}

	public override void BattleDefeated()
	{
		m_metrics.BattleDefeated();

		base.BattleDefeated();
	}

	public override void BattleDefeatedTotal(int total)
	{
		m_metrics.BattleDefeatedTotal(total);

		base.BattleDefeatedTotal(total);
	}

	public override void BattleDraw()
	{
		m_metrics.BattleDraw();

		base.BattleDraw();
	}

	public override void BattleDrawTotal(int total)
	{
		m_metrics.BattleDrawTotal(total);

		base.BattleDrawTotal(total);
	}

	public override void DamageDealt(int added)
	{
		m_metrics.DamageDealt(added);

		base.DamageDealt(added);
	}

	public override void DamageDealtTotal(int total)
	{
		m_metrics.DamageDealtTotal(total);

		base.DamageDealtTotal(total);
	}

	/// <summary>
	/// Combat time is forwarded unchanged as a float.
	/// </summary>
	public override void CombatTime(float added)
	{
		m_metrics.CombatTime(added);

		base.CombatTime(added);
	}

	public override void CombatTimeTotal(float total)
	{
		m_metrics.CombatTimeTotal(total);

		base.CombatTimeTotal(total);
	}

	public override void PlayerDeath()
	{
		m_metrics.PlayerDeath();

		base.PlayerDeath();
	}

	public override void PlayerDeathsTotal(int total)
	{
		m_metrics.PlayerDeathsTotal(total);

		base.PlayerDeathsTotal(total);
	}

	public override void EnemyKilled()
	{
		m_metrics.EnemyKilled();

		base.EnemyKilled();
	}

	public override void EnemiesKilledTotal(int total)
	{
		m_metrics.EnemiesKilledTotal(total);

		base.EnemiesKilledTotal(total);
	}

	public override void MoneyStolen(int added)
	{
		m_metrics.MoneyStolen(added);

		base.MoneyStolen(added);
	}

	public override void MoneyStolenTotal(int total)
	{
		m_metrics.MoneyStolenTotal(total);

		base.MoneyStolenTotal(total);
	}

	public override void ItemsStolen(int added)
	{
		m_metrics.ItemsStolen(added);

		base.ItemsStolen(added);
	}

	public override void ItemsStolenTotal(int total)
	{
		m_metrics.ItemsStolenTotal(total);

		base.ItemsStolenTotal(total);
	}

	public override void FruitsHarvested(int added)
	{
		m_metrics.FruitsHarvested(added);

		base.FruitsHarvested(added);
	}

	/// <summary>
	/// Unlike the log messenger, this passes on both added and total.
	/// </summary>
	public override void FruitsHarvestedTotal(int added, int total)
	{
		m_metrics.FruitsHarvestedTotal(added, total);

		base.FruitsHarvestedTotal(added, total);
	}

	public override void ChestOpened()
	{
		m_metrics.ChestOpened();

		base.ChestOpened();
	}

	public override void ChestOpenedTotal(int total)
	{
		m_metrics.ChestOpenedTotal(total);

		base.ChestOpenedTotal(total);
	}

	public override void StoryAchievementUnlocked(AchievementsManager.StoryAchievement storyAchievement)
	{
		m_metrics.StoryAchievementUnlocked(storyAchievement);

		base.StoryAchievementUnlocked(storyAchievement);
	}

	/// <summary>
	/// The achievement id and its progress are forwarded unchanged, in the same order.
	/// </summary>
	public override void UpdateProgressAchievement(AchievementsManager.ProgressAchievement progressAchievement, float progress)
	{
		m_metrics.UpdateProgressAchievement(progressAchievement, progress);

		base.UpdateProgressAchievement(progressAchievement, progress);
	}
	
	/// <summary>
	/// Count and progress are forwarded together, matching the single base hook.
	/// </summary>
	public override void GhostsDefeated(int ghostsDefeated, float progress)
	{
		m_metrics.GhostsDefeated (ghostsDefeated, progress);
		
		base.GhostsDefeated (ghostsDefeated, progress);
	}
}
