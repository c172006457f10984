/*
 * Computes a wag speed from how close the detected player is, but only while the player is the
 * character given by taikaID. The speed runs from 1 at the interact trigger's radius down to 0 at
 * this object's sphere radius.
 */
using UnityEngine;

[RequireComponent(typeof(Detector))]
public class TaikaWagTrigger : MonoBehaviour
{
	#region Vars
	public PartyLeaderTrigger interactTrigger;
	[DatabaseList("VisualCharacters/", false, true)]
	public int taikaID;
	#endregion

	#region Private Vars
	//Components
	private Detector m_detector;
	private SphereCollider m_collider;

	//Wag Values
	private float wagSpeed;
	#endregion

	#region Unity Functions
	void Awake(){
		m_detector = GetComponent<Detector>();
		m_collider = GetComponent<SphereCollider>();
	}

	/// <summary>
	/// While a target is detected but the player is a different character, wagSpeed keeps its last
	/// value; it returns to 0 only once no target is detected.
	/// </summary>
	void FixedUpdate(){
		//Get Wag Speed
		if (m_detector.target != null)
		{
			//If is taika
			if (GameManager.PlayerManager.m_currentVisualCharacter.ID == taikaID)
				wagSpeed = GetWagSpeed(m_detector.target);
		}else{
			wagSpeed = 0;
		}
	}

	private float GetWagSpeed(Transform player)
	{
		float distance = 0;
		float minDistance = interactTrigger.Collider.radius;
		float maxDistance = m_collider.radius;

		float deltaSpeed = (transform.position-player.position).magnitude;
		// Example with an inner radius of 1 and an outer radius of 5: at distance 3 the speed is 1
		// - (3-1)/(5-1) = 0.5. Inside the inner radius it is 1, and beyond 5 it stays 0.
		if (deltaSpeed <= maxDistance)
			distance = 1.0f - (Mathf.Max(0, deltaSpeed-minDistance)/(maxDistance - minDistance));

		return distance;
	}
	#endregion
}
