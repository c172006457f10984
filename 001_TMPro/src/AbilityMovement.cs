/*
 * Serializable movement and look settings: a switch for each, delay and duration values for the
 * forward and back legs, a target distance offset, and iTween ease types for both legs.
 */
using System;
using UnityEngine;

[Serializable]
public class AbilityMovement
{
	public enum Movement
	{
		Non,
		Do
	}

	public enum Look
	{
		Non,
		Do,
	}

	public Movement m_movement;

	public float m_moveForwardDelay = 1f;
	public float m_movementForwardTime = 1f;

	public bool m_moveBackAfterAnim = true;
	public float m_moveBackDelay = 1f;
	public float m_movementBackTime = 1f;
	public float m_targetDistanceOffset = 1f;
	
	public iTween.EaseType m_moveForwardEaseType = iTween.EaseType.linear;
	public iTween.EaseType m_moveBackEaseType = iTween.EaseType.linear;

	public Look m_look = Look.Do;
	public bool m_rotateBackAfterAnim = true;
	public float m_lookTime = 1f;
	public float m_lookBackTime = 0.5f;
}
