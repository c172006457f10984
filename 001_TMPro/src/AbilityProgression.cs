/*
 * Serializable pair linking an ability ID to a text ID.
 */
using System;

[Serializable]
public class AbilityProgression
{
	public int abilityID;
	public int textID;
}
