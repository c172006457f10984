/*
 * Declares the game event hooks that messengers receive. Each hook is a virtual method with an
 * empty body, so a subclass overrides only the events it handles and calls to the rest do nothing.
 * Most events come in pairs: one reports a single occurrence or delta, such as MoneyAdded or
 * BattleVictory, and its Total partner reports the running figure. Battle start has two overloads,
 * one for each setup type.
 */
using UnityEngine;

public class BaseGameEventsMessenger
{
	public BaseGameEventsMessenger()
	{
	}

	public virtual void LevelLoaded(int levelID)
	{
	}

	public virtual void ZoneEntered(int zoneID)
	{
	}

	public virtual void SetPresence(string presenceID)
	{
	}

	public virtual void BattleStarted(PartySetup setup)
	{
	}

	public virtual void BattleStarted(EngageManager.EngageSetup setup)
	{
	}

	public virtual void GameProgress(float progress)
	{
	}

	public virtual void MoneyAdded(int added)
	{
	}

	public virtual void MoneyTotal(int total)
	{
	}

	public virtual void ItemsAdded(int added)
	{
	}

	public virtual void ItemsTotal(int total)
	{
	}

	public virtual void XPAdded(int added)
	{
	}

	public virtual void XPTotal(int total)
	{
	}

	public virtual void FPAdded(int added)
	{
	}

	public virtual void FPTotal(int total)
	{
	}

	public virtual void BattleVictory()
	{
	}

	public virtual void BattleVictoryTotal(int total)
	{
	}

	public virtual void BattleDefeated()
	{
	}

	public virtual void BattleDefeatedTotal(int total)
	{
	}

	public virtual void BattleDraw()
	{
	}

	public virtual void BattleDrawTotal(int total)
	{
	}

	public virtual void DamageDealt(int added)
	{
	}

	public virtual void DamageDealtTotal(int total)
	{
	}

	public virtual void CombatTime(float added)
	{
	}

	public virtual void CombatTimeTotal(float total)
	{
	}

	public virtual void PlayerDeath()
	{
	}

	public virtual void PlayerDeathsTotal(int total)
	{
	}

	public virtual void EnemyKilled()
	{
	}

	public virtual void EnemiesKilledTotal(int total)
	{
	}

	public virtual void MoneyStolen(int added)
	{
	}

	public virtual void MoneyStolenTotal(int total)
	{
	}

	public virtual void ItemsStolen(int added)
	{
	}

	public virtual void ItemsStolenTotal(int total)
	{
	}

	public virtual void FruitsHarvested(int added)
	{
	}

	/// <summary>
	/// This is the only Total hook that receives both the delta and the new total.
	/// </summary>
	public virtual void FruitsHarvestedTotal(int added, int total)
	{
	}

	public virtual void ChestOpened()
	{
	}

	public virtual void ChestOpenedTotal(int total)
	{
	}

	public virtual void StoryAchievementUnlocked(AchievementsManager.StoryAchievement storyAchievement)
	{
	}

	public virtual void UpdateProgressAchievement(AchievementsManager.ProgressAchievement progressAchievement, float progress)
	{
	}
	
	/// <summary>
	/// Carries a count together with a progress value in one call, instead of a separate Total
	/// hook.
	/// </summary>
	public virtual void GhostsDefeated(int ghostsDefeated, float progress)
	{
	}
}
