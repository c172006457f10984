/*
 * Per-scene bloom override that enables every listed Bloom with a given intensity and threshold,
 * or disables them all; DesertHeatMechanic prefers it over the camera bloom.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class DesertHeatmechanicSettings : MonoBehaviour {
	[SerializeField]
	private Bloom[] m_blooms;

	public void SetEffect(float intensity, float threshold) {
		for (int i = 0; i < m_blooms.Length; i++) {
			m_blooms[i].enabled = true;
			m_blooms[i].bloomIntensity = intensity;
			m_blooms[i].bloomThreshold = threshold;
		}
	}

	public void EffectOff() {
		for (int i = 0; i < m_blooms.Length; i++) {
			m_blooms[i].enabled = false;
		}
	}
}
