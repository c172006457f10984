/*
 * Drives a flash material's _Blend down from m_flashIntensity as a short play and leaves its tint
 * screen on afterwards until SetEffectOff.
 */
using UnityEngine;

public class CameraEffectTextureFlash : CameraEffectBase
{
    [SerializeField]
    private TintScreen tintScreen;

    [SerializeField]
    private Material m_flashMat;

    [Range(0f, 1f)]
    [SerializeField]
    private float m_modifier;

    [Range(0f, 10f)]
    [SerializeField]
    private float m_flashIntensity = 3f;

    protected override void EffectOn()
    {
        m_manualEnd = true;
        // EffectOn runs after PlayEffect has set Forward, so this makes every play short.
        state = State.Short;

        //initial blend strength
        m_flashMat.SetFloat("_Blend", m_flashIntensity);
        tintScreen.enabled = true;
    }

    protected override void EffectOff()
    {
        tintScreen.enabled = false;
    }

    protected override void UpdateEffect()
    {
        //Update shader blend
        m_flashMat.SetFloat("_Blend", m_flashIntensity * (1f - value * m_modifier));
    }
}
