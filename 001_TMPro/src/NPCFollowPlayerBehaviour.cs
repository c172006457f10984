/*
 * Makes an NPC follow the player by driving the NavMeshAgent directly, using three states and
 * overlapping ranges. It starts Waiting, begins following once the player is within
 * m_waitingRange, falls back to Waiting beyond m_followRange, and stops inside m_arrivedRange.
 * Switching between Waiting and Following shows a short-lived message, and only one message is
 * kept open at a time.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Used for critters that follow the player
/// </summary>
[RequireComponent(typeof(NPCEntity), typeof(NavMeshAgent))]
public class NPCFollowPlayerBehaviour : MonoBehaviour
{
	private enum State
	{
		Following,
		Waiting,
		Arrived
	}

	private NPCEntity m_entity;
	private Transform m_transform;
	private State m_state = State.Waiting;

	[SerializeField] private float m_followRange = 4f;
	[SerializeField] private float m_waitingRange = 2f;
	/// <summary>
	/// With the defaults, a waiting NPC needs the player within 2 units to start, but a following
	/// one keeps going until the player is over 4 away. At a distance of 3 it stays in whichever
	/// state it is already in.
	/// </summary>
	[SerializeField] private float m_arrivedRange = 0.5f;
	[SerializeField, DatabaseList("Conversations/")] private int m_waitingMessage;
	[SerializeField, DatabaseList("Conversations/")] private int m_followMessage;
	DialogManager.SequenceConversation m_currentConversation;

	private void Awake()
	{
		m_entity = GetComponent<NPCEntity>();
		m_transform = transform;
	}

	private void Update()
	{
		switch (m_state)
		{
			case State.Following:
				UpdateFollowingState();
				break;
			case State.Waiting:
				UpdateWaitingState();
				break;
			case State.Arrived:
				UpdateArrivedState();
				break;
		}


		if (m_entity.HasValidAnimations)
		{
			// Random fraction until they change to proper animation
			float speed = Mathf.Lerp(0f, 1f, m_entity.Agent.velocity.magnitude / (m_entity.Agent.speed * 2));
			// The parameter is velocity over twice the agent speed, held to 0..1 by Lerp. At a
			// full speed of 3.5 it is 3.5 / 7 = 0.5.
			m_entity.VisualCharacter.CharacterAnimators.SetMoveSpeed(speed);
		}
	}

	private void UpdateWaitingState()
	{
		float distance = GameManager.PlayerManager.DistanceTo(transform.position);

		// Check to see if the player got inside the pet range
		if (distance < m_waitingRange)
		{
			ShowMessage(m_followMessage, 3);
			EnterFollowState();
		}
	}

	void ShowMessage(int conversationID, float time)
	{
		// Any earlier message is ended first, so messages never stack.
		CleanUpConversation();
		m_currentConversation = GameManager.DialogManager.ActivateSequenceConversation(conversationID, null, -1, -1, false, false);
		
		if(time > 0)
		{			
			// A time of zero or less leaves the conversation's own closing behaviour unchanged.
			m_currentConversation.SetCloseTime(time);
		}
	}

	private void EnterFollowState()
	{
		m_entity.Agent.Resume();
		m_entity.Agent.SetDestination(GameManager.PlayerManager.GetTarget().position);

		m_state = State.Following;
	}

	private void UpdateFollowingState()
	{
		// Set destination if we don't we already have one
		if (!m_entity.Agent.pathPending)
			m_entity.Agent.SetDestination(GameManager.PlayerManager.GetTarget().position);

		float distance = GameManager.PlayerManager.DistanceTo(transform.position);

		// Check we are not too far
		if (distance > m_followRange)
		{
			ShowMessage(m_waitingMessage, 3);
			EnterWaitingState();
		}
		// Check if we should stop
		else if (distance <= m_arrivedRange)
		{
			EnterArrivedState();
		}
	}

	private void EnterArrivedState()
	{
		m_entity.Agent.Stop();
		m_state = State.Arrived;
	}

	private void EnterWaitingState()
	{
		m_entity.Agent.Stop();
		m_state = State.Waiting;
	}

	private void UpdateArrivedState()
	{
		float distance = GameManager.PlayerManager.DistanceTo(transform.position);

		if (distance > m_arrivedRange)
		{
			EnterFollowState();

		}
	}

	void CleanUpConversation()
	{
		if (m_currentConversation != null)
		{
			m_currentConversation.ManualEnd();
		}
		m_currentConversation = null;

	}

	private void OnDestroy()
	{
		// Ends an open message so it does not outlive the NPC.
		CleanUpConversation();
	}
}
