/*
 * Charging indicator that spins a ring about its local Y axis and tweens its emission between off
 * and on multipliers of the colour read in Awake. Each Activate spins forward by m_rotateTime ×
 * m_rotationSpeed degrees from the current angle, then pushes the end up to the next multiple of
 * 60. iTween calls RotateTo and FadeTo by name on each step.
 */
using UnityEngine;
using System.Collections;

public class CrystalChargingRing : BaseCrystalChargingIndicator
{
	public float m_rotateTime = 2f;
	private float m_currentRotation;
	private float m_startRotation;
	private float m_targetRotation;

	public float m_rotationSpeed = 5f;
	public iTween.EaseType m_rotateEasing = iTween.EaseType.linear;

	public MeshRenderer m_renderer;
	public float m_onEmission;
	public float m_offEmission;
	private float m_targetEmission;
	private float m_startEmission;
	public float m_emissionTransitionTime;
	private Color m_emissionColor;
	public iTween.EaseType m_emissionEasing = iTween.EaseType.linear;

	void Awake()
	{
		// Starts disabled; rotation and emission are driven by iTween callbacks.
		enabled = false;
		m_emissionColor = m_renderer.material.GetColor(MaterialEffectManager.GetShaderValueName(MaterialEffectManager.ShaderValueNames.EmissionColor));
	}
    
    protected override void On()
    {
    	m_startEmission = m_offEmission;
    	m_targetEmission = m_onEmission;
    	Fade();
    }

    protected override void SetOn()
    {
    	// Applies the on level without a tween and scales by m_onEmission plus one, whereas FadeTo
    	// scales by the raw tweened value.
    	m_renderer.material.SetColor(MaterialEffectManager.GetShaderValueName(MaterialEffectManager.ShaderValueNames.EmissionColor), (m_emissionColor * (m_onEmission+1f)));
    }

    protected override void Off()
    {
    	m_startEmission = m_onEmission;
    	m_targetEmission = m_offEmission;
    	Fade();
    }

    public override void Activate()
    {
    	base.Activate ();

    	m_startRotation = m_currentRotation;
    	m_targetRotation = (m_rotateTime * m_rotationSpeed) + m_startRotation;

    	// Example: start 0, time 2, speed 5 gives 10. 10/60 has fraction 0.1667, so 0.8333 × 60 =
    	// 50 is added and the target becomes 60. A target already on a multiple of 60 has fraction
    	// 0, so a full extra 60 is added.
    	float increment = 60f;
		float remainder = m_targetRotation/increment;
		remainder = remainder - (int)remainder;
		remainder = 1f - remainder;
		float targetAngle = remainder * increment;
		m_targetRotation += targetAngle;    	

    	Rotate();
    }

    private void Rotate()
    {
    	Hashtable options = iTween.Hash(
			iTween.TweenArgument.From, m_startRotation,
			iTween.TweenArgument.To,   m_targetRotation,
			iTween.TweenArgument.Time, m_rotateTime,
			iTween.TweenArgument.OnUpdate, "RotateTo",
			iTween.TweenArgument.EaseType, m_rotateEasing
			);
		
		iTween.ValueTo(this.gameObject, options);
    }

    void RotateTo(float value)
    {
    	m_currentRotation = value;

    	// Folds values above 360 back into range so the stored start angle stays small; exactly
    	// 360 is kept.
    	if(m_currentRotation > 360)
    	{
    		m_currentRotation -= (int)(m_currentRotation/360) * 360;
    	}

    	transform.localEulerAngles = new Vector3(0, m_currentRotation, 0);
    }

    private void Fade()
    {
    	Hashtable options = iTween.Hash(
			iTween.TweenArgument.From, m_startEmission,
			iTween.TweenArgument.To,   m_targetEmission,
			iTween.TweenArgument.Time, m_emissionTransitionTime,
			iTween.TweenArgument.OnUpdate, "FadeTo",
			iTween.TweenArgument.EaseType, m_emissionEasing
			);
		
		iTween.ValueTo(this.gameObject, options);
    }

    void FadeTo(float value)
    {
    	m_renderer.material.SetColor(MaterialEffectManager.GetShaderValueName(MaterialEffectManager.ShaderValueNames.EmissionColor), (m_emissionColor * value));
    }
}
