/*
 * Makes an object bob and sway by adding a bounded, smoothly varying offset to its local position
 * and, if useRotation is set, to its local Euler angles. Each Update removes last frame's offset,
 * computes a new one per axis as a scaled sine of a sine of the running timer, and adds it back,
 * so other movement of the transform is kept and offsets never pile up.
 */
using UnityEngine;

public class BuoyancySimulation : MonoBehaviour {
	
	public Vector3 positionSpeedSource				= new Vector3(.35f,.45f,.3f);
	public Vector3 positionSpeed 					= new Vector3(1,.5f,.75f);
	public Vector3 positionDistance 				= new Vector3(.1f,.2f,.3f);
	public Vector3 positionOffset;

	private Vector3 positionStartOffset;

	public Vector3 rotationSpeedSource				= new Vector3(.35f,.45f,.3f);
	public Vector3 rotationSpeed 					= new Vector3(1,.5f,.75f);
	public Vector3 rotationDistance 				= new Vector3(4,5,7);
	public Vector3 rotationOffset;

	private Vector3 rotationStartOffset;

	public bool useRotation 						= true;

	public bool randomizeStart 						= true;
	public bool randomizeAll;

	/// <summary>
	/// Offsets added last frame, kept so Update can subtract them before adding new ones.
	/// </summary>
	private Vector3 m_posOffset 					= new Vector3();
	private Vector3 m_rotOffset 					= new Vector3();
	private float m_timer;
	
	void Start () 
	{
		if(randomizeStart == true)
		{
			// Random phases of 0 to 90 radians put copies of the object out of step with each
			// other.
			positionStartOffset 					= RandomVector(0,90);
			rotationStartOffset 					= RandomVector(0,90);
		}

		if(randomizeAll)
		{
			// Only position settings are re-rolled; rotation settings keep their inspector values.
			positionSpeedSource 					= RandomVector(.05f,2);
			positionSpeed 							= RandomVector(.2f,3);
			positionDistance 						= RandomVector(.05f,.4f);
		}
	}

	private void Update()
	{
		m_timer 									+= Time.deltaTime;

		//POSITION
		Vector3 storedTransform 					= transform.localPosition - m_posOffset;

		Vector3 buoyancy 							= Vector3.zero;
		buoyancy.x									= Mathf.Sin(m_timer * positionSpeedSource.x);
		buoyancy.y 									= Mathf.Sin(m_timer * positionSpeedSource.y);
		buoyancy.z 									= Mathf.Sin(m_timer * positionSpeedSource.z);

		// Each axis stays within plus or minus positionDistance: with the default y of 0.2 the
		// object never rises or sinks more than 0.2 units from its base position.
		m_posOffset.x								= Mathf.Sin((buoyancy.x * positionSpeed.x) + (positionOffset.x + positionStartOffset.x)) * positionDistance.x;
		m_posOffset.y								= Mathf.Sin((buoyancy.y * positionSpeed.y) + (positionOffset.y + positionStartOffset.y)) * positionDistance.y;
		m_posOffset.z								= Mathf.Sin((buoyancy.z * positionSpeed.z) + (positionOffset.z + positionStartOffset.z)) * positionDistance.z;

		transform.localPosition 					= storedTransform + m_posOffset;


		//ROTATION
		if(useRotation)
		{
			Vector3 storedTransform2 				= transform.localEulerAngles - m_rotOffset;

			Vector3 buoyancy2 						= Vector3.zero;
			buoyancy2.x								= Mathf.Sin(m_timer * rotationSpeedSource.x);
			buoyancy2.y 							= Mathf.Sin(m_timer * rotationSpeedSource.y);
			buoyancy2.z								= Mathf.Sin(m_timer * rotationSpeedSource.z);

			// Same scheme in degrees: the default z distance of 7 tilts the object at most 7
			// degrees either way from its base angles.
			m_rotOffset.x							= Mathf.Sin((buoyancy2.x * rotationSpeed.x) + (rotationOffset.x + rotationStartOffset.x)) * rotationDistance.x;
			m_rotOffset.y							= Mathf.Sin((buoyancy2.y * rotationSpeed.y) + (rotationOffset.y + rotationStartOffset.y)) * rotationDistance.y;	
			m_rotOffset.z							= Mathf.Sin((buoyancy2.z * rotationSpeed.z) + (rotationOffset.z + rotationStartOffset.z)) * rotationDistance.z;
			
			transform.localEulerAngles 				= storedTransform2 + m_rotOffset;
		}
	}

	private Vector3 RandomVector(float min, float max)
	{
		Vector3 value 								= new Vector3();

		value.x 									= Random.Range(min,max);
		value.y 									= Random.Range(min,max);
		value.z 									= Random.Range(min,max);

		return value;
	}
}
