using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public abstract class DirectionTrigger : MonoBehaviour
{
	#region Variables
	
	private enum Direction
	{
		Forward,
		Back
	}
	
	private Direction enteredDirection;
	
	public Vector3 size;
	
	protected abstract void TriggerBack();
	
	protected abstract void TriggerForward();
	
	#endregion
	
	#region Unity Methods
	
	void OnTriggerEnter(Collider c)
	{
		if(c.GetComponent<FoMPlayerController>())
		{
			enteredDirection = GetDirection(c.transform.position);
			
			if(enteredDirection == Direction.Forward)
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
		if(c.GetComponent<FoMPlayerController>())
		{
			Direction exitDirection = GetDirection(c.transform.position);
			
			if(exitDirection == enteredDirection)
			{
				if(exitDirection == Direction.Forward)
				{
					// exited forward - reverse triggers
					TriggerForward();
				}
				else
				{
					// exited back - reverse triggers
					TriggerBack();
				}
			}
		}
	}

	#endregion
	
	#region Private Methods
	
	Direction GetDirection(Vector3 position)
	{
		if(transform.InverseTransformPoint(position).z > 0.0f)
		{
			return Direction.Forward;
		}
		else
		{
			return Direction.Back;
		}
	}
	#endregion
	
	#region Debug Draw

	void OnDrawGizmos() {
		Gizmos.matrix = transform.localToWorldMatrix;
		
		Vector3 cubeSize = ((BoxCollider)GetComponent<Collider>()).size;
		cubeSize.z = cubeSize.z * 0.5f;
		
		Vector3 forwardZoneCenter = Vector3.forward * (cubeSize.z*0.5f);
		Vector3 backZoneCenter = -Vector3.forward * (cubeSize.z*0.5f);
		
		if(transform.InverseTransformPoint(Camera.current.transform.position).z < 0.0f)
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawCube(forwardZoneCenter, cubeSize);
			Gizmos.color = Color.red;
			Gizmos.DrawCube(backZoneCenter, cubeSize);
		}
		else
		{
			Gizmos.color = Color.red;
			Gizmos.DrawCube(backZoneCenter, cubeSize);
			Gizmos.color = Color.blue;
			Gizmos.DrawCube(forwardZoneCenter, cubeSize);
		}
	}

	[ContextMenu("Remove Component")]
	void Remove()
	{
#if UNITY_EDITOR
		if (GetComponents<Component>().Length == 2)
			DestroyImmediate(this);
		else
			DestroyImmediate(GetComponent<DirectionTrigger>());
#endif
	}
	
	[ContextMenu("Reset")]
	void Reset()
	{
	}

	#endregion
}
