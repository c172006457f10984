/*
 * Sets a map point's state through the map manager, passing the force flag, and ends immediately.
 */
using UnityEngine;

[Action("Map/Set MapPoint State", ActionAttribute.ActionType.Content)]
public class ActionMapPoint : ActionBase
{
  [SerializeField]
  [DatabaseList("Scenes/MapPoints/", false, true)]
  private int m_mapPointID;
  [SerializeField]
  private MapManager.UnlockedMapPoint.MapPointState m_state;
  [SerializeField]
  private bool m_force;

  protected override void Activate()
  {
    GameManager.MapManager.SetMapPointState(this.m_mapPointID, this.m_state, this.m_force);
    this.EndAction();
  }
}
