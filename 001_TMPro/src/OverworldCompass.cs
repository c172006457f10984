/*
 * Each frame while the compass is active, this fetches compass points from the map manager and
 * sizes the icon template list to match. It then places each icon on a circle around the compass
 * centre. The compass image is counter-rotated by the map view angle. Icons are hidden for points
 * that have no state or a state not above zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class OverworldCompass : MonoBehaviour 
{
	public GUITemplateList m_mapIcons;
	public RectTransform m_compassImage;
	public RectTransform m_mapIconOrigin;


	void Update()
	{
		if (GameManager.MapManager.CompassActive)
		{
			List<MapManager.CompassPointInfo> compassPoints = GameManager.MapManager.GetCompassPoints();
			m_mapIcons.InitInstances (compassPoints.Count);
			for (int i = 0; i < compassPoints.Count; i++)
				SetMapPoint(m_mapIcons.ItemTemplates[i], compassPoints[i]);

			m_compassImage.rotation = Quaternion.Euler(0,0, -GameManager.MapManager.GetMapViewAngle());
		}
	}

	public void SetMapPoint (GUITemplate mapIcon, MapManager.CompassPointInfo mapPoint)
	{
		MapManager.UnlockedMapPoint mapPointState = GameManager.MapManager.GetMapPointState (mapPoint.MapPointData.DatabaseMapPoint);
		if (mapPointState != null && mapPointState.State > 0)
		{
			//Okay this is pretty lame, but C# cannot pass a ref or out from a Vector2 element
			float radius;
			// The icon origin's y offset serves as the radius of the circle.
			radius = m_mapIconOrigin.anchoredPosition.y;

			float radAngle = mapPoint.CompassPoint * Mathf.Deg2Rad;
			bool eligible = mapPointState.State == MapManager.UnlockedMapPoint.MapPointState.Known || mapPointState.State == MapManager.UnlockedMapPoint.MapPointState.QuestKnown;

			float x = Mathf.Sin(radAngle);
			float y = Mathf.Cos(radAngle);
			// Angle 0 gives (0, radius), straight up, and 90 gives (radius, 0), so angles run
			// clockwise from the top.
			Vector2 anchorPosition = new Vector2(x ,y ) * radius;

			mapIcon.gameObject.SetActive(true);
			mapIcon.GetComponent<RectTransform>().anchoredPosition = anchorPosition;
			mapIcon.GetComponent<RectTransform>().localScale = mapPoint.GetScale ();

			mapIcon.OnUpdateGUI(GUIStrings.Icon, new ViewData(ViewData.Action.Color, mapPointState.GetIconColor(), mapPointState.GetIcon()));
			// The destination marker is shown only for Known or QuestKnown points.
			mapIcon.OnUpdateGUI(GUIStrings.Destination, new ViewData(ViewData.Action.SetActive, eligible));
		}
		else 
		{
			mapIcon.gameObject.SetActive(false);
		}
	}
}
