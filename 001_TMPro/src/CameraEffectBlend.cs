/*
 * Fades a blend material's _Amount from 0 to 1 as a short play, with a white tint screen shown
 * while it runs and hidden at the end.
 */
using UnityEngine;

public class CameraEffectBlend : CameraEffectBase
{
    [SerializeField]
    private Material m_blendMaterial;
    [SerializeField]
    private TintScreen tintScreen;

    private Camera m_target;

    public void PlayEffect(Camera target, float time, CameraEffectsManager.EffectFinished finishedHandler)
    {
        // Reset before playing so the blend starts from zero until the first Update writes value.
        m_blendMaterial.SetFloat("_Amount", 0);

        PlayEffect(time, true, null, finishedHandler);
    }

    protected override void EffectOn()
    {
        tintScreen.SetColor(Color.white);
        tintScreen.enabled = true;
    }

    protected override void EffectOff()
    {
        tintScreen.enabled = false;
    }

    protected override void UpdateEffect()
    {
        m_blendMaterial.SetFloat("_Amount", value);
    }
}
