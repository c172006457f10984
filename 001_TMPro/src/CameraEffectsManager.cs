/*
 * Holds the scene's camera effect components and starts them. It keeps a count of running effects
 * so that the effects camera is enabled only while at least one is running. Each Do method,
 * FreezeCamera and BlendCamera adds to the count through ActivateEffect when its effect is not
 * already on, then plays it; effects release the count through FinishEffect from their EndEffect.
 * Activate maps a serialized CameraEffectAction to one of these calls or to the fade camera, and
 * calls the finished handler at once when effects are disabled or the effect is Non.
 */
using UnityEngine;

public class CameraEffectsManager : BaseGameManager 
{
    //Delegates
    public delegate void EffectClimax();
    public delegate void EffectFinished();

    //Effect Storing
    [SerializeField]
    private Camera m_effectsCamera;

    //Effect Scripts
    [SerializeField]
    private FadeCamera fade;
    public Camera EffectCamera { get { return m_effectsCamera; } }
    public FadeCamera Fade { get { return fade; } }

    [SerializeField]
    private CameraEffectVignette m_vignette;
    public CameraEffectVignette Vignette { get { return m_vignette; } }

    [SerializeField]
    private CameraEffectFlash flash;
    public CameraEffectFlash Flash { get { return flash; } }

    [SerializeField]
    private CameraEffectShake shake;
    public CameraEffectShake Shake { get { return shake; } }
    
    [SerializeField]
    private CameraEffectVortex vortex;
    public CameraEffectVortex Vortex { get { return vortex; } }

    [SerializeField]
    private CameraEffectBlur blur;
    public CameraEffectBlur Blur { get { return blur; } }

    [SerializeField]
    private CameraEffectBloom bloom;
    public CameraEffectBloom Bloom { get { return bloom; } }

    [SerializeField]
    private CameraEffectRadialBlur radialBlur;
    public CameraEffectRadialBlur RadialBlur { get { return radialBlur; } }

    [SerializeField]
    private CameraEffectZoom zoom;
    public CameraEffectZoom Zoom { get { return zoom; } }

    [SerializeField]
    private CameraEffectFreeze m_freeze;
    public CameraEffectFreeze Freeze { get { return m_freeze; } }

    [SerializeField]
	private CameraEffectBlend m_blend;
	public CameraEffectBlend Blend { get { return m_blend; } }

    [SerializeField]
    private CameraEffectTextureFlash m_textureFlash;
    public CameraEffectTextureFlash TextureFlash { get { return m_textureFlash; } }

    private int m_activeEffects = 0;
    /// <summary>
    /// When false, Activate runs no effect and only calls the finished handler; the Do methods do
    /// not check it.
    /// </summary>
    public bool effectsEnabled = true;

    // basic effect do methods
    public void DoVignette(float time, float intensity, EffectFinished finishedHandler)
    {
        // Counting only when the effect is off keeps a restart of a running effect from adding a
        // second count that its single EndEffect would never release.
        if (!m_vignette.IsOn)
        {	
            ActivateEffect();
        }
            m_vignette.PlayEffect(time, intensity, null, finishedHandler);
    }

    public void DoFlash(float time, Color color, EffectFinished finishedHandler)
    {
        if (!flash.IsOn)
        {	
            ActivateEffect();
        }
		flash.PlayEffect(time, color, null, finishedHandler);
    }

    public void DoShake(float time, float intensity, EffectFinished finishedHandler)
    {
        if (!shake.IsOn)
        {
            ActivateEffect();
        }
        shake.PlayEffect(time, intensity, null, finishedHandler);
    }

    public void DoVortex(float time, EffectFinished finishedHandler)
    {
        if (!vortex.IsOn)
        {
            ActivateEffect();
        }
        vortex.PlayEffect(time, finishedHandler);
    }

    public void DoBlur(float time, float spread, EffectFinished finishedHandler)
    {
        if (!blur.IsOn)
        {
            ActivateEffect();
        }
        blur.PlayEffect(time, finishedHandler);
    }

    public void DoRadialBlur(float time, EffectFinished finishedHandler)
    {
        if (!radialBlur.IsOn)
        {
            ActivateEffect();
        }
        radialBlur.PlayEffect(time, finishedHandler);
    }

    /// <summary>
    /// The freeze later starts a texture flash through DoTextureFlash, which keeps its own count.
    /// </summary>
    public void FreezeCamera(EffectFinished finishedHandler)
    {
        if (!Freeze.IsOn)
        {
            ActivateEffect();
        }
        Freeze.PlayEffect(finishedHandler);
    }

	public void BlendCamera(Camera target, float time, EffectFinished finishedHandler)
	{
        if (!Blend.IsOn)
        {
            ActivateEffect();
        }
		Blend.PlayEffect(target, time, finishedHandler);
	}

    public void DoTextureFlash(float time, EffectFinished finishedHandler)
    {
        if (!TextureFlash.IsOn)
        {
            ActivateEffect();
        }
        // This is the base public overload; the texture flash's EffectOn turns it into a short
        // play that stays on until SetEffectOff.
        TextureFlash.PlayEffect(time, finishedHandler);
    }

    //Effect Use
    [System.Serializable]
    public class CameraEffectAction
    {
        public Effect effect;

        public float time = .5f;
        /// <summary>
        /// Used as the shake intensity and passed as DoBlur's spread.
        /// </summary>
        public float intensity = 1;

        public Color color = Color.white;
    }

    public enum Effect
    {
        /// <summary>
        /// Non and any value without a case fall to the default branch, which only calls the
        /// finished handler.
        /// </summary>
        Non,
        Fade_Out,
        Fade_In,
        Flash,
        Shake,
        Vortex,
        Radial_Blur,
        Blur,
    }

    //Use effects
    public void Activate(CameraEffectAction action, EffectClimax climaxHandler, EffectFinished finishedHandler)
    {
        if (effectsEnabled)
        {
            switch (action.effect)
            {
                case Effect.Fade_Out:
				// Fades go straight to the fade camera and are not counted by ActivateEffect.
				Fade.FadeOutScreen(action.time, finishedHandler);
                break;

                case Effect.Fade_In:
				Fade.FadeInScreen(action.time, finishedHandler);
                break;

                case Effect.Flash:
                DoFlash(action.time, action.color, finishedHandler);
                break;

                case Effect.Shake:
                DoShake(action.time, action.intensity, finishedHandler);
                break;

                case Effect.Vortex:
                DoVortex(action.time, finishedHandler);
                break;

                case Effect.Radial_Blur:
                DoRadialBlur(action.time, finishedHandler);
                break;

                case Effect.Blur:
                DoBlur(action.time, action.intensity, finishedHandler);
                break;

                //Non Effect
                default:
                Finish(finishedHandler);
                break;
            }
        }
        //Effects are disabled, simply finish them
        else
        {
            Finish(finishedHandler);
        }

    }

    private void Finish(EffectFinished finishedHandler)
    {
        if (finishedHandler != null)
        {
            finishedHandler();
        }
    }

    private void ActivateEffect()
    {
        //Start Effect to pass through image
        if (m_activeEffects == 0)
        {
            m_effectsCamera.enabled = true;
        }
        m_activeEffects++;
    }

    public void FinishEffect()
    {
        m_activeEffects--;
        // EndEffect reports here for every effect, including ones switched on through SetEffectOn
        // without ActivateEffect, such as bloom, so the count is clamped to keep it from going
        // negative.
        if (m_activeEffects < 0)
        {
            m_activeEffects = 0;
        }

        if (m_activeEffects == 0)
        {
            m_effectsCamera.enabled = false;
        }
    }
}
