/*
 * Places the player in one of two ways. LastConnector uses the saved connector. Node teleports
 * with camera and spawnNode, then activates the player. The action ends in the same call either
 * way.
 */
using UnityEngine;

[ActionAttribute(Action="Player/Spawn", Type = ActionAttribute.ActionType.Object)] 
public class ActionSpawnPlayer : ActionBase
{
    public enum SpawnType
    {
        LastConnector,
        Node
    }

    public SpawnType spawnType = SpawnType.Node;

    public Transform spawnNode = null;
	public BaseCamera camera = null;


	protected override void Activate()
	{
	    switch (spawnType)
	    {
            case SpawnType.LastConnector:

                GameManager.Instance.ActivateAtSavedConnector();

                break;

            case SpawnType.Node:

                GameManager.TeleportManager.Teleport(camera, spawnNode);
				GameManager.PlayerManager.ActivatePlayer();

                break;
	    }

		EndAction();
	}
}
