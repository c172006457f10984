/*
 * Keeps the camera's viewport at 16:9 by letterboxing or pillarboxing its rect inside the window.
 * The rect is set on Awake and OnEnable, and after that only when the window aspect changes.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ForceCameraAspect : MonoBehaviour
{
    public const float m_cameraAspect = 16f / 9f;

    private Camera m_camera;
    private float m_prevWindowAspect;

    private void Awake()
    {
        m_camera = GetComponent<Camera>();

        ForceAspect();
    }

    private void OnEnable()
    {
        ForceAspect();
    }

    private void Update()
    {
        // Runs only while the camera is enabled; a change made while it is disabled is picked up
        // on the first enabled frame, because the stored aspect then differs.
        if (m_camera && m_camera.enabled)
        {
            UpdateAspect();
        }
    }

    public void Force()
    {
        ForceAspect();
    }

    private void UpdateAspect()
    {
        //Get new window aspect
        float windowaspect = (float)Screen.width / (float)Screen.height;

        //Check for a change in window aspect
        if (m_prevWindowAspect != windowaspect)
        {
            SetAspect(windowaspect);
        }
    }

    private void ForceAspect()
    {
        if (m_camera)
        {
            //Force set to new window aspect
            SetAspect((float)Screen.width / (float)Screen.height);
        }
    }

    private void SetAspect(float windowaspect)
    {
        // While disabled nothing is stored, and OnEnable forces a fresh update.
        if (!enabled)
        {
            return;
        }

        //Store windows aspect
        m_prevWindowAspect = windowaspect;

        //Wider
        float scale = windowaspect / m_cameraAspect;

        // For a 4:3 window, scale is 0.75, giving full width, height 0.75 and y 0.125, with bars
        // above and below.
        if (scale < 1.0f)
        {
            Rect r = m_camera.rect;

            r.width = 1.0f;
            r.height = scale;
            r.x = 0;
            r.y = (1.0f - scale) / 2.0f;

            m_camera.rect = r;
        }
        // Taller
        else
        {
            // For a 21:9 window, scale is 1.3125, giving width about 0.762 and x about 0.119, with
            // bars at the sides.
            float scalewidth = 1.0f / scale;

            Rect r = m_camera.rect;

            r.width = scalewidth;
            r.height = 1.0f;
            r.x = (1.0f - scalewidth) / 2.0f;
            r.y = 0;

            m_camera.rect = r;
        }
    }
}
