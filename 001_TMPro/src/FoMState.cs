/*
 * Asset type that adds only a free-text description to BaseAsset.
 */
using UnityEngine;

public class FoMState : BaseAsset 
{
	public string description;
}
