/*
 * Tracks every BaseCamera in the scene for a level and decides which one starts active. Init and
 * DisableAll both rescan the scene and put each camera through DeactivateInit. After Init every
 * camera is off until the start selection, or a camera looked up by ID, is handed to
 * GameManager.CameraManager. The cameras array is only filled by these scans, so GetCamera and the
 * activation methods need Init or DisableAll to have run.
 */
using UnityEngine;

public class LevelCameraManager : BaseLevelManager
{
    public BaseCamera startCamera;
    public CameraSelection m_startCameraSelection = new CameraSelection();
    public GameObject cameraTriggers;
    public GameObject cameraVolumes;
    public GameObject camerasParent;
    public GameObject cameraPaths;
    public GameObject cameraRails;
    public GameObject cameraPathSystem;

    [SerializeField]
    public BaseCamera[] cameras;

    /// <summary>
    /// adds cameras, but only initlizes them, so all cameras start off
    /// </summary>
    public override void Init()
    {
        cameras = FindObjectsOfType<BaseCamera>();

        DisableAll();

        // Falls back to the first camera found when none was assigned, in whatever order
        // FindObjectsOfType returned them.
        if (!startCamera && cameras.Length > 0)
        {
            startCamera = cameras[0];
        }
    }

    public CameraSelection GetStartCamera()
    {
        // Fills the selection lazily on first request. The assigned start camera wins, then the
        // first scanned camera. With neither, the selection is returned with no camera set.
        if (!m_startCameraSelection.m_camera)
        {
            if (startCamera)
            {
                m_startCameraSelection.m_camera = startCamera;
            }
            else if (cameras.Length > 0)
            {
                m_startCameraSelection.m_camera = cameras[0];
            }
        }

        return m_startCameraSelection;
    }

    public void ActivateStartCamera()
    {
        GameManager.CameraManager.ActivateCamera(GetStartCamera());
    }

    public void ActivateCamera(int cameraID)
    {
        BaseCamera camera = GetCamera(cameraID);
        if (camera)
        {
            GameManager.CameraManager.ActivateCamera(camera);
        }
    }

    public BaseCamera GetCamera(int cameraID)
    {
        for (int i = 0; i < cameras.Length; i++)
        {
            if (FoMGUID.IsID(cameraID, cameras[i].ID))
            {
                return cameras[i];
            }
        }
        return null;
    }

    public void SetActiveEditorCamera(int cameraID)
    {
        BaseCamera camera = GetCamera(cameraID);

        if (camera)
        {
            SetActiveEditorCamera(camera);
        }
    }

    public void SetActiveEditorCamera(BaseCamera camera)
    {
        // Turns every camera off first so only the chosen camera's Camera component ends up
        // enabled.
        DisableAll();
        camera.Camera.enabled = true;
    }

    private void DisableAll()
    {
        cameras = FindObjectsOfType<BaseCamera>();

        for (int i = 0; i < cameras.Length; i++)
        {
            cameras[i].DeactivateInit();
        }
    }

    [ContextMenu("Remove Component")]
    void RemoveComponent()
    {
    }

    public void SetStartCamera(BaseCamera camera)
    {
        m_startCameraSelection.m_camera = camera;
    }
}
