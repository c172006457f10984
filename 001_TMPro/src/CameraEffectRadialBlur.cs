/*
 * Sets the radial blur amount to the progress value, so a normal play blurs in and out, while
 * PlayEffectReverse starts fully blurred and clears to zero.
 */
using UnityEngine;

public class CameraEffectRadialBlur : CameraEffectBase
{
    public CC_RadialBlur blur;

    //Play Effect with the blur being visible instead of not visible
    public void PlayEffectReverse(float time, CameraEffectsManager.EffectFinished finishedHandler)
    {
        PlayEffectBack( time, finishedHandler );
    }

    protected override void UpdateEffect()
    {
        blur.amount = value;
    }

    protected override void EffectOn()
    {
        blur.enabled = true;
        blur.amount = 0;
    }

    protected override void EffectOff()
    {
        blur.enabled = false;
    }
}
