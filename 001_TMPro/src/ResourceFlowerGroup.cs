/*
 * Describes one flower type a zone may spawn and picks between several of them by weight. A group
 * is valid while Active is set and its requirement is met. SetSpawned clears Active only for
 * one-shot groups. GetGroup draws from the valid groups in proportion to their weights, or treats
 * a lone group's weight as a percentage chance.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ResourceFlowerGroup
{
	[SerializeField] private ActionRequirement m_requirement;
	[SerializeField, Database("Harvesting/Flowers/")] private int m_flowerID;
	[SerializeField] private bool m_oneShot;
	[SerializeField] private bool m_orientToSpawner;
	[SerializeField, Range(0, 100)] private int m_spawnWeight = 100;

	private bool m_active = true;

	public ActionRequirement Requirement { get { return m_requirement; } }
	public int FlowerID { get { return m_flowerID; } }
	public int SpawnWeight { get { return m_spawnWeight; } }
	public bool OneShot { get { return m_oneShot; } }
	public bool Active { get { return m_active; } set { m_active = value; } }
	public bool OrientToSpawner { get { return m_orientToSpawner; } }

	public bool IsValid { get { return (m_active && m_requirement.IsRequirementMet()); } }

	public void SetSpawned()
	{
		if (m_oneShot)
		{
			m_active = false;
		}
	}

	public static ResourceFlowerGroup GetGroup(ResourceFlowerGroup[] groups)
	{
		// With several groups, invalid ones are filtered out first, so they take no share of the
		// weight.
		if (groups.Length > 1)
		{
			List<ResourceFlowerGroup> validGroups = new List<ResourceFlowerGroup>();
			for (int index = 0; index < groups.Length; index++)
			{
				if (groups[index].IsValid)
				{
					validGroups.Add(groups[index]);
				}
			}

			int totalWeightSum = 0;
			for (int index = 0; index < validGroups.Count; index++)
			{
				totalWeightSum += validGroups[index].SpawnWeight;
			}
			// The upper bound is exclusive. With weights 30 and 70, randomValue is 0 to 99; the
			// running sum 30 >= randomValue picks the first group for values 0 to 30, and the
			// second for 31 to 99.
			int randomValue = Random.Range(0, totalWeightSum);

			int weightSum = 0;
			for (int index = 0; index < validGroups.Count; index++)
			{
				weightSum += validGroups[index].SpawnWeight;
				if (weightSum >= randomValue)
				{
					return validGroups[index];
				}
			}

			if (validGroups.Count > 0)
			{
				return validGroups[0];
			}
		}
		else if (groups.Length == 1)
		{
			ResourceFlowerGroup flowerGroup = groups[0];
			// A weight of 0 skips the roll. Otherwise Random.Range(0, 100) gives 0 to 99, so a
			// weight of 50 passes for 51 of the 100 values and a weight of 100 always passes.
			if (flowerGroup.m_spawnWeight == 0 || Random.Range(0, 100) <= flowerGroup.m_spawnWeight)
			{
				if (flowerGroup.IsValid)
				{
					return flowerGroup;
				}
			}
		}

		return null;
	}
}
