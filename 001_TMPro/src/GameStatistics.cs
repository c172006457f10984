/*
 * Keeps a kill count that starts at zero and grows by one per RegisterKill.
 */
using UnityEngine;

public class GameStatistics 
{
	public int m_kills{ get; private set; }

	public GameStatistics()
	{
		m_kills = 0;
	}

	public GameStatistics(StatisticsSave save)
	{
	}

	public void RegisterKill()
	{
		m_kills++;
	}
}
