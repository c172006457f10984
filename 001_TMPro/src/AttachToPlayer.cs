/*
 * Spawns a prefab copy when the player enters this trigger, keeps it on the player each
 * LateUpdate, and on exit stops its emission and destroys it after a delay. With
 * m_slowForEngagement set, entering also forces walking and starts a timer that calls
 * EngageManager.ReEnable, while Update scales walk speed by the player's height; exit and
 * OnDestroy undo these settings.
 */
using UnityEngine;


public class AttachToPlayer : MonoBehaviour
{
	public GameObject attachThisPrefab;
	public GameObject target;
	private GameObject clone;
	public float yOverride;
	public Vector3 offset = new Vector3 (0, 0, 0);
	public float killtime = 1.0f;
	private Vector3 offsetTarget = new Vector3 (0, 0, 0);

	private const float TimeToActivateEngagement = 1.4f;
	public bool m_slowForEngagement = false;
	private bool m_activateEngagement = false;
	private float m_engagementTimer = 0;
	private bool m_isInWater = false;

	void Start ()
	{
	}
	
	private void ResetEngagement()
	{
		m_activateEngagement = false;
		m_engagementTimer = 0;
	}

	private void ActivateEngagement()
	{
		if(m_activateEngagement)
		{
			m_engagementTimer += Time.deltaTime;

			// Resetting before ReEnable means it fires once per entry, not every later frame.
			if(m_engagementTimer > TimeToActivateEngagement)
			{
				ResetEngagement();
				GameManager.EngageManager.ReEnable();
			}
		}
	}

	private void ScaleWalkSpeedBsedOnDepth()
	{
		if(m_isInWater && target != null)
		{
			// Depth is world y: y of -1.1 gives 0.5 and a speed of 1.65, y at or above 0 gives
			// full 3.1, and y below -2.2 gives 0.2.
			float maxDepthMeters = -2.2f;
			float speedInterp = 0.0f;
			speedInterp = Mathf.Clamp01(target.transform.position.y/maxDepthMeters);

			if(target.transform.position.y < maxDepthMeters)
			{
				speedInterp = 1.0f;
			}


			const float maxWalkSpeed = 3.1f;
			const float minWalkSpeed = 0.2f;

			float walkSpeedToScaleTo = Mathf.Lerp(maxWalkSpeed, minWalkSpeed, speedInterp);
			GameManager.PlayerManager.SetWalkSpeed(walkSpeedToScaleTo);
		}
	}

	void Update ()
	{
		if(m_slowForEngagement)
		{
			ActivateEngagement();
			ScaleWalkSpeedBsedOnDepth();
		}
	}

	void LateUpdate ()
	{
		if (target) {
			//yOverride is the normalized position of the effect on the target on y axis. Hardcoded but can be changed in the inspector within the scene.
			if (yOverride != 0) {
				offsetTarget = target.transform.position + offset;
				clone.transform.position = new Vector3 (offsetTarget.x, yOverride, offsetTarget.z);
			} else {       
				offsetTarget = target.transform.position + offset;
				clone.transform.position = offsetTarget;   
			} 
		}
		else if (clone)
			DeletePrefab ();
	}

	/// <summary>
	/// Disabling emission lets live particles finish before destruction killtime seconds later; the
	/// clone needs a ParticleSystem.
	/// </summary>
	private void DeletePrefab()
	{
		ParticleSystem particleSystem = clone.GetComponent<ParticleSystem>();
		ParticleSystem.EmissionModule particleEmmission = particleSystem.emission;
		particleEmmission.enabled = false;

		Destroy (clone, killtime);
	}
	
	void OnTriggerEnter (Collider c)
	{
		if (FoMUtility.IsPlayer(c.gameObject)) {
			target = c.gameObject;
			// Spawned at the origin, then moved onto the player by LateUpdate.
			clone = (GameObject)Instantiate (attachThisPrefab, new Vector3 (0, 0, 0), Quaternion.identity);

			if(m_slowForEngagement)
			{
				GameManager.PlayerManager.SetForceWalk(true);
				m_activateEngagement = true;
				m_isInWater = true;
			}
		}
	}

	void OnTriggerExit (Collider c)
	{
		if (FoMUtility.IsPlayer(c.gameObject)) {
			target = null;
			DeletePrefab ();

			if(m_slowForEngagement)
			{
				GameManager.PlayerManager.SetForceWalk(false);
				// The ResetEngagement call below cancels any pending timed ReEnable.
				GameManager.EngageManager.TempDisable();
				//Stop the engagement scaling off.
				ResetEngagement();
				GameManager.PlayerManager.ResetWalkSpeed();
				m_isInWater = false;
			}
		}
	}

	/// <summary>
	/// If the component is destroyed while the player is inside, this undoes the entry changes and
	/// re-enables engagement at once.
	/// </summary>
	void OnDestroy()
	{
		if(m_slowForEngagement)
		{
			GameManager.PlayerManager.SetForceWalk(false);
			GameManager.EngageManager.ReEnable();
			ResetEngagement();
			GameManager.PlayerManager.ResetWalkSpeed();
			m_isInWater = false;
		}
	}
}
