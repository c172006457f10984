/*
 * Turns cam each frame toward target, measuring yaw and pitch against this object's own forward.
 * The start angles captured in Start are then added so the result can be applied as Euler angles.
 * Offsets and optional clamps apply per axis, and either axis can be switched off.
 */
using UnityEngine;

public class RotateLookAt : MonoBehaviour
{
    public Transform    target;
    public Transform    cam;
    public bool         smooth = true;
    public float        damping = 6.0f;
    private float       yAngleStart;
    private float       xAngleStart;

    public bool xRotatationOn = true;
    public bool xClamp        = false;
    public float xMin;
    public float xMax;
    public float xOffset      = 0;

    public bool yRotatationOn = true;
    public bool yClamp        = false;
    public float yMin;
    public float yMax;
    public float yOffset      = 0;

	void Start() 
    {
        Vector3 flatForward = Vector3.forward;
        Vector3 flatCamera  = new Vector3(transform.forward.x, 0, transform.forward.z);

        yAngleStart = FoMUtility.AngleBetween(flatForward, flatCamera, Vector3.up);

        Vector3 right = Quaternion.AngleAxis(90, Vector3.up) * flatCamera;
        // Start yaw is this object's flattened forward against world forward. Start pitch is its
        // forward against that flattened forward, about the matching right axis.
        xAngleStart = FoMUtility.AngleBetween(transform.forward, flatCamera, right);
	}

    void Update()
    {
        float yLook = 0;
        float y = 0;
        float x = 0;

        Vector3 look = target.position - transform.position;

        if (yRotatationOn)
        {
            Vector3 flatLook = new Vector3(look.x, 0, look.z);

            yLook = FoMUtility.AngleBetween(new Vector3(transform.forward.x, 0, transform.forward.z), flatLook, Vector3.up);

            y = yLook + yOffset;
            if (yClamp)
            {
                y = Mathf.Clamp(y, yMin, yMax);
            }
        }

        y += yAngleStart;

        if (xRotatationOn)
        {
            // Pitch is measured after turning this object's forward by the yaw found above; with
            // yaw off, yLook stays 0.
            Vector3 yRotatedForward = Quaternion.AngleAxis(yLook, Vector3.up) * transform.forward;

            Vector3 right = Quaternion.AngleAxis(90, Vector3.up) * yRotatedForward;

            x = FoMUtility.AngleBetween(yRotatedForward, look, right);

            x += xOffset;
            // Kept within ±89 so the angle never reaches straight up or down before the optional
            // clamp.
            x = Mathf.Clamp(x, -89, 89);
            if (xClamp)
            {
                x = Mathf.Clamp(x, xMin, xMax);
            }
        }

        x -= xAngleStart;

        if (smooth)
        {           
            // Eases by deltaTime times damping per frame: damping 6 at 60 fps covers a tenth of
            // the remaining rotation.
            cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, Quaternion.Euler(x, y, 0), Time.deltaTime * damping);
        }
        else
        {
            cam.transform.rotation = Quaternion.Euler(x, y, 0);
        }
    }
}
