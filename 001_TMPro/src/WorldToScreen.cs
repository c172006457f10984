using UnityEngine;

/// <summary>
/// Keeps a screen-space UI object over a point in the world: the position of worldParent when one
/// is set, otherwise worldPosition, plus worldOffset in world units. The point is projected through
/// m_customCamera when set, otherwise through the game's current camera, and the object is moved
/// there every LateUpdate, after the world has moved. The object stays where it is while the point
/// is behind the camera or there is no camera.
/// </summary>
public class WorldToScreen : MonoBehaviour
{
    public Transform worldParent;
    public Vector3 worldOffset;
    public Vector3 worldPosition;

    /// <summary>
    /// A camera other than the game's current one, e.g. the camera of a render-to-texture view.
    /// </summary>
    public Camera m_customCamera;

    void LateUpdate()
    {
        UpdatePosition();
    }

    /// <summary>
    /// Moves this object onto the screen position of the followed point now, rather than at the
    /// next LateUpdate.
    /// </summary>
    public void UpdatePosition()
    {
        Vector3 screenPosition;
        if (GetScreenPosition(true, out screenPosition))
        {
            transform.position = screenPosition;
        }
    }

    /// <summary>
    /// Projects the followed point to the screen (z set to 0). With includeOffset false the bare
    /// anchor is projected without worldOffset, so a bubble's tail can point at the speaker while the
    /// bubble itself floats above. Returns false, with screenPosition zero, when there is no camera or
    /// the point is behind it.
    /// </summary>
    public bool GetScreenPosition(bool includeOffset, out Vector3 screenPosition)
    {
        screenPosition = Vector3.zero;

        Camera camera = GetCamera();
        if (camera == null)
        {
            return false;
        }

        Vector3 point = (worldParent != null) ? worldParent.position : worldPosition;
        if (includeOffset)
        {
            point += worldOffset;
        }

        Vector3 projected = camera.WorldToScreenPoint(point);
        if (projected.z < 0f)
        {
            return false;
        }

        screenPosition = new Vector3(projected.x, projected.y, 0f);
        return true;
    }

    /// <summary>
    /// Follows parent from now on, offset by offset in world units.
    /// </summary>
    public void SetParent(Transform parent, Vector3 offset)
    {
        worldParent = parent;
        worldOffset = offset;
        UpdatePosition();
    }

    Camera GetCamera()
    {
        if (m_customCamera != null)
        {
            return m_customCamera;
        }

        BaseCamera currentCamera = GameManager.CameraManager.CurrentCamera;
        if (currentCamera != null)
        {
            return currentCamera.Camera;
        }

        return null;
    }
}
