/*
 * Serializable pair of a counting switch and a maximum count.
 */
using System;

[Serializable]
public class AbilityCounter
{
	public bool m_doCount;
	public int m_maximumCount;
}
