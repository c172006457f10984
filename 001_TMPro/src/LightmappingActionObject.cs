/*
 * Base for components whose LightmapFinished reverts what LightmapStarted changed.
 */
using UnityEngine;

public abstract class LightmappingActionObject : MonoBehaviour
{
	public abstract void LightmapStarted();
	public abstract void LightmapFinished();
}
