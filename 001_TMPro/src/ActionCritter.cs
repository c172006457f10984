/*
 * Spawns or despawns critters through the assigned spawner, then ends; with no spawner it only
 * ends.
 */
using UnityEngine;

[Action("AI Action/Critter", ActionAttribute.ActionType.Other)]
public class ActionCritter : ActionBase
{
  /// <summary>
  /// Defaults to Spawn.
  /// </summary>
  public ActionCritter.CritterActionType m_actionType;
  public CritterSpawner m_spawner;

  protected override void Activate()
  {
    if ((Object) this.m_spawner != (Object) null)
    {
      if (this.m_actionType == ActionCritter.CritterActionType.DeSpawn)
        this.m_spawner.DeSpawnAll();
      else if (this.m_actionType == ActionCritter.CritterActionType.Spawn)
        this.m_spawner.Spawn();
    }
    this.EndAction();
  }

  public enum CritterActionType
  {
    Spawn,
    DeSpawn,
  }
}
