/*
 * Streams particles along a Bezier spline whose end follows a target, in two timed phases. It
 * emits for m_time, then stops emitting and waits the particle system's duration before going
 * idle. It registers a pause while running and unregisters it when finished.
 */
using UnityEngine;
using IxvoZo;

public class ParticleToCrystalIndicator : BaseCrystalChargingIndicator 
{
	public BezierSplineComponent m_bezierSpline;
	public ParticleSystem m_particles;
	public float m_time;
	private float m_targetTime;
	private float m_timer;
	
	private EmitState m_emitState;
	private Transform m_target;

	private enum EmitState
	{
		Idle,
		Emitting,
		Stopping
	}

	void Awake()
	{
		enabled = false;
		m_particles.enableEmission = false;
		m_emitState = EmitState.Idle;
	}

	public override void Activate()
	{
		// Without an active crystal the whole activation is skipped, including the base call.
		if(GameManager.PlayerManager.IsCrystalActive())
		{
			base.Activate();

			Activate(GameManager.PlayerManager.GetCrystal().ChargeTarget);
		}
	}

	public void Activate(Transform target)
	{
		m_target = target;

		m_timer = 0;
		m_targetTime = m_time;
		enabled = true;
		m_particles.enableEmission = true;
		m_emitState = EmitState.Emitting;
		GameManager.PauseManager.RegisterPause (PauseManager.PauseLevel.Normal, this);
	}

	void Update()
	{
		m_timer += Time.deltaTime;

		UpdateSpline();

		if(m_timer >= m_targetTime)
		{
			switch (m_emitState)
			{
				case EmitState.Emitting:
					Stop();
					break;
				case EmitState.Stopping:
					EffectFinished();
					break;
			}
		}
	}

	private void UpdateSpline()
	{
		// Moves the third spline point to the target, in the spline's local space, and rebuilds
		// the curve every frame so the particles keep reaching a moving target.
		m_bezierSpline.Spline.m_points[2].m_point = m_bezierSpline.transform.InverseTransformPoint(m_target.position);

		m_bezierSpline.Spline.Build();
	}

	private void Stop()
	{
		m_timer = 0;
		m_emitState = EmitState.Stopping;
		m_targetTime = m_particles.duration;
		m_particles.enableEmission = false;
	}

	private void EffectFinished()
	{
		enabled = false;
		m_emitState = EmitState.Idle;
		GameManager.PauseManager.RegisterUnPause (this);
	}
}
