/*
 * Turns the vortex angle from `from` toward `to` and back over a play, placing the effect at the
 * configured center and radius each time it is switched on.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraEffectVortex : CameraEffectBase
{
    public Vortex vortex;
    public float from;
    public float to;
    public Vector2 radius = new Vector2(.4f, .4f);
    public Vector2 center = new Vector2(.5f, .5f);


    protected override void UpdateEffect()
    {
        vortex.angle = Mathf.Lerp(from, to, value);
    }

    protected override void EffectOn()
    {
        vortex.enabled = true;
        vortex.angle = from;
        vortex.center = center;
        vortex.radius = radius;
    }

    protected override void EffectOff()
    {
        vortex.enabled = false;
    }
}
