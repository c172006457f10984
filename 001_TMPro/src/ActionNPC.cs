/*
 * Looks up the NPC spawner with npcSpawnerID in the current level's critter manager and applies
 * spawn, despawn, hide or show to it. EndAction is called whether or not a spawner was found.
 */
using UnityEngine;

[ActionAttribute(Action="AI Action/NPC", Type = ActionAttribute.ActionType.Object)] 
public class ActionNPC : ActionBase
{
    public enum NPCActionType
    {
        Spawn,
        DeSpawn,
        Hide,
        Show
    }

    public NPCActionType npcActionType = NPCActionType.DeSpawn;
    public int npcSpawnerID = 0;

	protected override void Activate()
	{
		NPCSpawner spawner = GameManager.LevelManager.GetCurrentLevel().CritterManager.GetSpawner(npcSpawnerID);

        // When no spawner matches the ID, nothing happens here and the action still ends below.
        if (spawner)
        {
            switch (npcActionType)
            {
                case NPCActionType.Spawn:   spawner.Spawn(false);  break;
                case NPCActionType.DeSpawn: spawner.DeSpawn();      break;
                case NPCActionType.Hide:    spawner.Hide();         break;
                case NPCActionType.Show:    spawner.Show();			break;
            }
        }
                        
		EndAction();
	}
}
