/*
 * Pins the local scale to m_scale in LateUpdate, which runs after animation, so any animated scale
 * is overwritten every frame.
 */
using UnityEngine;

public class AnimationScalingOverride : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_scale;
    private Transform m_transform;
    // Use this for initialization

    void Start()
    {
        m_transform = transform;
    }

    void LateUpdate ()
    {
        m_transform.localScale = m_scale;
    }
}
