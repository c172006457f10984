/*
 * When spawned at, remembers the previous level connection as its destination and saves it, and
 * prefers it over the base connection. The location persists as [level, port] states.
 */
using UnityEngine;

public class WarpGateLevelConnector : VolumeLevelConnector 
{
	LevelConnection m_warpLocation = null;
	
	public override void SpawnedAt ()
	{
		base.SpawnedAt ();

		m_warpLocation = GameManager.LevelManager.PreviousLevelConnection();
		SaveState();
	}

	protected override LevelConnection GetLevelConnection ()
	{
		LevelConnection locationCoord = m_warpLocation;
		if (locationCoord == null)
			locationCoord = base.GetLevelConnection();

		return locationCoord;
	}

	/// <summary>
	/// Returns null when no location is remembered.
	/// </summary>
	protected override int[] GetStates ()
	{
		if (m_warpLocation != null)
		{
			int[] states = new int[2];
			states[0] = m_warpLocation.info.level;
			states[1] = m_warpLocation.connectToPort;
			return states;
		}
		return null;
	}

	public override void LoadState ()
	{
		base.LoadState ();

		int[] states = GameManager.InteractiveObjectManager.RequestObjectStates(ID);
		if (states != null)
		{
			// Rebuilt as a Level-type ID, e.g. saved {5, 2} gives level 5, port 2.
			m_warpLocation = new LevelConnection(states[0], states[1]);
		}
	}
}
