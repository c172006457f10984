/*
 * Stores the parent's rotation plus fixedRotationY at Start and reapplies it each LateUpdate, so
 * later parent turns are ignored.
 */
using UnityEngine;

public class KeepChildOrientationFixed : MonoBehaviour {

    public float fixedRotationY;

    private Transform transform;
    private Vector3 m_targetRotation;

    void Start()
    {
        transform = base.transform;
        m_targetRotation = transform.parent.eulerAngles + new Vector3(0f, fixedRotationY, 0f);
    }

	// Update is called once per frame
	void LateUpdate () 
    {
        transform.eulerAngles = m_targetRotation;
	}
}
