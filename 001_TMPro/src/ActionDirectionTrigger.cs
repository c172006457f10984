/*
 * Splits a box trigger into a front and a back half along local z, and fires the dual trigger's On
 * or Off action for the player. Entering fires the action of the side opposite the entry side.
 * Leaving again on the entry side fires that side's action, undoing it, while passing straight
 * through leaves the entry action in place.
 */
using UnityEngine;

public class ActionDirectionTrigger : ActionDualTrigger
{
	enum Direction { Forward, Back }

	Direction enteredDirection;
	public Vector3 size;

	void OnTriggerEnter(Collider c)
	{
		if (c.GetComponent<FoMPlayerController>())
		{
			enteredDirection = GetDirection(c.transform.position);

			if (enteredDirection == Direction.Forward)
			{
				TriggerBack();
			}
			else
			{
				TriggerForward();
			}
		}
	}

	void OnTriggerExit(Collider c)
	{
		if (c.GetComponent<FoMPlayerController>())
		{
			Direction exitedDirection = GetDirection(c.transform.position);

			if (exitedDirection == enteredDirection)
			{
				if (exitedDirection == Direction.Forward)
				{
					TriggerForward();
				}
				else
				{
					TriggerBack();
				}
			}
		}
	}

	Direction GetDirection(Vector3 position)
	{
		Direction direction;

		// Positive local z is forward; a point exactly on the plane counts as back.
		if (transform.InverseTransformPoint(position).z > 0)
		{
			direction = Direction.Forward;
		}
		else
		{
			direction = Direction.Back;
		}

		return direction;
	}

	void TriggerBack()
	{
		TriggerOff();
	}

	void TriggerForward()
	{
		TriggerOn();
	}

	void OnDrawGizmos()
	{
		Gizmos.matrix = transform.localToWorldMatrix;

		// The cast needs the collider to be a BoxCollider. Each half is half the box depth,
		// centred a quarter depth from the middle; a depth of 2 gives two 1-deep cubes at z =
		// ±0.5.
		Vector3 boundsSize = ((BoxCollider)GetComponent<Collider>()).size;
		boundsSize.z = boundsSize.z * 0.5f;

		Vector3 forwardPosition = Vector3.forward * (boundsSize.z * 0.5f);
		Vector3 backPosition = -Vector3.forward * (boundsSize.z * 0.5f);

		// Draws the half farther from the scene camera first: blue for forward, red for back.
		if (transform.InverseTransformPoint(Camera.current.transform.position).z < 0)
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawCube(forwardPosition, boundsSize);

			Gizmos.color = Color.red;
			Gizmos.DrawCube(backPosition, boundsSize);
		}
		else
		{
			Gizmos.color = Color.red;
			Gizmos.DrawCube(backPosition, boundsSize);

			Gizmos.color = Color.blue;
			Gizmos.DrawCube(forwardPosition, boundsSize);
		}
	}

	[ContextMenu("Remove Component")]
	void Remove()
	{

	}

	[ContextMenu("Reset")]
	void Reset()
	{

	}
}
