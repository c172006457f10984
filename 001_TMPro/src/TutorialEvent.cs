/*
 * Tutorial asset whose only added data is the prefab to show.
 */
using UnityEngine;

public class TutorialEvent : BaseAsset
{
	public GameObject m_tutorialPrefab;
}
