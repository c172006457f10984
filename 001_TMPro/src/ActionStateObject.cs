/*
 * Switches the object between authored ActionState presets, each setting whether it is active and
 * optionally its local position, rotation and scale. The chosen state's ID is what GetState
 * reports for saving, and LoadState reapplies a saved ID through the same lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionStateObject : ActionBaseObject
{
	[SerializeField]
	public List<ActionState> actionStates = new List<ActionState>();

	/// <summary>
	/// Null until a state is applied; GetState then reports -1.
	/// </summary>
	private int? currentState = null;

	public override void LoadState ()
	{
		int state = GetSavedState ();
		if (state != -1) 
		{
			SetActionState(state);
		}
	}

	protected override int GetState ()
	{
		if (currentState != null)
		{
			return (int)currentState;
		}
		return -1;
	}

	void SetActionState(int stateID)
	{
		// IDs with no matching entry are ignored, leaving the current and saved state unchanged.
		ActionState state = actionStates.Find (x => FoMGUID.IsID(x.ID, stateID));
		if (state != null) 
		{
			currentState = stateID;
			SetActionState(state);
			SaveState();
		}
	}

	public void SetActionState(ActionState actionState)
	{
		// Activity is always applied; each transform value only when its use flag is set.
		gameObject.SetActive (actionState.active);
		if (actionState.usePosition) 
		{
			transform.localPosition = actionState.position;
		}
		if (actionState.useRotation) 
		{
			transform.localEulerAngles = actionState.rotation;
		}
		if (actionState.useScale) 
		{
			transform.localScale = actionState.scale;
		}
	}

	[Serializable]
	public class ActionState:IDIndieObject
	{
		[NonSerialized]
		public bool foldout = false;
		public bool active = true;
		public bool usePosition = false;
		public Vector3 position;
		public bool useRotation = false;
		public Vector3 rotation;
		public bool useScale = false;
		public Vector3 scale;

		public ActionState():base("State")
		{

		}
	}
}
