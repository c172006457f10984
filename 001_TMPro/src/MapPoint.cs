/*
 * Scene marker holding a map point ID. DatabaseMapPoint looks up the asset on every access, and
 * Position reads the transform cached in Awake.
 */
using UnityEngine;

public class MapPoint : MonoBehaviour
{
	[SerializeField]
	[DatabaseList("Scenes/MapPoints/")]
	private int m_mapPointID;

	private Transform m_transform;

	public int MapPointID
	{
		get
		{
			return m_mapPointID;
		}
	}

	public DatabaseMapPoint DatabaseMapPoint
	{
		get
		{
			return DatabaseLoader.MapPoints.GetAsset(m_mapPointID);
		}
	}

	public Vector3 Position
	{
		get
		{
			return m_transform.position;
		}
	}
	
	private void Awake()
	{
		m_transform = transform;
	}
}
