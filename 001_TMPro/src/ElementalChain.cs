/*
 * Asset pairing a list of chain IDs with an AbilityComponent.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElementalChain : BaseAsset
{
	public List<int> m_chainList = new List<int>();

	public AbilityComponent m_chainComponent = new AbilityComponent();
}
