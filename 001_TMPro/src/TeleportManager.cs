/*
 * Moves the player to a spawn node, then activates a camera. The camera can be given as a
 * selection, as an ID, or as a camera object, which is skipped when it is null or destroyed.
 */
using UnityEngine;

public class TeleportManager : BaseGameManager
{
    public void Teleport(CameraSelection camera, Transform spawnNode)
    {
        GameManager.PlayerManager.TeleportPlayer(spawnNode);
        GameManager.CameraManager.ActivateCamera(camera);
    }

    public void Teleport(BaseCamera camera, Transform spawnNode)
    {
        GameManager.PlayerManager.TeleportPlayer(spawnNode);

        if (camera)
        {
            GameManager.CameraManager.ActivateCamera(camera);
        }
    }

    public void Teleport(int cameraID, Transform spawnNode)
    {
        GameManager.PlayerManager.TeleportPlayer(spawnNode);
        GameManager.CameraManager.ActivateCamera(cameraID, false);
    }
}
