/*
 * Places a weapon model relative to its parent and supplies the transform that projectiles should
 * spawn from. It can either snap straight to an offset or ease toward it each frame. Awake caches
 * the transform, so SetOffset and LerpTo rely on Awake having run.
 */
using UnityEngine;

public class WeaponView : MonoBehaviour
{
    [SerializeField]
    private Transform projectileSocket;

    private bool m_positionSet;

    private bool m_lerpToOffset;
    private Vector3 m_targetPosition;
    private Quaternion m_targetRotation;
    private float m_lerpSpeed;

    private Transform m_transform;

    private void Awake()
    {
        transform.SetLayer(Ground.PlayerLayer);

        m_transform = transform;
    }

    /// <summary>
    /// Falls back to the weapon's own transform when no socket is assigned.
    /// </summary>
    public Transform GetProjectileSocket()
    {
        if (projectileSocket)
            return projectileSocket;
        else
            return transform;
    }

    public void SetOffset(Vector3 position, Vector3 rotation)
    {
        m_transform.localPosition = position;
        m_transform.localEulerAngles = rotation;

        m_positionSet = true;
        // A snap cancels any easing in progress, so Update stops moving the model.
        m_lerpToOffset = false;
    }
    /// <summary>
    /// The first placement snaps because there is no earlier position to ease from; later calls
    /// start easing.
    /// </summary>
    public void LerpTo(Vector3 position, Vector3 rotation, float speed)
    {
        if(!m_positionSet)
        {
            SetOffset(position, rotation);
            return;
        }

        m_targetPosition = position;
        m_targetRotation = Quaternion.Euler(rotation);
        m_lerpSpeed = speed;

        m_lerpToOffset = true;
    }

    private void Update()
    {
        // Each frame covers a fixed fraction of the remaining gap, so motion slows near the target
        // and the flag stays set; at speed 2 and 60 fps that is about 3.3% per frame.
        if(m_lerpToOffset)
        {
            m_transform.localPosition = Vector3.Lerp(m_transform.localPosition, m_targetPosition, Time.deltaTime * m_lerpSpeed);
            m_transform.localRotation = Quaternion.Lerp(m_transform.localRotation, m_targetRotation, Time.deltaTime * m_lerpSpeed);
        }
    }
}
