/*
 * Tracks which map points are unlocked and in which state, in separate ordinary and treasure
 * lists, and drives a compass while the loaded level has a MapBoundries. InitLoad restores both
 * lists from the overworld save, and Save writes them back as one list. SetMapPointState sends
 * each change to the right list by IsTreasure and applies UnlockedMapPoint.SetState's transition
 * rules. LevelLoaded finds the boundary and the scene's MapPoint objects. Update then refreshes
 * each compass entry's distance and angle every frame and sorts the entries farthest first.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;
using System;

public class MapManager : BaseGameManager
{
	/// <summary>
	/// Wraps one scene MapPoint with the distance and angle that MapManager.Update recalculates
	/// each frame.
	/// </summary>
	public class CompassPointInfo
	{
		private MapPoint m_mapPointData;
		private float m_compassAngle;
		private float m_distance;

		public CompassPointInfo(MapPoint mapPointData)
		{
			m_mapPointData = mapPointData;
		}

		public MapPoint MapPointData
		{
			get
			{
				return m_mapPointData;
			}
		}

		public float CompassPoint
		{
			get
			{
				return m_compassAngle;
			}
		}
		
		public float Distance
		{
			get
			{
				return m_distance;
			}
		}

		public void SetCompassAngle(float compassAngle)
		{
			m_compassAngle = compassAngle;
		}

		public void SetDistance(float distance)
		{
			m_distance = distance;
		}

		/// <summary>
		/// Known and QuestKnown points keep full scale; all others shrink with distance. With the
		/// defaults (offset 10, max 150, min scale 0.5), a distance of 85 gives t = (85-10)/150 =
		/// 0.5 and a scale of Lerp(1, 0.5, 0.5) = 0.75. Mathf.Lerp clamps t, so the scale stays 1
		/// below 10 and 0.5 beyond 160. mapPointData is null for a point that is in neither
		/// unlocked list, so this relies on the point having an entry.
		/// </summary>
		public Vector3 GetScale()
		{
			MapManager.UnlockedMapPoint mapPointData = GameManager.MapManager.GetMapPointState(m_mapPointData.DatabaseMapPoint);
			bool question = mapPointData.State == MapManager.UnlockedMapPoint.MapPointState.Known || mapPointData.State == MapManager.UnlockedMapPoint.MapPointState.QuestKnown;
			if (question)
			{
				return Vector3.one;
			}
			return Vector3.one * Mathf.Lerp(1.0f, GameManager.MapManager.CompassPointMinScale, ((Distance - GameManager.MapManager.CompassPointMinDistanceOffset) / GameManager.MapManager.CompassPointScaleMaxDistance));
		}
	}
	
	public class UnlockedMapPoint
	{
		public enum MapPointState
		{
			Non = 0,
			Known = 1,
			QuestKnown = 2,
            Discovered = 3,
			Visited = 4,
			Quest = 5,
			QuestCompleted = 6
		}

		private MapPointState m_state;
		private DatabaseMapPoint m_mapPoint;

		public UnlockedMapPoint(DatabaseMapPoint mapPoint, MapPointState state)
		{
			m_mapPoint = mapPoint;
			m_state = state;
            // Discovered is never stored: it becomes Visited here and in SetState.
            if (state == MapPointState.Discovered)
            {
                m_state = MapPointState.Visited;
            }
		}

		public MapPointState State
		{
			get
			{
				return m_state;
			}
		}

		public DatabaseMapPoint MapPoint
		{
			get
			{
				return m_mapPoint;
			}
		}

		/// <summary>
		/// Forced calls set the state directly, after the Discovered-to-Visited swap. Unforced
		/// calls apply the transitions below, and any pairing not listed, including a request for
		/// Non, leaves the state unchanged.
		/// </summary>
		public void SetState(MapPointState state, bool force)
		{
            if (state == MapPointState.Discovered)
            {
                state = MapPointState.Visited;
            }

			if (force)
			{
				m_state = state;
			}
			else
			{
				switch (state)
				{
				case MapPointState.Known:
					if (m_state == MapPointState.Non)
					{
						m_state = MapPointState.Known;
					}
					break;
				// Quest means visited and on a quest, and QuestKnown means known and on a quest. A
				// quest request therefore lands on whichever one matches how far the point has
				// been visited.
				case MapPointState.QuestKnown:
					if (m_state == MapPointState.Visited)
					{
						m_state = MapPointState.Quest;
					}
					else if (m_state == MapPointState.Non || m_state == MapPointState.Known)
					{
						m_state = MapPointState.QuestKnown;
					}					
					break;
				// Visiting keeps any quest marker: QuestKnown becomes Quest, not plain Visited.
				case MapPointState.Visited:
					if (m_state == MapPointState.Non || m_state == MapPointState.Known)
					{
						m_state = MapPointState.Visited;
					}
					else if (m_state == MapPointState.QuestKnown)
					{
						m_state = MapPointState.Quest;
					}				
					break;
				// Handled exactly like a QuestKnown request, so Non or Known ends at QuestKnown
				// rather than Quest.
				case MapPointState.Quest:
					if (m_state == MapPointState.Visited)
					{
						m_state = MapPointState.Quest;
					}
					else if (m_state == MapPointState.Non || m_state == MapPointState.Known)
					{
						m_state = MapPointState.QuestKnown;
					}
					break;
				// Completion drops the quest part and keeps the visit part: Quest becomes Visited,
				// and QuestKnown becomes Known.
				case MapPointState.QuestCompleted:
					if (m_state == MapPointState.Quest)
					{
						m_state = MapPointState.Visited;
					}
					else if (m_state == MapPointState.QuestKnown)
					{
						m_state = MapPointState.Known;
					}
					break;
				}
			}
		}

		/// <summary>
		/// States up to QuestKnown have no icon of their own; the remaining states show the
		/// database point's icon.
		/// </summary>
		public Sprite GetIcon()
		{
			switch (m_state)
			{
			case MapPointState.Non:
			case MapPointState.Known:
			case MapPointState.QuestKnown:
				return null;
			default:
				return MapPoint.Icon;
			}
		}

		public Color GetIconColor()
		{
			switch (m_state)
			{
			case MapPointState.Quest:
				return Color.yellow;
			}
			return Color.white;
		}
	}

	[SerializeField]
	private float m_maxVisibleDistance = 500.0f;

	[SerializeField]
	private Sprite m_knownMapPointIcon;
	
	private List<CompassPointInfo> m_compassPoints = new List<CompassPointInfo>();
	private MapBoundries m_boundary;
	private List<UnlockedMapPoint> m_unlockedMapPoints = new List<UnlockedMapPoint>();
	private List<UnlockedMapPoint> m_unlockedTreasurePoints = new List<UnlockedMapPoint>();
	[SerializeField]
	private float m_compassPointScaleMaxDistance = 150.0f;
	[SerializeField]
	private float m_compassPointMinScale = .5f;
	[SerializeField]
	private float m_compassPointMinDistanceOffset = 10.0f;

	[SerializeField]
	private Texture m_compassTexture;

	public float MaxVisibleDistance
	{
		get
		{
			return m_maxVisibleDistance;
		}
	}
	
	/// <summary>
	/// Both this and IsOverworld only test whether LevelLoaded found a MapBoundries.
	/// </summary>
	public bool CompassActive
	{
		get
		{
			return m_boundary != null;
		}
	}

	public float CompassPointScaleMaxDistance
	{
		get
		{
			return m_compassPointScaleMaxDistance;
		}
	}
	
	public float CompassPointMinScale
	{
		get
		{
			return m_compassPointMinScale;
		}
	}
	
	public float CompassPointMinDistanceOffset
	{
		get
		{
			return m_compassPointMinDistanceOffset;
		}
	}

	public override void InitLoad()
	{
		base.InitLoad();
		InitLoad(GameManager.SaveGame.CurrentSave.OverworldSave);
	}

	/// <summary>
	/// Saved entries whose ID no longer resolves are skipped. The stored int is cast straight to
	/// MapPointState, so a saved Discovered is turned into Visited by the constructor. Entries are
	/// appended without clearing, so Reset has to run before loading another save, or entries would
	/// be duplicated.
	/// </summary>
	private void InitLoad(OverworldSave overworldSave)
	{
		if (overworldSave.HasContent)
		{
			if (overworldSave.UnlockedMapPoints != null)
			{
				for (int i = 0; i < overworldSave.UnlockedMapPoints.Length; i++)
				{
					DatabaseMapPoint mapPoint = DatabaseLoader.MapPoints.GetAsset(overworldSave.UnlockedMapPoints[i].MapPointID);
					if (mapPoint != null)
					{
						UnlockedMapPoint unlockedMapPoint = new UnlockedMapPoint(mapPoint, (UnlockedMapPoint.MapPointState)overworldSave.UnlockedMapPoints[i].State);
						if (mapPoint.IsTreasure)
						{
							m_unlockedTreasurePoints.Add(unlockedMapPoint);
						}
						else
						{
							m_unlockedMapPoints.Add(unlockedMapPoint);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A new compass list is built on each load with a boundary. Without a boundary the old list is
	/// kept but ignored, because Update and CompassActive check m_boundary.
	/// </summary>
	public override void LevelLoaded()
	{
		base.LevelLoaded();
		m_boundary = FindObjectOfType<MapBoundries>();
		if (m_boundary)
		{
			MapPoint[] mapPoints = FindObjectsOfType<MapPoint>();
			m_compassPoints = new List<CompassPointInfo>();
			for (int i = 0; i < mapPoints.Length; i++)
			{
				m_compassPoints.Add(new CompassPointInfo(mapPoints[i]));
			}
			GameManager.GUIManager.DisplayCompass();
		}
		else
		{
			GameManager.GUIManager.StopCompass();
		}
	}

	public override void LevelUnloading()
	{
		base.LevelUnloading();
		if (CompassActive)
		{
			GameManager.GUIManager.StopCompass();
		}
	}

	public bool IsOverworld()
	{
		return m_boundary != null;
	}

	public bool IsInWorld(DatabaseWorld world)
	{
		return GameManager.LevelManager.CurrentZone.World == world;
	}

	/// <summary>
	/// When there is no player target, nothing is updated and the previous values stay.
	/// </summary>
	private void Update()
	{
		if (m_boundary)
		{
			Transform targetTransform = GameManager.PlayerManager.GetTarget();
			if (targetTransform)
			{
				Vector3 playerPosition = targetTransform.position;
				for (int i = 0; i < m_compassPoints.Count; i++)
				{
                    // The distance is full 3D, but the direction below has y zeroed, so height
                    // affects only the distance.
                    m_compassPoints[i].SetDistance(Vector3.Distance(playerPosition, m_compassPoints[i].MapPointData.transform.position));
                    Vector3 dirToZoneMap = m_compassPoints[i].MapPointData.transform.position - playerPosition;
					dirToZoneMap.y = 0;
					float compassAngle = FoMUtility.AngleBetween(dirToZoneMap, GetMapViewDirection3D(), Vector3.up);
                    // AngleBetween compares the flat direction with the flattened camera forward
                    // around the up axis, and its result is stored negated.
                    m_compassPoints[i].SetCompassAngle(-compassAngle);
                }
                // Sorts in descending order of distance, so the farthest point is first and the
                // nearest is last.
                m_compassPoints.Sort((MapManager.CompassPointInfo x, MapManager.CompassPointInfo y) => { return y.Distance.CompareTo(x.Distance); });

			}
		}
	}
	
	/// <summary>
	/// Returns (0,0) when there is no boundary or no target; Vector3.zero converts implicitly to
	/// Vector2.
	/// </summary>
	private Vector2 GetBoundryPosition()
	{
		if (m_boundary)
		{
			Transform t = GameManager.PlayerManager.GetTarget();
			if (t)
			{
				return m_boundary.GetMapNormalizedPosition(GameManager.PlayerManager.GetTarget().position);
			}
		}

		return Vector3.zero;
	}
	
	/// <summary>
	/// Maps the normalized position onto map coordinates: x runs right from m_worldPosition, and y
	/// is (1 - v) times the negative height. Example: with position (0,0), size (400,200) and
	/// normalized (0.75,0.25), the result is (300, 0.75 * -200 = -150). m_boundary is dereferenced
	/// directly, so this needs a boundary.
	/// </summary>
	public Vector2 GetMapPosition()
	{
		Vector2 boundryPosition = GetBoundryPosition();
		return m_boundary.m_worldPosition + new Vector2(boundryPosition.x * m_boundary.m_worldSize.x, (1.0f - boundryPosition.y) * -m_boundary.m_worldSize.y);
	}

	public Vector2 GetMapViewDirection()
	{
		BaseCamera currentCamera = GameManager.CameraManager.CurrentCamera;
		if (currentCamera)
		{
			Vector3 forward = currentCamera.Socket.forward;
			return new Vector2(forward.x, forward.z);
		}

		return Vector2.zero;
	}

	/// <summary>
	/// The y component is zeroed but the vector is not re-normalized. With no camera, Vector2.zero
	/// converts to Vector3.zero.
	/// </summary>
	public Vector3 GetMapViewDirection3D()
	{
		BaseCamera currentCamera = GameManager.CameraManager.CurrentCamera;
		if (currentCamera)
		{
			Vector3 forward = currentCamera.Socket.forward;
			return new Vector3(forward.x, 0, forward.z);
		}

		return Vector2.zero;
	}

	/// <summary>
	/// Compares the boundary's forward, flattened to X/Z, with the camera's flat forward; this
	/// needs m_boundary to be set.
	/// </summary>
	public float GetMapViewAngle()
	{
		Vector2 worldForward = new Vector2(m_boundary.transform.forward.x, m_boundary.transform.forward.z);
        return FoMUtility.AngleBetween(worldForward, GetMapViewDirection());
	}

	/// <summary>
	/// Treasure entries follow ordinary ones, and InitLoad splits them again by IsTreasure, so
	/// their order does not matter for a round trip.
	/// </summary>
	public OverworldSave Save()
	{
		List<UnlockedMapPoint> unlockedMapPoints = new List<UnlockedMapPoint>();
		for (int i = 0; i < m_unlockedMapPoints.Count; i++)
		{
			unlockedMapPoints.Add(m_unlockedMapPoints[i]);
		}
		for (int i = 0; i < m_unlockedTreasurePoints.Count; i++)
		{
			unlockedMapPoints.Add(m_unlockedTreasurePoints[i]);
		}

		return new OverworldSave(unlockedMapPoints);
	}
	
	/// <summary>
	/// Only runs when MapEnabled. Each of the zone's point IDs is moved toward Visited through the
	/// unforced SetState rules.
	/// </summary>
	public void ZoneVisited(DatabaseZone zone)
	{
		if (MapEnabled())
		{
			for (int i = 0; i < zone.m_mapPointIDs.Count; i++)
			{
				SetMapPointState(zone.m_mapPointIDs[i], UnlockedMapPoint.MapPointState.Visited);
			}
		}
	}
	
	/// <summary>
	/// Unforced Non requests are dropped here, IDs with no asset are ignored, and a forced Non
	/// removes an existing entry.
	/// </summary>
	public void SetMapPointState(int mapPointID, UnlockedMapPoint.MapPointState state, bool force = false)
	{
		if (state != UnlockedMapPoint.MapPointState.Non || force)
		{
			DatabaseMapPoint mapPoint = DatabaseLoader.MapPoints.GetAsset(mapPointID);
			if (mapPoint != null)
			{
				if (mapPoint.IsTreasure)
				{
					SetMapPointState(mapPoint, m_unlockedTreasurePoints, state, force);
				}
				else
				{
					SetMapPointState(mapPoint, m_unlockedMapPoints, state, force);
				}
			}
		}
	}

	/// <summary>
	/// Only the first entry with a matching ID is handled before returning. If no entry matches, a
	/// new one is added in the requested state and flagged as new. A forced Non on a point not yet
	/// listed therefore adds an entry in state Non.
	/// </summary>
	private void SetMapPointState(DatabaseMapPoint mapPoint, List<UnlockedMapPoint> mapPoints, UnlockedMapPoint.MapPointState state, bool force)
	{
		for (int i = 0; i < mapPoints.Count; i++)
		{
			if (FoMGUID.IsID(mapPoints[i].MapPoint.ID, mapPoint.ID))
			{
				if (state == UnlockedMapPoint.MapPointState.Non && force)
				{
					GameManager.NewEntryManager.UnSetMapPoint(mapPoints[i].MapPoint.ID);
					mapPoints.RemoveAt(i);
				}
				else
				{
					mapPoints[i].SetState(state, force);
				}
				
				return;
			}
		}
		mapPoints.Add(new UnlockedMapPoint(mapPoint, state));
		GameManager.NewEntryManager.SetMapPointNew(mapPoint.ID);;
	}

	public List<CompassPointInfo> GetCompassPoints()
	{
		return m_compassPoints;
	}
	
	/// <summary>
	/// True when the journal requirement is met or the game is not a story game.
	/// </summary>
	private bool MapEnabled()
	{
		return DatabaseLoader.GlobalSettings.gui.m_journalRequirement.IsRequirementMet() || !GameManager.IsStoryGame;
	}
	
	public bool MapVisible()
	{
		return (m_unlockedMapPoints.Count > 0 || m_unlockedTreasurePoints.Count > 0) && MapEnabled();
	}

	/// <summary>
	/// Returns an index into WarpManager's map warp list, not into m_unlockedMapPoints. It uses the
	/// current zone's first map point, or else the first unlocked ordinary point in the same world.
	/// It gives -1 if that point has no warp entry, without trying the others.
	/// </summary>
	public int GetCurrentMapPointIndex()
	{
		List<int> mapPoints = GameManager.LevelManager.CurrentZone.m_mapPointIDs;
		if (mapPoints.Count > 0)
		{
			return GetUnlockedMapPointIndex(mapPoints[0]);
		}
		else
		{	

			DatabaseWorld world = GameManager.LevelManager.CurrentZone.World;
			for (int i = 0; i < m_unlockedMapPoints.Count; i++)
			{
				if (m_unlockedMapPoints[i].MapPoint.World == world)
				{
					return GetUnlockedMapPointIndex(m_unlockedMapPoints[i].MapPoint.ID);
				}
			}
		}

		return -1;
	}

	private int GetUnlockedMapPointIndex(int id)
	{
        List<WarpManager.MapWarpEntry> mapWarps = GameManager.WarpManager.GetMapWarpList(false);
		for (int i = 0; i < mapWarps.Count; i++)
		{
			if (FoMGUID.IsID(mapWarps[i].MapPoint.MapPoint.ID, id))
			{
				return i;
			}
		}

		return -1;
	}
	
	public List<UnlockedMapPoint> GetUnlockedMapPoints()
	{
		return m_unlockedMapPoints;
	}

	public List<UnlockedMapPoint> GetUnlockedTreasurePoints()
	{
		return m_unlockedTreasurePoints;
	}

	public UnlockedMapPoint.MapPointState GetMapPointState(int mapPointID)
	{
		// The ID is resolved to its asset and both lists are searched; unlisted points report Non,
		// the same as a stored Non.
		UnlockedMapPoint mapPoint = GetMapPointState(DatabaseLoader.MapPoints.GetAsset(mapPointID));
		if (mapPoint != null)
		{
			return mapPoint.State;
		}
		return UnlockedMapPoint.MapPointState.Non;
	}

	/// <summary>
	/// Matches by reference to the database asset, not by ID.
	/// </summary>
	public UnlockedMapPoint GetMapPointState(DatabaseMapPoint mapPoint)
	{
		for (int i = 0; i < m_unlockedMapPoints.Count; i++)
		{
			if (m_unlockedMapPoints[i].MapPoint == mapPoint)
			{
				return m_unlockedMapPoints[i];
			}
		}
		for (int i = 0; i < m_unlockedTreasurePoints.Count; i++)
		{
			if (m_unlockedTreasurePoints[i].MapPoint == mapPoint)
			{
				return m_unlockedTreasurePoints[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Treasure points are sent toward Quest and others toward Visited, both unforced, so existing
	/// states change only as SetState's rules allow.
	/// </summary>
	public void DebugUnlockAllMapPoints()
	{
		GenericIDList<DatabaseMapPoint> mapPoints = DatabaseLoader.MapPoints;
		for (int i = 0; i < mapPoints.Count; i++)
		{
			if (mapPoints[i].IsTreasure)
			{
				SetMapPointState(mapPoints[i].ID, UnlockedMapPoint.MapPointState.Quest);

			}
			else
			{
				SetMapPointState(mapPoints[i].ID, UnlockedMapPoint.MapPointState.Visited);

			}
		}
	}

	public Sprite GetKnownMapPointIcon()
	{
		return m_knownMapPointIcon;
	}

    /// <summary>
    /// Unlocked lists and compass data are cleared before base.Reset, ready for a new InitLoad.
    /// </summary>
    public override void Reset()
    {
        m_boundary = null;

        m_compassPoints.Clear();
        m_unlockedMapPoints.Clear();
        m_unlockedTreasurePoints.Clear();
        base.Reset();
    }
}
