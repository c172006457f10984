/*
 * Rotates a socket by a per-stance Euler offset, tweening from the old stance's offset to the new
 * one whenever the character changes stance.
 */
using UnityEngine;

public class FireDjinnHeadRotator : VisualCharacterUtility
{
	public float m_rotateTime;
	/// <summary>
	/// Indexed by stance index, so it needs an entry for every stance the character can take.
	/// </summary>
	public Vector3[] m_rotations;
	private Vector3 m_currentRotation;
	public Transform m_socket;
	private int m_currentStanceIndex;
	public iTween.EaseType m_easeType = iTween.EaseType.linear;

	protected override void InitChild()
	{
		m_currentStanceIndex = m_character.stances.currentStanceIndex;
		m_currentRotation = m_rotations[m_currentStanceIndex];
		this.enabled = true;
	}

	void Update()
	{
		if(m_character.stances.currentStanceIndex != m_currentStanceIndex)
		{
			Vector3 oldRotation = m_rotations[m_currentStanceIndex];
			m_currentStanceIndex = m_character.stances.currentStanceIndex;
			Vector3 newRotation = m_rotations[m_currentStanceIndex];
			float difference = oldRotation.y - newRotation.y;

			// Takes the shorter way around a wrap. From 350 to 10 the difference is 340, so the
			// target becomes 350 + 20 = 370 and the tween turns 20 degrees instead of 340.
			if (difference > 180)
			{
				newRotation.y = oldRotation.y + (360 - difference);
			}
			// iTween calls UpdateRotation by name with each interpolated value, so renaming that
			// method stops the tween from having any effect.
			iTween.ValueTo(this.gameObject, iTween.Hash(
					iTween.TweenArgument.From, oldRotation,
					iTween.TweenArgument.To, newRotation,
					iTween.TweenArgument.Time, m_rotateTime,
					iTween.TweenArgument.EaseType, m_easeType,
					iTween.TweenArgument.OnUpdate, "UpdateRotation"
				));
		}
		
	}

	void UpdateRotation(Vector3 rotation)
	{
		m_currentRotation = rotation;
	}

	void LateUpdate()
	{
		// Added in LateUpdate, after Update and animation, so the offset is stacked on the
		// socket's pose for the frame.
		m_socket.eulerAngles += m_currentRotation;			
	}
}
