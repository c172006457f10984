/*
 * Animates the Blur image effect's spread from 0 up to a stored maximum and back over a play, or
 * holds it at a set spread through the On state.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraEffectBlur : CameraEffectBase
{
    public Blur blur;
    public float maxSpread = 3f;
    private float spread;

    public float maxDownScale = 4f;
    public float maxDownOffset = 1f;
    public float tapOffset = 0.5f;

    void Awake()
    {
        spread = maxSpread;
    }

    public void SetEffect(float blurSpread, float downScale, float downOffset, float tapOffset)
    {
        if (state == State.Off)
        {
            SetEffectOn();
        }

        // The spread is written only when held On, so during a timed play this call switches
        // nothing on and changes nothing.
        if (state == State.On)
        {
            blur.blurSpread = blurSpread;
        }
    }

    public void PlayEffect(float time, float spread, CameraEffectsManager.EffectFinished finishedHandler)
    {
        // The stored spread is read by UpdateEffect, which ramps up to it.
        this.spread = spread;
        PlayEffect(time, finishedHandler);
    }

    protected override void UpdateEffect()
    {
        blur.blurSpread = Mathf.Lerp(0, spread, value);
    }

    protected override void EffectOn()
    {
        blur.enabled = true;
        blur.blurSpread = 0f;
    }


    protected override void EffectOff()
    {
        blur.enabled = false;
        // Reset so the next play without an explicit spread ramps up to maxSpread.
        spread = maxSpread;
    }
}
