/*
 * Defines a rectangle of size m_boundry in the object's local X/Z plane, turns world positions
 * into coordinates from 0 to 1 inside it, and draws its outline as a gizmo when selected.
 * MapManager reads m_worldPosition and m_worldSize to place the result on the map.
 */
using UnityEngine;

public class MapBoundries : MonoBehaviour 
{
	public Vector2 m_worldPosition;
	public Vector2 m_worldSize;
	public Vector2 m_boundry;

	private Transform m_transform;

	private void Awake()
	{
		m_transform = transform;
	}

	/// <summary>
	/// Example: with m_boundry (200,100) and a local point (50, y, -25), x = (50+100)/200 = 0.75
	/// and y = (-25+50)/100 = 0.25. Points outside the rectangle fall below 0 or above 1. A zero
	/// extent gives infinite or NaN values. This relies on m_transform being set in Awake.
	/// </summary>
	public Vector2 GetMapNormalizedPosition(Vector3 position)
	{
		Vector3 pos = m_transform.InverseTransformPoint(position);
		float halfX = m_boundry.x * .5f;
		float halfZ = m_boundry.y * .5f;
		float xPosition = (pos.x + halfX) / m_boundry.x;
		float yPosition = (pos.z + halfZ) / m_boundry.y;
		return new Vector2(xPosition, yPosition);
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		Vector3 myPosition = transform.position;
		myPosition.y = 0;

		float halfX = m_boundry.x * .5f;
		float halfZ = m_boundry.y * .5f;

		Vector3 pointA = new Vector3(-halfX, 0, halfZ);
		Vector3 pointB = new Vector3(halfX, 0, halfZ);
		Vector3 pointC = new Vector3(-halfX, 0, -halfZ);
		Vector3 pointD = new Vector3(halfX, 0, -halfZ);

		// The corners are in local space; this matrix makes the outline follow the object's
		// position, rotation and scale.
		Gizmos.matrix = transform.localToWorldMatrix;
		
		Gizmos.DrawLine(pointA, pointB);
		Gizmos.DrawLine(pointC, pointD);
		Gizmos.DrawLine(pointA, pointC);
		Gizmos.DrawLine(pointB, pointD);
	}
}
