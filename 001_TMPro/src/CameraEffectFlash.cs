/*
 * Fades a coloured tint screen in to full opacity and back out, calling the climax handler at the
 * peak.
 */
using UnityEngine;

public class CameraEffectFlash : CameraEffectBase
{
    public TintScreen tintScreen;
    private Color color;

    public void PlayEffect(float time, Color color, CameraEffectsManager.EffectClimax climaxHandler, CameraEffectsManager.EffectFinished finishedHandler)
    {
        //Set Up Variables
        this.color = color;
        // Alpha starts at 0; UpdateEffect writes value into the tint screen's public colour, which
        // TintScreen reapplies on every render.
        this.color.a = 0;
        tintScreen.SetColor(this.color);

        //Play Effect
        PlayEffect(time, climaxHandler, finishedHandler);
    }

    protected override void UpdateEffect()
    {
        tintScreen.color.a = value;
    }

    protected override void EffectOn()
    {
        tintScreen.enabled = true;
    }

    protected override void EffectOff()
    {
        tintScreen.enabled = false;
    }
}
