/*
 * Asset with a description, an apValue defaulting to 1 and a maxLevel defaulting to 3.
 */
using UnityEngine;

public class BaseAbilityInfo : BaseAsset
{
	public string description;

	public int apValue = 1;
	public int maxLevel = 3;


	public BaseAbilityInfo()
	{

	}
}
