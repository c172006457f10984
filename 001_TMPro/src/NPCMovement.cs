/*
 * Puts one movement interface in front of either a NavMeshAgent or a bare transform. The mode is
 * chosen once in Awake, from whether the entity has an agent. In agent mode each call is forwarded
 * to the agent; otherwise placement moves the transform directly and queries return zero, true or
 * false as neutral answers. Pause and UnPause keep a flag so that unpausing only restarts an agent
 * that Pause itself stopped.
 */
using UnityEngine;
using UnityEngine.AI;

public class NPCMovement : MonoBehaviour
{
	enum State
	{
		Agent,
		Mover,
		None,
	}

	private NPCEntity m_entity;
	private State m_state;
	/// <summary>
	/// Set only in the no-agent mode, where it is this object's own transform and is moved
	/// directly.
	/// </summary>
	private Transform m_target;
	private bool m_paused;

	private NavMeshAgent Agent => m_entity.Agent;

	public float AngularSpeed
	{
		get { return GetAngularSpeed(); }
	}

	private void Awake()
	{
		m_entity = GetComponent<NPCEntity>();
		InitState();
	}

	private void InitState()
	{
		if (Agent)
		{
			m_state = State.Agent;
		}
		else
		{
			m_target = transform;
			m_state = State.None;
		}
	}

	public void PutOnPosition(Vector3 position, float distance = 1f)
	{
		switch (m_state)
		{
			case State.Agent:
				PutOnPosition_Agent(position, distance);
				break;
			case State.Mover:
				break;
			case State.None:
				PutOnPosition_None(position);
				break;
		}
		
		// Every placement resets the animator's move speed to 0.
		SetMoveSpeed(0f);
	}

	private void PutOnPosition_Agent(Vector3 position, float distance = 1f)
	{
		// Search for a nav mesh position
		if (NavMesh.SamplePosition(position, out NavMeshHit hitInfo, distance, NavMesh.AllAreas))
		{
			Agent.Warp(hitInfo.position);
		}
		else
		{
			// If no nav mesh point lies within the distance (default 1 unit), the agent is still
			// warped to the raw position.
			Agent.Warp(position);
		}
	}

	private void PutOnPosition_None(Vector3 position)
	{
		m_target.position = position;
	}

	public void SetMoveSpeed(float speed)
	{
		m_entity.VisualCharacter.CharacterAnimators.SetMoveSpeed(speed);
	}

	public void UpdateMoveSpeed(bool overrideMoveSpeed, float moveSpeedTweak)
	{
		switch (m_state)
		{
			case State.Agent:
				UpdateMoveSpeed_Agent(overrideMoveSpeed, moveSpeedTweak);
				break;
			case State.Mover:
				break;
			case State.None:
				break;
		}
	}

	private void UpdateMoveSpeed_Agent(bool overrideMoveSpeed, float moveSpeedTweak)
	{
		// Update the move animation parameter
		if (m_entity.HasValidAnimations)
		{
			// Example: an agent moving at its full speed of 2 gives 2 / 4 = 0.5, and standing
			// still gives 0. The value is not clamped, and the tweak only scales it when
			// overrideMoveSpeed is set.
			float speed = Agent.velocity.magnitude / (Agent.speed * 2f);
			if (overrideMoveSpeed)
			{
				speed *= moveSpeedTweak;
			}

			SetMoveSpeed(speed);
		}
	}

	private float GetAngularSpeed()
	{
		switch (m_state)
		{
			case State.Agent:
				return Agent.angularSpeed;
			case State.Mover:
				return 0f;
			case State.None:
				return 0f;
		}

		return 0f;
	}

	public bool PutOnRandomPosition(Vector3 destination)
	{
		switch (m_state)
		{
			case State.Agent:
				return PutOnRandomPosition_Agent(destination);
			case State.Mover:
				// The no-agent modes report success without moving anything.
				return true;
			case State.None:
				return true;
		}

		return true;
	}

	private bool PutOnRandomPosition_Agent(Vector3 destination)
	{
		// Picks any corner of the path, from the start point to the final one, and warps there
		// after a nav mesh search within 1 unit. It then recalculates the path from the new spot
		// and applies it. A failed path calculation or SetPath returns false, possibly after the
		// warp has already happened.
		var path = new NavMeshPath();

		// Work out our path to our destination
		if (Agent.CalculatePath(destination, path))
		{
			// Pick a random point in the path
			Vector3 point = path.corners[UnityEngine.Random.Range(0, path.corners.Length)];

			// Actually put the character agent on that point
			PutOnPosition_Agent(point);

			// Recalculate our path, the movement behaviour will start from this path afterwards
			if (Agent.CalculatePath(destination, path))
			{
				// Set the new path on the agent
				if (Agent.SetPath(path))
				{
					return true;
				}
			}
		}

		return false;
	}

	public bool MoveTo(Vector3 destination, bool startAtRandomPointOnPath = false)
	{
		switch (m_state)
		{
			case State.Agent:
				// For an agent, a plain move returns false even though the destination was set;
				// only a successful random-start placement returns true. The no-agent mode
				// teleports straight to the destination.
				return MoveTo_Agent(destination, startAtRandomPointOnPath);
			case State.Mover:
				return true;
			case State.None:
				PutOnPosition_None(destination);
				return true;
		}
		PutOnPosition_None(destination);
		return true;
	}

	private bool MoveTo_Agent(Vector3 destination, bool startAtRandomPointOnPath = false)
	{
		if (startAtRandomPointOnPath)
		{
			// We want to start at a random position on the path
			return PutOnRandomPosition_Agent(destination);
		}
		else
		{
			// set the destination from where we are
			Agent.SetDestination(destination);
			return false;
		}
	}

	public void Resume()
	{
		switch (m_state)
		{
			case State.Agent:
				Agent.Resume();
				break;
			case State.Mover:
				break;
			case State.None:
				break;
		}
	}

	public bool IsPathReady()
	{
		switch (m_state)
		{
			case State.Agent:
				return !Agent.pathPending;
			case State.Mover:
				return true;
			case State.None:
				return true;
		}

		return true;
	}

	public bool AlignToPath(CharacterAnimation.AnimationEvent completeHandler)
	{
		switch (m_state)
		{
			case State.Agent:
				return AlignToPath_Agent(completeHandler);
			case State.Mover:
				return false;
			case State.None:
				return false;
		}

		return false;
	}

	private bool AlignToPath_Agent(CharacterAnimation.AnimationEvent completeHandler)
	{
		NavMeshPath path = Agent.path;

		// Needs at least two corners, because the heading runs from the path's first corner to its
		// second. With fewer corners it returns false and leaves the agent running.
		if (path.corners.Length > 1)
		{
			// Stop our character to make sure we don't continue, but do that after the path test
			Agent.Stop();

			// Find direction to the path direction
			Vector3 pathDirection = path.corners[1] - path.corners[0];
			
			// align the character to that position
			m_entity.AlignCharacterToHeading(pathDirection, completeHandler);
			return true;
		}

		return false;
	}

	public void Stop()
	{
		switch (m_state)
		{
			case State.Agent:
				Agent.Stop();
				break;
			case State.Mover:
				break;
			case State.None:
				break;
		}
	}

	public float GetRemainingDistance()
	{
		switch (m_state)
		{
			case State.Agent:
				return Agent.remainingDistance;
			case State.Mover:
				return 0f;
			case State.None:
				return 0f;
		}

		return 0f;
	}

	public float GetStoppingDistance()
	{
		switch (m_state)
		{
			case State.Agent:
				return Agent.stoppingDistance;
			case State.Mover:
				return 0f;
			case State.None:
				return 0f;
		}

		return 0f;
	}

	public bool HasArrived()
	{
		// Example: a stopping distance of 0 gives a threshold of 0.05. In the no-agent modes both
		// values are 0, so this is always true.
		return GetRemainingDistance() <= Mathf.Max(GetStoppingDistance(), 0.05f);
	}

	public void SetAngularSpeed(float speed)
	{
		switch (m_state)
		{
			case State.Agent:
				Agent.angularSpeed = speed;
				break;
			case State.Mover:
				break;
			case State.None:
				break;
		}
	}

	public void Pause()
	{
		switch (m_state)
		{
			case State.Agent:
				// Only an agent that was moving is flagged, so UnPause leaves alone an agent that
				// was already stopped, for instance after arriving. A second Pause keeps the flag.
				if (!Agent.isStopped)
				{
					m_paused = true;
					Agent.Stop();
				}
				break;
			case State.Mover:
				break;
			case State.None:
				break;
		}
	}

	public void UnPause()
	{
		switch (m_state)
		{
			case State.Agent:
				if (m_paused)
				{
					m_paused = false;
					Agent.Resume();
				}
				break;
			case State.Mover:
				break;
			case State.None:
				break;
		}
	}
}
