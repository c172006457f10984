/// <summary>
/// Turns each game event into one line of text and passes it to Output. Level and zone ids are
/// first resolved through DatabaseLoader to asset names, and no text is produced when the lookup
/// result tests false. Both BattleStarted overloads produce no text; every other hook is formatted
/// as a label followed by its values.
/// </summary>
public class LogGameEventsMessenger : BaseGameEventsMessenger
{
	public LogGameEventsMessenger()
	{
	}

	public override void SetPresence(string presenceID)
	{
		Output("Setting Presence: "+presenceID);
	}

	public override void LevelLoaded(int levelID)
	{
		// The if (level) check relies on the asset type's conversion to bool, so a failed lookup
		// is skipped silently.
		LevelInfo level = DatabaseLoader.Levels.GetAsset(levelID);

		if (level)
		{
			Output("Level Loaded: "+level.Name);
		}
	}

	public override void ZoneEntered(int zoneID)
	{
		// Zones follow the same lookup-then-test pattern as levels.
		DatabaseZone zone = DatabaseLoader.Zones.GetAsset(zoneID);

		if (zone)
		{
			Output("Zone Entered: "+zone.Name);
		}
	}

	public override void BattleStarted(PartySetup setup)
	{
	}

	public override void BattleStarted(EngageManager.EngageSetup setup)
	{
	}

	/// <summary>
	/// Floats are concatenated with the default ToString, so the output follows the current
	/// culture's number format.
	/// </summary>
	public override void GameProgress(float progress)
	{
		Output("Game Progress: "+progress);
	}

	public override void MoneyAdded(int added)
	{
		Output("Money Added: "+added);
	}

	public override void MoneyTotal(int total)
	{
		Output("Total Money: "+total);
	}

	public override void ItemsAdded(int added)
	{
		Output("Items Added: "+added);
	}

	public override void ItemsTotal(int total)
	{
		Output("Items Total: "+total);
	}

	public override void XPAdded(int added)
	{
		Output("XP Added: "+added);
	}

	public override void XPTotal(int total)
	{
		Output("XP Total: "+total);
	}

	public override void FPAdded(int added)
	{
		Output("FP Added: "+added);
	}

	public override void FPTotal(int total)
	{
		Output("FP Total: "+total);
	}

	public override void BattleVictory()
	{
		Output("Battle Victory");
	}

	public override void BattleVictoryTotal(int total)
	{
		Output("Total Victories: "+total);
	}

	public override void BattleDefeated()
	{
		Output("Battle Defeated");
	}

	public override void BattleDefeatedTotal(int total)
	{
		Output("Total Defeats: "+total);
	}

	public override void BattleDraw()
	{
		Output("Battle Draw");
	}

	public override void BattleDrawTotal(int total)
	{
		Output("Total Draws: "+total);
	}

	public override void DamageDealt(int added)
	{
		Output("Damage Dealt: "+added);
	}

	public override void DamageDealtTotal(int total)
	{
		Output("Total Damage Dealt: "+total);
	}

	public override void CombatTime(float added)
	{
		Output("Combat Time: "+added);
	}

	public override void CombatTimeTotal(float total)
	{
		Output("Total Combat Time: "+total);
	}

	public override void PlayerDeath()
	{
		Output("Player Killed");
	}

	public override void PlayerDeathsTotal(int total)
	{
		Output("Total Player Deaths: "+total);
	}

	public override void EnemyKilled()
	{
		Output("Enemy Killed");
	}

	public override void EnemiesKilledTotal(int total)
	{
		Output("Total Enemies Killed: "+total);
	}

	public override void MoneyStolen(int added)
	{
		Output("Money Stolen: "+added);
	}

	public override void MoneyStolenTotal(int total)
	{
		Output("Total Money Stolen: "+total);
	}

	public override void ItemsStolen(int added)
	{
		Output("Items Stolen: "+added);
	}

	public override void ItemsStolenTotal(int total)
	{
		Output("Total Items Stolen: "+total);
	}

	public override void FruitsHarvested(int added)
	{
		Output("Fruits Harvested: "+added);
	}

	/// <summary>
	/// Only total appears in the message; added is not used.
	/// </summary>
	public override void FruitsHarvestedTotal(int added, int total)
	{
		Output("Total Fruits Harvested: "+total);
	}

	public override void ChestOpened()
	{
		Output("Chest Opened");
	}

	public override void ChestOpenedTotal(int total)
	{
		Output("Total Chests Opened: "+total);
	}

	/// <summary>
	/// String concatenation prints the enum value by its name.
	/// </summary>
	public override void StoryAchievementUnlocked(AchievementsManager.StoryAchievement storyAchievement)
	{
		Output("Story Achievement Unlocked: "+storyAchievement);
	}

	public override void UpdateProgressAchievement(AchievementsManager.ProgressAchievement progressAchievement, float progress)
	{
		// The achievement name and progress are separated by two spaces, and GhostsDefeated below
		// uses the same layout.
		Output("Progress Achievement Updated: "+progressAchievement+"  "+progress);
	}
	
	public override void GhostsDefeated(int ghostsDefeated, float progress)
	{
		Output("Ghosts Defeated: "+ghostsDefeated+"  "+progress);
	}

	/// <summary>
	/// Every override sends its message here, so changing where log lines go only requires changing
	/// this method.
	/// </summary>
	private void Output(string output)
	{
	}
}
