/*
 * Stores one recorded pose in its own transform, together with a camera. RecordSafeSpot sets both
 * and raises the Initialized flag, while Reset clears only the flag and keeps the last pose and
 * camera.
 */
using UnityEngine;

public class SafeSpotNode : MonoBehaviour
{
	#region Vars
	private Transform m_transform;
	//Target
	private BaseCamera m_camera;

	//Initialized flag
	private bool m_intialized;
	#endregion

	#region Getter/Setters
	public Transform Transform { get { return m_transform; } }
	public BaseCamera Camera { get { return m_camera; } }
	public bool Initialized { get { return m_intialized; } }
	#endregion

	#region Unity Functions
	private void Awake(){
		m_transform = transform;
	}
	#endregion

	#region Public Functions
	public void RecordSafeSpot(Vector3 position, Quaternion rotation, BaseCamera camera){
		m_transform.position = position;
		m_transform.rotation = rotation;
		m_camera = camera;
		m_intialized = true;
	}

	public void Reset(){
		m_intialized = false;
	}
	#endregion
}
