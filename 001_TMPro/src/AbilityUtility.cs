/*
 * Serializable utility flags: a scan switch and learn settings, whose list pairs character IDs
 * with rune IDs.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AbilityUtility
{
	public bool m_scan;
	public LearnInfo m_learnInfo = new LearnInfo();
}

[Serializable]
public class LearnInfo
{
	public bool m_learn;
	public BattlePromptSelection m_learnMessage;
	public List<LearnRune> m_learnList = new List<LearnRune>();
}

[Serializable]
public class LearnRune
{
	public int m_characterID;
	public int m_runeID;
}
