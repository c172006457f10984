/*
 * Moves itself each frame to the screen point of a world position, raised by up to distance units
 * over time seconds after Init. It destroys its GameObject when that time has passed or when no
 * current camera exists.
 */
using UnityEngine;

public class NumbersGUI : MonoBehaviour
{
    public float distance;

    public float time;

    public float timer;

    public Vector3 position;

    private Color color;

    private int value;

    private GUIStyle style;

    private bool fading = false;

    public void Init(int value, Color color, Vector3 position, bool lucky)
    {
        this.Init(value.ToString(), color, position, lucky);
    }

    public void Init(string value, Color color, Vector3 position, bool lucky)
    {
        this.position = position;

        // timer records the spawn time, and Update measures both the lifetime and the rise from
        // it.
        this.timer = Time.time;

        this.UpdatePosition();
    }

    void Update()
    {
        if (!fading)
        {
            if (this.timer + this.time - 0.5f <= Time.time)
            {
                fading = true;
            }
        }

        if (this.timer + this.time <= Time.time)
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
        else
        {
            UpdatePosition();
        }
    }


    private void UpdatePosition()
    {
        if (GameManager.CameraManager.CurrentCamera)
        {
            // The rise grows linearly. With time 2 and distance 1, the offset after 1 s is 0.5
            // units. z is cleared after the projection.
            Vector3 pos = GameManager.CameraManager.CurrentCamera.Camera.WorldToScreenPoint(this.position + new Vector3(0f, (Time.time - this.timer) / this.time * this.distance, 0f));
            pos.z = 0;
            this.transform.position = pos;
        }
        else
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }
}
