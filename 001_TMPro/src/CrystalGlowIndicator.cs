/*
 * Charging indicator that tweens a renderer's emission colour between off and on multipliers of
 * the colour read in Awake. SetOn jumps straight to the on level.
 */
using UnityEngine;
using System.Collections;

public class CrystalGlowIndicator : BaseCrystalChargingIndicator 
{
	private Color m_color;
	public float m_onEmission;
	public float m_offEmission;
	public Renderer m_renderer;
	public float m_transitionTime;
	private float m_startEmission;
	private float m_targetEmission;
	public iTween.EaseType m_easeType = iTween.EaseType.linear;

	void Awake()
	{
		// The material's starting emission colour is the base; every level multiplies it, so 0
		// gives black and 1 gives the authored colour.
		m_color = m_renderer.material.GetColor(MaterialEffectManager.GetShaderValueName(MaterialEffectManager.ShaderValueNames.EmissionColor));
	}

    protected override void On()
    {
    	m_startEmission = m_offEmission;
    	m_targetEmission = m_onEmission;
    	Fade();
    }

    protected override void SetOn()
    {
    	m_renderer.material.SetColor(MaterialEffectManager.GetShaderValueName(MaterialEffectManager.ShaderValueNames.EmissionColor), (m_color * m_onEmission));
    }

    protected override void Off()
    {
    	m_startEmission = m_onEmission;
    	m_targetEmission = m_offEmission;
    	Fade();
    }

    private void Fade()
    {
    	Hashtable options = iTween.Hash(
			iTween.TweenArgument.From, m_startEmission,
			iTween.TweenArgument.To,   m_targetEmission,
			iTween.TweenArgument.Time, m_transitionTime,
			iTween.TweenArgument.OnUpdate, "FadeTo",
			iTween.TweenArgument.EaseType, m_easeType
			);
		
		iTween.ValueTo(this.gameObject, options);
    }

    /// <summary>
    /// iTween calls this by name on each tween step, passing the current multiplier.
    /// </summary>
    void FadeTo(float value)
    {
    	m_renderer.material.SetColor(MaterialEffectManager.GetShaderValueName(MaterialEffectManager.ShaderValueNames.EmissionColor), (m_color * value));
    }
}
