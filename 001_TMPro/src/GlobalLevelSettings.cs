/// <summary>
/// Serializable maps from level IDs and arena IDs to build indices. They are filled through the
/// setters and emptied together by Clear. The getters return -1 for an unknown ID.
/// </summary>
[System.Serializable]
public class GlobalLevelSettings
{
	[System.Serializable]
	class LevelBuildIndices : UDictionary<int, int>
	{
	}
	[UnityEngine.SerializeField]
	LevelBuildIndices			m_levelIndices;
	[UnityEngine.SerializeField]
	LevelBuildIndices			m_arenaIndices;

	public void Clear()
	{
		m_levelIndices.Clear();
		m_arenaIndices.Clear();
	}
	public void SetLevelIndex(int level, int index) { m_levelIndices[level] = index; }
	public void SetArenaIndex(int arena, int index) { m_arenaIndices[arena] = index; }
	public int GetLevelIndex(int levelID)
	{
		int index = -1;
		if (m_levelIndices.TryGetValue(levelID, out index))
			return index;
		return -1;
	}
	/// <summary>
	/// Unlike GetLevelIndex, this tells an ID stored with index -1 apart from one that is missing.
	/// </summary>
	public bool LevelExists(int levelID) { return m_levelIndices.ContainsKey(levelID); }

	public int GetArenaIndex(int arenaID)
	{
		int index = -1;
		if (m_arenaIndices.TryGetValue(arenaID, out index))
			return index;
		return -1;
	}
	public bool ArenaExists(int arenaID) { return m_arenaIndices.ContainsKey(arenaID); }
}
