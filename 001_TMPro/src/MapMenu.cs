/*
 * Places a direction marker at the map position and view angle that the map manager reports, but
 * only in the overworld inside the given world; otherwise the marker is hidden.
 */
using UnityEngine;

public class MapMenu : MonoBehaviour
{
	public RectTransform	m_directionMarker;
    public bool             m_debug;
	
	public void SetPositionInWorld(DatabaseWorld world)
	{
		if (GameManager.MapManager.IsOverworld() && GameManager.MapManager.IsInWorld(world))
		{
			m_directionMarker.gameObject.SetActive(true);
			m_directionMarker.localPosition = GameManager.MapManager.GetMapPosition();
			m_directionMarker.localEulerAngles = new Vector3(0, 0, GameManager.MapManager.GetMapViewAngle());
		}
		else
		{
			m_directionMarker.gameObject.SetActive(false);
		}
    }

    void Update ()
    {
        // In debug mode the marker is shown and moved every frame, regardless of world.
        if (m_debug)
        {
			m_directionMarker.gameObject.SetActive(true);
            m_directionMarker.localPosition = GameManager.MapManager.GetMapPosition();
            m_directionMarker.localEulerAngles = new Vector3(0, 0, GameManager.MapManager.GetMapViewAngle());
        }
    }
}
