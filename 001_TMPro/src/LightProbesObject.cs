/*
 * Adds probes to the attached LightProbeGroup one raycast hit at a time.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(LightProbeGroup))]
public class LightProbesObject : MonoBehaviour 
{
	LightProbeGroup m_group = null;

	public enum State
	{
		Non = 0,		// used by static light probes
		Active,			// In a settings with active light probes.
	};

	public LayerMask m_placementMask = 512;

	public State state = State.Non;

	/// <summary>
	/// Copies the existing positions and adds one lifted 0.01 units along the hit normal, so it
	/// sits just off the surface. It then assigns the whole array back, because probePositions is
	/// replaced as an array.
	/// </summary>
	public void AddLightProbe (RaycastHit hit)
	{
		if (!m_group)
			m_group = GetComponent<LightProbeGroup>();

		List<Vector3> points = new List<Vector3>();
		for (int j = 0; j < m_group.probePositions.Length; ++j)
		{
			points.Add(m_group.probePositions[j]);
		}

		Vector3 pos = (hit.point+(hit.normal*0.01f));

		points.Add(pos);
		m_group.probePositions = points.ToArray();
	}
}
