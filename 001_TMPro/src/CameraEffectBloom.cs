/*
 * Holds the Bloom image effect on at a given intensity and threshold through the untimed On state;
 * nothing animates it, so it stays until SetEffectOff.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraEffectBloom : CameraEffectBase
{
    public Bloom bloom;

    public void SetEffect(float intensity, float threshold)
    {
        SetEffectOn();

        bloom.bloomIntensity = intensity;
        bloom.bloomThreshold = threshold;
    }

    protected override void EffectOn()
    {
        bloom.enabled = true;
    }

    protected override void EffectOff()
    {
        bloom.enabled = false;
    }

    protected override void UpdateEffect()
    {
    }
}
