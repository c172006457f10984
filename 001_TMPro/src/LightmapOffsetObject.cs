/*
 * Shifts the object by m_lightmapOffset in its local axes when baking starts, and shifts it back
 * by the same amount when baking finishes.
 */
using UnityEngine;

public class LightmapOffsetObject : LightmappingActionObject 
{
	[SerializeField]
	private Vector3 m_lightmapOffset = new Vector3(0f, 500f, 0f);
	
	public override void LightmapStarted()
	{
		this.transform.Translate(m_lightmapOffset);
	}
	
	public override void LightmapFinished()
	{
		this.transform.Translate(-m_lightmapOffset);
	}
}
