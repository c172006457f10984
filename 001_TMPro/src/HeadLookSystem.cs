/*
 * Turns a character's bone chains toward a target on top of the animated pose, blending the amount
 * in and out over time. Trigger callbacks and the public LookAt/StopLooking calls only set the
 * state and the target weight. LateUpdate then runs a small state machine: Starting and Stopping
 * move the weight and bend the bones until it nears 1 or 0, Looking keeps bending, and Idle does
 * nothing. Each frame, every segment measures the horizontal and vertical angle to the target in
 * its parent's frame, and spreads the resulting rotation over its chain. Listed joints are then
 * turned partly back toward their pre-bend direction.
 */
using UnityEngine;

public class HeadLookSystem : MonoBehaviour
{
	enum State
	{
		Looking,
		Starting,
		Stopping,
		Idle
	}

	[SerializeField] private Transform m_rootNode;

	[SerializeField] private Transform m_headNode;
    
	[SerializeField] private Vector3 m_headLookVector = Vector3.forward;
    
	[SerializeField] private Vector3 m_headUpVector = Vector3.up;

	[SerializeField] private Transform m_defaultLookAt;

	[SerializeField] private BendingSegment[] m_segments;

	[SerializeField] private NonAffectedJoints[] m_nonAffectedJoints;

	[SerializeField] private bool m_overrideAnimation;

	[SerializeField] private float m_effect = 1f;
    
	private float m_targetEffect = 1f;
    
	private float m_targetEffectSpeed = 1f;
    
	private Vector3 m_target = Vector3.zero;

	[SerializeField] public Transform m_targetTransform;

	public bool m_lookAt = false;

	public bool m_stopLook = false;

	public Vector3 m_targetOffset = Vector3.zero;

	private State m_state = State.Idle;

	/// <summary>
	/// With no root node assigned, the component's own transform is used, and the head's look and
	/// up vectors are taken from world forward and up in the head's local space. For each segment,
	/// its reference look and up directions are stored in the parent frame of its first transform.
	/// Its chain is measured and its rest local rotations are recorded.
	/// </summary>
	private void Start()
	{
		if (m_rootNode == null)
		{
			m_rootNode = transform;
			m_headUpVector = m_headNode.InverseTransformDirection(Vector3.up);
			m_headLookVector = m_headNode.InverseTransformDirection(Vector3.forward);
		}

		foreach (BendingSegment segment in m_segments)
		{
			Quaternion parentRotation = segment.firstTransform.parent.rotation;
			Quaternion inverse = Quaternion.Inverse(parentRotation);

			segment.referenceLookDir = inverse * m_rootNode.rotation * m_headLookVector.normalized;
			segment.referenceUpDir = inverse * m_rootNode.rotation * m_headUpVector.normalized;

			segment.angleH = 0f;
			segment.angleV = 0f;
			segment.dirUp = segment.referenceUpDir;
			segment.chainLength = 1;

			Transform t;
			// Counts the transforms from the last one up to the first one, inclusive. For example,
			// a head whose parent is the neck set as first gives chainLength 2. The walk also
			// stops at the hierarchy root.
			for (t = segment.lastTransform; t != segment.firstTransform && t != t.root; t = t.parent)
			{
				segment.chainLength++;
			}

			segment.origRotations = new Quaternion[segment.chainLength];

			t = segment.lastTransform;
			// Index 0 holds the first transform's rotation and the last index holds the last
			// transform's, matching the order UpdateLooking restores them in.
			for (int i = segment.chainLength - 1; i >= 0; i--)
			{
				segment.origRotations[i] = t.localRotation;
				t = t.parent;
			}
		}
	}

	/// <summary>
	/// Any collider entering the trigger becomes the target; the request is applied in the next
	/// Update.
	/// </summary>
	private void OnTriggerEnter(Collider target) 
	{
		m_targetTransform = target.transform;
		m_lookAt = true;
	}

	private void OnTriggerExit(Collider target) 
	{
		// Any collider leaving the trigger stops the look, even if it was not the current target.
		m_stopLook = true;
	}

	private void Update()
	{
		if (m_lookAt)
		{
			LookAt(m_targetTransform, Vector3.zero);
			m_lookAt = false;
		}

		// If both flags are set in the same frame, StopLooking runs second and wins.
		if (m_stopLook)
		{
			StopLooking();
			m_stopLook = false;
		}
	}

	public void LookAt(Transform target, Vector3 offset, float speed = 1f)
	{
		m_state = State.Starting;
		m_targetTransform = target;
		m_targetOffset = offset;
		m_targetEffectSpeed = speed;
		m_targetEffect = 1f;
	}

	public void LookAtDefault(float speed = 1f)
	{
		LookAt(m_defaultLookAt, Vector3.zero, speed);
	}

	public void StopLooking(float speed = 1f)
	{
		m_state = State.Stopping;
		m_targetEffectSpeed = speed;
		m_targetEffect = 0f;
	}

	/// <summary>
	/// Runs after animation has posed the bones, so the bends are added on top of the animated
	/// pose.
	/// </summary>
	private void LateUpdate()
	{
		switch (m_state)
		{
			case State.Starting:
				UpdateStarting();
				break;
			case State.Stopping:
				UpdateStopping();
				break;
			case State.Looking:
				UpdateLooking();
				break;
		}
	}

	private void UpdateLooking()
	{
		// A zero time step, as when the game is paused, leaves the bones untouched.
		if ( Time.deltaTime == 0f )
		{
			return;
		}
		m_effect = Mathf.Lerp(m_effect, m_targetEffect, Time.deltaTime * m_targetEffectSpeed);
		m_target = m_targetTransform.position + m_targetOffset;

		// Records each non-affected joint's direction to its first child before the segments bend
		// it. A joint with no children keeps a zero direction.
		Vector3[] aLookAtDirections = new Vector3[m_nonAffectedJoints.Length];
		for (int i = 0; i < m_nonAffectedJoints.Length; i++)
		{
			foreach (Transform t in m_nonAffectedJoints[i].joint)
			{
				aLookAtDirections[i] = t.position - m_nonAffectedJoints[i].joint.position;
				break;
			}
		}

		foreach (BendingSegment segment in m_segments)
		{
			Transform t = segment.lastTransform;
			// Replaces the animated local rotations with the rest rotations recorded in Start.
			if (m_overrideAnimation)
			{
				for (int i = segment.chainLength - 1; i >= 0; i--)
				{
					t.localRotation = segment.origRotations[i];
					t = t.parent;
				}
			}

			Quaternion parentRotation = segment.firstTransform.parent.rotation;
			Quaternion inverse = Quaternion.Inverse(parentRotation);

			// The target direction is expressed in the parent frame of the first transform, so it
			// can be compared with the reference directions.
			Vector3 dir = (m_target - segment.lastTransform.position).normalized;
			dir = inverse * dir;

			float angleH = AngleAroundAxis(segment.referenceLookDir, dir, segment.referenceUpDir);
			var axis = Vector3.Cross(segment.referenceUpDir, dir);
			var projection = dir - Vector3.Project(dir, segment.referenceUpDir);
			float angleV = AngleAroundAxis(projection, dir, axis);

			// The threshold is a dead zone that is removed before scaling. The result can never
			// lag the raw angle by more than maxAngleDifference. Example: angle 60, threshold 10,
			// multiplier 0.5, maxAngleDifference 30 gives max(25, 30) = 30, before clamping to
			// maxBendingAngle.
			float adjustedAngleH = Mathf.Max(0f, Mathf.Abs(angleH) - segment.thresholdAngleDifference) * Mathf.Sign(angleH);
			float adjustedAngleV = Mathf.Max(0f, Mathf.Abs(angleV) - segment.thresholdAngleDifference) * Mathf.Sign(angleV);
			angleH = Mathf.Max(Mathf.Abs(adjustedAngleH) * Mathf.Abs(segment.bendingMultiplier), Mathf.Abs(angleH) - segment.maxAngleDifference) * Mathf.Sign(angleH) * Mathf.Sign(segment.bendingMultiplier);
			angleV = Mathf.Max(Mathf.Abs(adjustedAngleV) * Mathf.Abs(segment.bendingMultiplier), Mathf.Abs(angleV) - segment.maxAngleDifference) * Mathf.Sign(angleV) * Mathf.Sign(segment.bendingMultiplier);

			angleH = Mathf.Clamp(angleH, -segment.maxBendingAngle, segment.maxBendingAngle);
			angleV = Mathf.Clamp(angleV, -segment.maxBendingAngle, segment.maxBendingAngle);

			Vector3 horizontalAxis = Vector3.Cross(segment.referenceUpDir, segment.referenceLookDir);
			// Responsiveness sets how fast the stored angles chase the new ones each second.
			segment.angleH = Mathf.Lerp(segment.angleH, angleH, Time.deltaTime * segment.responsiveness);
			segment.angleV = Mathf.Lerp(segment.angleV, angleV, Time.deltaTime * segment.responsiveness);

			dir = Quaternion.AngleAxis(segment.angleH, segment.referenceUpDir) * Quaternion.AngleAxis(segment.angleV, horizontalAxis) * segment.referenceLookDir;
			Vector3 dirUp = segment.referenceUpDir;

			Vector3.OrthoNormalize(ref dir, ref dirUp);
			Vector3 headDir = dir;
			segment.dirUp = Vector3.Slerp(segment.dirUp, dirUp, Time.deltaTime * 5f);
			Vector3.OrthoNormalize(ref headDir, ref segment.dirUp);

			// World rotation that carries the reference frame onto the new look frame.
			Quaternion rotation = parentRotation * Quaternion.LookRotation(headDir, segment.dirUp) * Quaternion.Inverse(parentRotation * Quaternion.LookRotation(segment.referenceLookDir, segment.referenceUpDir));
			// Each of the chainLength transforms gets an equal share. Because rotating a parent
			// also turns its children, the last transform ends with the full weighted rotation.
			rotation = Quaternion.Slerp(Quaternion.identity, rotation, m_effect / segment.chainLength);
			
			t = segment.lastTransform;
			for (int i = 0; i < segment.chainLength; i++)
			{
				t.rotation = rotation * t.rotation;
				t = t.parent;
			}
		}

		for (int i = 0; i < m_nonAffectedJoints.Length; ++i)
		{
			var lookAtDirection = Vector3.zero;
			foreach (Transform t in m_nonAffectedJoints[i].joint)
			{
				lookAtDirection = t.position - m_nonAffectedJoints[i].joint.position;
				break;
			}

			// Effect 0 turns the joint back to its pre-bend direction, and 1 keeps the bend it
			// inherited.
			Vector3 dir = Vector3.Slerp(aLookAtDirections[i], lookAtDirection, m_nonAffectedJoints[i].effect);
			m_nonAffectedJoints[i].joint.rotation = Quaternion.FromToRotation(lookAtDirection, dir) * m_nonAffectedJoints[i].joint.rotation;
		}
	}

	private void UpdateStopping()
	{
		UpdateEffect();
		UpdateLooking();

		if (m_effect < 0.01f)
		{
			m_state = State.Idle;
		}
	}

	/// <summary>
	/// UpdateLooking also moves m_effect toward its target, so in this state the weight is blended
	/// twice per frame.
	/// </summary>
	private void UpdateStarting()
	{
		UpdateEffect();
		UpdateLooking();

		if (m_effect > 0.99f)
		{
			m_state = State.Looking;
		}
	}

	private void UpdateEffect()
	{
		m_effect = Mathf.Lerp(m_effect, m_targetEffect, Time.deltaTime * m_targetEffectSpeed);
	}

	/// <summary>
	/// Both directions are projected onto the plane perpendicular to the axis, and the angle
	/// between them is signed by the turn's direction. Example: forward to right around up gives
	/// +90, and right to forward gives -90.
	/// </summary>
	public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
	{
		dirA = dirA - Vector3.Project(dirA, axis);
		dirB = dirB - Vector3.Project(dirB, axis);

		var angle = Vector3.Angle(dirA, dirB);

		return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
	}
}
