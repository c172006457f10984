/*
 * Switches the attached Light on and off. Enable does so only when use is set, while Disable
 * ignores use.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class DirectionalLight : MonoBehaviour 
{
	Light m_light = null;
	Transform m_cachedTransform = null;
	public bool use = true;

	/// <summary>
	/// Caches the base transform on first access and returns the cache after that.
	/// </summary>
	public new Transform transform
	{
		get
		{
			if (!m_cachedTransform)
				m_cachedTransform = base.transform;
			
			return m_cachedTransform;
		}
	}

	void Awake()
	{
		m_light = GetComponent<Light>();
	}

	public void Enable()
	{
		if (use && m_light)
			m_light.enabled = true;
	}

	public void Disable()
	{
		if (m_light)
			m_light.enabled = false;
	}

	[ContextMenu("Remove Component")]
	void RemoveComponent(){}
}
