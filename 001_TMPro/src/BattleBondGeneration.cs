/*
 * Serializable settings: a generation type, a value, and an apply-on-self flag that defaults to
 * true.
 */
using UnityEngine;
using System;

[Serializable]
public class BattleBondGeneration
{
	public enum GenerationType
	{
		None,
		Fixed,
		BasedOnSuccess
	}

	public GenerationType m_generationType;
	public int m_generationValue;
	public bool m_applyOnSelf = true;
}
