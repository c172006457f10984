/*
 * Charging indicator that raises the crystal from its idle height to m_floatingHeight over
 * m_floatUpTime, then lowers it back, switching the buoyancy simulation on and off. Heights are
 * tweened by iTween, which calls MoveTo by name.
 */
using UnityEngine;
using System.Collections;

public class CrystalFloatingIndicator : BaseCrystalChargingIndicator 
{
	public BuoyancySimulation m_buoyancySimulation;
	public float m_floatingHeight;
	private float m_idleHeight;
	public float m_floatUpTime;
	private float m_floatUpTimer;
	private float m_heightMove;
	private float m_prevHeight;
	private float m_targetHeight;
	private float m_startHeight;
	public iTween.EaseType m_easeType = iTween.EaseType.linear;

	void Awake()
	{
		enabled = false;
		// The starting local Y is kept as the rest height that Off returns to.
		m_idleHeight = transform.localPosition.y;
	}

	protected override void On()
    {
    	m_targetHeight = m_floatingHeight;
    	m_startHeight = m_idleHeight;
    	Move();

    	m_buoyancySimulation.enabled = true;
    }

	protected override void SetOn()
	{
		Vector3 localPos = transform.localPosition;
		localPos.y = m_floatingHeight;
		transform.localPosition = localPos;
		
		m_buoyancySimulation.enabled = true;
	}

    protected override void Off()
    {
    	m_targetHeight = m_idleHeight;
    	m_startHeight = m_floatingHeight;
    	Move();

    	// Buoyancy is disabled when switching off, so the crystal rests at its idle height.
    	m_buoyancySimulation.enabled = false;
    }

    private void Move()
    {
    	Hashtable options = iTween.Hash(
			iTween.TweenArgument.From, m_startHeight,
			iTween.TweenArgument.To,   m_targetHeight,
			iTween.TweenArgument.Time, m_floatUpTime,
			iTween.TweenArgument.OnUpdate, "MoveTo",
			iTween.TweenArgument.EaseType, m_easeType
			);
		
		iTween.ValueTo(this.gameObject, options);
    }

    void MoveTo(float value)
    {
    	// Replaces the whole local position, so any X or Z offset the object had becomes zero
    	// while the tween runs.
    	transform.localPosition = new Vector3(0, value, 0);
    }
}
