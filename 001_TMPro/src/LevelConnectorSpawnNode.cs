/*
 * Records its position once in Awake and keeps returning that value after later moves; draws a
 * blue gizmo sphere.
 */
using UnityEngine;

public class LevelConnectorSpawnNode : MonoBehaviour 
{
	Vector3 spawnPosition;

	void Awake()
	{
		spawnPosition = transform.position;
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(transform.position, 0.35f);
	}

	public Vector3 GetSpawnPosition()
	{
		return spawnPosition;
	}
}
