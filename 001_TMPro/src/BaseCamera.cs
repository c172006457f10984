/*
 * Switches a camera rig on and off as a unit. Activation enables the Camera, a cached child Light
 * and this component, turns off HDR and MSAA, may disable depth of field, and then calls a
 * subclass hook. The Camera's transform (Socket) can be moved under a given parent on activation,
 * and deactivation returns it to the parent saved in Awake. Subclasses drive cameraMover and read
 * Active, which is true only when m_active is set and their ChildIsActive override also returns
 * true.
 */
using UnityEngine;
using Rewired;

public abstract class BaseCamera : IDObject
{
    [SerializeField]
    private Camera camera;

    public Transform cameraMover;

    private Transform parent;

    protected bool m_active;

    private Light m_dirLight;

    public MinMaxRange m_shadowRange = new MinMaxRange(25f, 30f);

    public bool m_overrideShadowRange = false;

    private ForceCameraAspect m_forceAspect;

    protected bool Active
    {
        get { return m_active && ChildIsActive(); }
    }

    public Transform Socket
    {
        get { return Camera.transform; }
    }

    public Camera Camera
    {
        // Falls back to the first Camera among the children when none is serialized, and stores
        // the result in the field.
        get 
        {
            if (!camera)
            {
                camera = GetComponentInChildren<Camera>();
            }
            return camera;
        }
    }

    protected virtual void Awake()
    {
        // Saved so Deactivate can put the Socket back after Activate(moveTarget, parent) has moved
        // it.
        parent = Socket.parent;

        DoForceAspect();
    }

    protected virtual bool ChildIsActive()
    {
        return true;
    }

    public void DeactivateInit()
    {
        Camera.enabled = false;

        // The Light is cached only here, so Activate and Deactivate toggle it only after this
        // method has run.
        m_dirLight = GetComponentInChildren<Light>();

        if (m_dirLight)
        {
            m_dirLight.enabled = false;
        }
    }

    public void Set(Camera camera)
    {
        this.camera = camera;
    }

    public void Deactivate()
    {
        Camera.enabled = false;

            if (m_dirLight)
            {
                m_dirLight.enabled = false;
            }

        enabled = false;

        m_active = false;

        // Points the mover back at the camera's own transform, so code that moves cameraMover
        // moves the camera directly.
        cameraMover = Socket;

        Socket.parent = parent;

        DeactivateChild();
    }

    public void Activate()
    {
        Camera.enabled = true;
        if (m_dirLight)
        {
            m_dirLight.enabled = true;
        }

        enabled = true;

        m_active = true;

        InitImageEffects();

        ActivateChild();
    }

    private void InitImageEffects()
    {
        // Depth of field can be deactivated from game manager
        if (!GameManager.Instance.PlatformSettings.m_enableDOF)
        {
            var dof = Camera.GetComponent<UnityStandardAssets.ImageEffects.DepthOfField>();
            if (dof)
            {
                dof.enabled = false;
            }
        }

        Camera.allowHDR = false;
        Camera.allowMSAA = false;
    }

    /// <summary>
    /// Sets only the flag read by Active; unlike Activate, it does not touch the Camera or the
    /// Light.
    /// </summary>
    public void Enable()
    {
        m_active = true;

        EnableChild();
    }

    protected virtual void EnableChild()
    {

    }

    public void Disable()
    {
        m_active = false;
    }

    public void Activate(Transform moveTarget, Transform parent)
    {
        DoForceAspect();

        cameraMover = moveTarget;

        moveTarget.localPosition = Vector3.zero;
        moveTarget.localRotation = Quaternion.identity;

        FoMUtility.SetParent(Socket, parent, false);

        Activate();
    }

    private void DoForceAspect()
    {
        // Force is called only when the component is first found or added; later calls do nothing
        // while it still exists.
        if (!m_forceAspect)
        {
            m_forceAspect = Camera.gameObject.GetComponent<ForceCameraAspect>();

            if (!m_forceAspect)
            {
                m_forceAspect = Camera.gameObject.AddComponent<ForceCameraAspect>();
            }

            m_forceAspect.Force();
        }
    }

    protected virtual void ActivateChild()
    {

    }

    protected virtual void DeactivateChild()
    {

    }

    public virtual void SetUtilityValue(float value)
    {

    }

    public virtual bool UsesUtilityValue()
    {
        return false;
    }

    protected void ValidateTargetMover()
    {
        if (!cameraMover)
        {
            cameraMover = Socket;
        }
    }

    [ContextMenu("Remove Component")]
    void Remove()
    {
    }
}
