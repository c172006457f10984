/*
 * Sits on top of BaseGameEventsMessenger and overrides a set of game event hooks: level load,
 * battle start and outcome, money, items, XP, FP, damage, combat time, deaths, kills, theft,
 * harvests, chests, achievements and ghosts. Each override only calls the base version with the
 * same arguments, so behaviour matches the base class. Most hooks come in pairs: one reports a
 * single occurrence or increment, and its Total partner reports the running value.
 */
using UnityEngine;

public class BaseMetricsManager : BaseGameEventsMessenger {
	
	public override void LevelLoaded(int levelID)
	{
		base.LevelLoaded(levelID);
	}
	
	/// <summary>
	/// There are two BattleStarted overloads, one taking a PartySetup and one taking an
	/// EngageManager.EngageSetup, and each forwards to the base overload with the same signature.
	/// </summary>
	public override void BattleStarted(PartySetup setup)
	{
		base.BattleStarted(setup);
	}
	
	public override void BattleStarted(EngageManager.EngageSetup setup)
	{
		base.BattleStarted(setup);
	}
	
	public override void GameProgress(float progress) 
	{
		base.GameProgress(progress);
	}

	public override void MoneyAdded(int added)
	{
		base.MoneyAdded(added);
	}
	public override void MoneyTotal(int total)
	{
		base.MoneyTotal(total);
	}

	public override void ItemsAdded(int added)
	{
		base.ItemsAdded(added);
	}
	public override void ItemsTotal(int total)
	{
		base.ItemsTotal(total);
	}

	public override void XPAdded(int added)
	{
		base.XPAdded(added);
	}
	public override void XPTotal(int total)
	{
		base.XPTotal(total);
	}

	public override void FPAdded(int added)
	{
		base.FPAdded(added);
	}
	public override void FPTotal(int total)
	{
		base.FPTotal(total);
	}

	public override void BattleVictory()
	{
		base.BattleVictory();
	}
	public override void BattleVictoryTotal(int total)
	{
		base.BattleVictoryTotal(total);
	}

	public override void BattleDefeated()
	{
		base.BattleDefeated();
	}
	public override void BattleDefeatedTotal(int total)
	{
		base.BattleDefeatedTotal(total);
	}
	public override void BattleDraw()
	{
		base.BattleDraw();
	}
	public override void BattleDrawTotal(int total)
	{
		base.BattleDrawTotal(total);
	}

	public override void DamageDealt(int added)
	{
		base.DamageDealt(added);
	}
	public override void DamageDealtTotal(int total)
	{
		base.DamageDealtTotal(total);
	}

	public override void CombatTime(float added)
	{
		base.CombatTime(added);
	}
	public override void CombatTimeTotal(float total)
	{
		base.CombatTimeTotal(total);
	}

	public override void PlayerDeath()
	{
		base.PlayerDeath();
	}
	public override void PlayerDeathsTotal(int total)
	{
		base.PlayerDeathsTotal(total);
	}
	public override void EnemyKilled()
	{
		base.EnemyKilled();
	}
	public override void EnemiesKilledTotal(int total)
	{
		base.EnemiesKilledTotal(total);
	}

	public override void MoneyStolen(int added)
	{
		base.MoneyStolen(added);
	}
	public override void MoneyStolenTotal(int total)
	{
		base.MoneyStolenTotal(total);
	}
	public override void ItemsStolen(int added)
	{
		base.ItemsStolen(added);
	}
	public override void ItemsStolenTotal(int total)
	{
		base.ItemsStolenTotal(total);
	}

	public override void FruitsHarvested(int added)
	{
		base.FruitsHarvested(added);
	}
	/// <summary>
	/// Unlike the other Total hooks, this one receives both the increment and the running total,
	/// and passes both on unchanged.
	/// </summary>
	public override void FruitsHarvestedTotal(int added, int total)
	{
		base.FruitsHarvestedTotal(added, total);
	}
	public override void ChestOpened()
	{
		base.ChestOpened();
	}
	public override void ChestOpenedTotal(int total)
	{
		base.ChestOpenedTotal(total);
	}
	public override void StoryAchievementUnlocked(AchievementsManager.StoryAchievement storyAchievement)
	{
		base.StoryAchievementUnlocked(storyAchievement);
	}
	/// <summary>
	/// The achievement hooks forward the achievement value as given; for progress achievements the
	/// float progress is also passed through untouched.
	/// </summary>
	public override void UpdateProgressAchievement(AchievementsManager.ProgressAchievement progressAchievement, float progress)
	{
		base.UpdateProgressAchievement(progressAchievement, progress);
	}

	/// <summary>
	/// Pairs a defeated count with a float progress value, and both are forwarded exactly as
	/// received.
	/// </summary>
	public override void GhostsDefeated(int ghostsDefeated, float progress)
	{
		base.GhostsDefeated(ghostsDefeated, progress);
	}
}
