/*
 * Feeds Animator look-at IK with a position and weight that other code sets through
 * UpdateLookPosition and UpdateWeight. Awake removes HeadLookSystem and HeadLookController from
 * the same object, so that only this component drives the head.
 */
using UnityEngine;

public class HeadLookAnimator : MonoBehaviour {

	Vector3 m_lookPosition;
	float m_weight;
	Animator m_animator;

	[SerializeField]
	float m_bodyweight = 0.25f;
	[SerializeField]
	float m_headweight = 1.0f;
	[SerializeField]
	float m_eyeweight = 1.0f;
	[SerializeField]
	float m_clampweight = 1.0f;
	[SerializeField]
	float m_lerpSpeed = 3.0f;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
		HeadLookSystem headlook = GetComponent<HeadLookSystem>();

		if(headlook)
		{
			Destroy(headlook);
		}

        HeadLookController hLController = GetComponent<HeadLookController>();
        if(hLController)
        {
            Destroy(hLController);
        }
    }

	void OnAnimatorIK(int layerindex)
	{
		// Applied only for layer 0, so the look-at is set once per IK pass; it needs IK Pass
		// enabled on that layer.
		if(layerindex == 0)
		{
			m_animator.SetLookAtPosition(m_lookPosition);
			m_animator.SetLookAtWeight(m_weight, m_bodyweight, m_headweight, m_eyeweight, m_clampweight);
		}
	}

	/// <summary>
	/// A weight of 0 turns look-at off; body, head, eye and clamp weights are scaled relative to
	/// it.
	/// </summary>
	public void UpdateWeight(float weight)
	{
		m_weight = weight;
	}

	public void UpdateLookPosition(Vector3 lookPosition)
	{
		m_lookPosition = lookPosition;
	}
}
