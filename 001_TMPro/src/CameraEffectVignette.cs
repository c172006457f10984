/*
 * Ramps the vignette intensity from 0 to a target and back over a play, raising the climax handler
 * at the peak.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraEffectVignette : CameraEffectBase
{
    [SerializeField]
    private VignetteAndChromaticAberration m_vignetting;
    private float m_targetIntensity;
    private float m_fromIntensity;

    public void PlayEffect(float time, float intensity, CameraEffectsManager.EffectClimax climaxHandler, CameraEffectsManager.EffectFinished finishedHandler)
    {
        // A vignette already running ignores the call, keeping its target and handlers.
        if (state == State.Off)
        {
            m_targetIntensity = intensity;
            PlayEffect(time, climaxHandler, finishedHandler);
        }
    }

    protected override void UpdateEffect()
    {
        m_vignetting.intensity = Mathf.Lerp(0, m_targetIntensity, value);
    }

    protected override void EffectOn()
    {
        m_vignetting.enabled = true;
        // The first Update overwrites this starting value with the lerp result.
        m_vignetting.intensity = m_fromIntensity;
    }

    protected override void EffectOff()
    {
        m_vignetting.enabled = false;
    }
}
