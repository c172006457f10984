/*
 * Swaps renderer shadow-casting modes around a lightmap bake. LightmapStarted applies
 * m_bakingSettings and LightmapFinished applies m_defaultSettings, but only to renderers whose
 * layer passes BitmaskHelper.IsSet against m_layer. With m_includeChildren set, renderers on this
 * object and on its active children are covered; otherwise only this object's own renderer is.
 */
using UnityEngine;

using UnityEngine.Rendering;

public class LightmapShadowObject : LightmappingActionObject 
{
	[SerializeField]
	private bool m_includeChildren = false;
	
	[SerializeField]
	private LayerMask m_layer;
	
	[SerializeField]
	private ShadowCastingMode m_bakingSettings;
	
	[SerializeField]
	private ShadowCastingMode m_defaultSettings;
	
	public override void LightmapStarted()
	{
		if(m_includeChildren == true)
		{
			Renderer[] renderers = this.GetComponentsInChildren<Renderer>();
			for(int i = 0; i < renderers.Length; ++i )
			{
				if(BitmaskHelper.IsSet(m_layer.value, renderers[i].gameObject.layer) )
				{
					renderers[i].shadowCastingMode = m_bakingSettings;
				}
			}
		}
		else
		{
			Renderer renderer = this.GetComponent<Renderer>();
			// The Renderer's bool conversion skips objects that have no Renderer.
			if(renderer && BitmaskHelper.IsSet(m_layer.value, renderer.gameObject.layer) )
			{
				renderer.shadowCastingMode = m_bakingSettings;
			}
		}
	}
	
	public override void LightmapFinished()
	{
		if(m_includeChildren == true)
		{
			Renderer[] renderers = this.GetComponentsInChildren<Renderer>();
			for(int i = 0; i < renderers.Length; ++i )
			{
				if(BitmaskHelper.IsSet(m_layer.value, renderers[i].gameObject.layer) )
				{
					renderers[i].shadowCastingMode = m_defaultSettings;
				}
			}
		}
		else
		{
			Renderer renderer = this.GetComponent<Renderer>();
			if(renderer && BitmaskHelper.IsSet(m_layer.value, renderer.gameObject.layer) )
			{
				renderer.shadowCastingMode = m_defaultSettings;
			}
		}
	}
}
