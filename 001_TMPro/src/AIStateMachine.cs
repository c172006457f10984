/*
 * Builds a list of whichever critter behaviours this object has, for the state machine. Update is
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIStateMachine : MonoBehaviour
{
	public MonoBehaviour currentBehaviour;

	public int currentState;

	private List<MonoBehaviour> enabledBehaviours;

	private void Awake()
	{
		enabledBehaviours = new List<MonoBehaviour>
		{
			GetComponent<WanderCritterBehaviour>()
		};
		// GetComponent gives null when the component is absent, so the list can end up empty.
		enabledBehaviours.RemoveAll((MonoBehaviour x) => x == null);
	}

	private void Update()
	{
	}
}
