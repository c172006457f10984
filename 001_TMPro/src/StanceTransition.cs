/*
 * Settings for moving into a stance: the target position, the iTween ease and the duration, which
 * default to linear over 0.5 seconds.
 */
using UnityEngine;

[System.Serializable]
public class StanceTransition {

    public Vector3 m_position;
    public iTween.EaseType m_easeType = iTween.EaseType.linear;
    public float m_time = 0.5f;

    public StanceTransition() { }
}
