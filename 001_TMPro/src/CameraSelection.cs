/*
 * Pairs a camera with a utility value and asks the camera manager to activate the pair.
 */
using UnityEngine;

[System.Serializable]
public class CameraSelection
{
    public BaseCamera m_camera;

    public float m_utilityValue;

    public CameraSelection()
    {

    }

    public void Activate()
    {
        GameManager.CameraManager.ActivateCamera(this);
    }
}
