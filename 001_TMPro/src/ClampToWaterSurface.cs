using UnityEngine;

//Spawns a clamping prefab based on whether or not there is water surface present underneath the object this script is on
public class ClampToWaterSurface : MonoBehaviour
{
    [SerializeField]
    private GameObject m_objectPrefab;

    private GameObject m_object;
    private ParticleSystem m_particles;
    private Transform m_targetTransform;

    private bool m_active;

    //The distance the beginning of the ray should be above this gameObject
    [SerializeField]
    private float m_checkForWaterOffset = 5f;

    //The amount to raise or lower the clamping prefab relative to the water surface level
    [SerializeField]
    private float m_surfaceOffset = 0.01f;

    /// <summary>
    /// The prefab instance is created once and then only toggled, never destroyed or re-created.
    /// </summary>
    private void Awake()
    {
        m_object = Instantiate(m_objectPrefab) as GameObject;

        m_particles = m_object.GetComponent<ParticleSystem>();
       
        // With a particle system its transform is the one moved, otherwise the root of the
        // instance.
        m_targetTransform = !m_particles ? m_object.transform : m_particles.transform;

        FoMUtility.SetParent(m_targetTransform, transform, false);

        // Set true before SetOff so the guard in SetOff actually runs and hides the instance at
        // start.
        m_active = true;

        SetOff();
    }

    private void Update()
    {
        // The ray starts m_checkForWaterOffset above this object, so water a little above it still
        // counts.
        RaycastHit hit = Ground.GetLiquidHit(transform.position, m_checkForWaterOffset);

        if (hit.collider)
        {
            //Hook up the height of the clamping prefab to the location of the water surface
            m_targetTransform.position = new Vector3(m_targetTransform.position.x, hit.point.y + m_surfaceOffset, m_targetTransform.position.z);
                        
            SetOn();
        }
        else
        {
            SetOff();
        }
    }

    /// <summary>
    /// Particles are stopped rather than disabled so those already emitted can finish.
    /// </summary>
    private void SetOff()
    {
        if (m_active)
        {
            if (m_particles)
            {
                m_particles.Stop();
            }
            else
            {
                m_object.SetActive(false);
            }

            m_active = false;
        }
    }

    /// <summary>
    /// The m_active guard keeps Play from restarting the particle system every frame.
    /// </summary>
    private void SetOn()
    {
        if (!m_active)
        {
            if (m_particles)
            {
                m_particles.Play();
            }
            else
            {
                m_object.SetActive(true);
            }

            m_active = true;
        }
    }
}
