/*
 * Keeps a critter next to the player with a three-state machine run from Update. Waiting places it
 * on the nav mesh beside the player as soon as the player target is active. Following steers it
 * toward the target, and Arrived holds it until the player moves off. All movement goes through
 * the entity's NPCMovement.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Used for critters that follow the player
/// </summary>
[RequireComponent(typeof(NPCEntity), typeof(NavMeshAgent))]
public class NPCCritterFollowPlayerBehaviour : MonoBehaviour
{
	private enum State
	{
		Waiting,
		Following,
		Arrived
	}

	private NPCEntity m_entity;
	private Transform m_transform;
	private State m_state;

	[SerializeField] private float m_followDistanceMin = 0.5f;
	/// <summary>
	/// Arrived switches back to Following above this distance. Keep it at or above
	/// m_followDistanceMin, or the two states can flip every frame.
	/// </summary>
	[SerializeField] private float m_followDistanceMax = 0.5f;


	private void Awake()
	{
		m_entity = GetComponent<NPCEntity>();
		m_transform = transform;
	}

	private void Start()
	{
		if (IsTargetActive())
		{
			SpawnOnTarget(GameManager.PlayerManager.GetTarget());
		}
	}

	private void Update()
	{
		switch (m_state)
		{
			case State.Waiting:
				UpdateWaitingState();
				break;
			case State.Following:
				UpdateFollowingState();
				break;
			case State.Arrived:
				UpdateArrivedState();
				break;
		}

		// Built in fake speed tweaking
		m_entity.Movement.UpdateMoveSpeed(false, 0f);
	}

	private void UpdateArrivedState()
	{
		if (IsTargetActive())
		{
			var distance = GameManager.PlayerManager.DistanceTo(transform.position);

			if (distance > m_followDistanceMax)
			{
				EnterFollowState();
			}
		}
		else
		{
			EnterWaitingState();
		}
	}


	private bool IsTargetActive()
	{
		var target = GameManager.PlayerManager.GetTarget();

		// A pause counts as an inactive target. Pausing therefore sends the critter to Waiting,
		// and once unpaused it is placed beside the player again instead of walking there.
		return !GameManager.PlayerManager.IsPaused && target != null && target.gameObject.activeInHierarchy;
	}

	private void EnterWaitingState()
	{
		m_entity.Movement.Stop();
		m_state = State.Waiting;
	}

	private void UpdateFollowingState()
	{
		// Check we should go back to waiting
		if (IsTargetActive())
		{
			// Move Towards the target
			if (m_entity.Movement.IsPathReady())
			{
				// The destination is only re-issued after the previous path request has finished,
				// so a new one is not sent every frame while one is pending.
				m_entity.Movement.MoveTo(GameManager.PlayerManager.GetTarget().position);
			}

			// Check to see if we are close enough
			var distance = GameManager.PlayerManager.DistanceTo(m_transform.position);

			if (distance <= m_followDistanceMin)
			{
				EnterArrivedState();
			}
		}
		else
		{
			EnterWaitingState();
		}
	}

	private void EnterArrivedState()
	{
		m_entity.Movement.Stop();
		m_state = State.Arrived;
	}

	private void EnterFollowState()
	{
		m_entity.Movement.Resume();
		m_entity.Movement.MoveTo(GameManager.PlayerManager.GetTarget().position);

		m_state = State.Following;
	}

	private void UpdateWaitingState()
	{
		if (IsTargetActive())
		{
			SpawnOnTarget(GameManager.PlayerManager.GetTarget());
		}
	}

	/// <summary>
	/// The parameter hides the component's own transform, so inside this method transform means the
	/// target. The sample point is one unit along world X from the target, searched within 2 units.
	/// If no point is found the critter stays put, and Waiting tries again next frame.
	/// </summary>
	private void SpawnOnTarget(Transform transform)
	{
		// Search for a nav mesh position
		if (NavMesh.SamplePosition(transform.position + new Vector3(1, 0, 0), out NavMeshHit hitInfo, 2f, NavMesh.AllAreas))
		{
			m_entity.Movement.PutOnPosition(hitInfo.position);
			EnterFollowState();
		}
	}
}
