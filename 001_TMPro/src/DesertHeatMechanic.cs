/*
 * Heat hazard. While the mechanic is active, heatValue rises when the player is out of shade and
 * falls in shade. The heat drives bloom strength and an audio parameter, forces walking past
 * walkThreshold and kills the player past 80% of heatTime. Shade comes from DesertHeatShadow
 * triggers calling InShadow and OutShadow, or, when a Light was passed to Activate, from a raycast
 * along that light each frame. This component's own Update keeps cooling the effect after the
 * mechanic is turned off and fades it during cutscene-level pauses. Effects go to the scene's
 * bloom settings if present, else to the camera bloom.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Fabric;

public class DesertHeatMechanic : ActiveMechanic {
	float heatValue;
	float delayTimer;

	[SerializeField]
	public AudioActivator m_heatAudio;
	public AudioActivator m_pauseHeatAudio;
	public AudioActivator m_resumeHeatAudio;

	public float heatTime;
	public float heatSpeed;
	public float coolSpeed;
	public float delayHeatTime = 3f;
	public float walkThreshold = 5f;

	public float bloomIntensityMin;
	public float bloomIntensityMax;
	public float bloomThresholdMin;
	public float bloomThresholdMax;
	public bool useLightLineOfSight;
	DesertHeatShadow currentShadow;
	
	public bool debug;
	public LayerMask shadowMask;
	Transform currentLight;
	float m_pauseHeat;
	bool m_paused;

	/// <summary>
	/// Eases toward its target (1 normally, 0 during a cutscene pause) and scales the heat the
	/// effects show without changing heatValue itself.
	/// </summary>
	float m_offsetHeatMultiplier = 1f;
	float m_offsetHeatMultiplierTarget = 1f;
	public float m_offsetHeatSpeed = 2f;

	bool dead;

	DesertHeatmechanicSettings m_sceneSettings;	

	/// <summary>
	/// Stays Non until a shade call or raycast sets Heating or Cooling, so UpdateEffects does
	/// nothing before then.
	/// </summary>
	HeatState heatState = HeatState.Non;
	enum HeatState {
		Heating,
		Cooling,
		Non
	}

	protected override void InitChildMechanic () {
	}

	protected override void ActivateChild(params object[] objs) {
		m_sceneSettings = FindObjectOfType<DesertHeatmechanicSettings>();
		useLightLineOfSight = false;
		currentLight = null;

		m_heatAudio.Activate(EventAction.PlaySound, gameObject, 1f, 0f);

		// The first non-null Light among the arguments switches shade detection to raycasting
		// against it; with none, only shadow triggers change the heat state.
		for (int i = 0; i < objs.Length; i++) {
			if (objs[i] != null && objs[i] is Light && (objs[i] as Light != null)) {
				useLightLineOfSight = true;
				currentLight = ((Light)objs[i]).transform;
				break;
			}

		}
	}


	public override void UpdateMechanicChild() {
		UpdateEffects();
		if (useLightLineOfSight) {
			CheckForLineOfSight();
		}
	}
	
	void CheckForLineOfSight() {
		// The ray starts 100 units from the player toward the light and travels 100 units back
		// along the light's direction, so any shadowMask collider on that segment counts as shade.
		Vector3 hitDir = -currentLight.forward;
		Vector3 fromPos = GameManager.PlayerManager.fomPlayer.MoveTarget.position + (hitDir * 100f);
		Debug.DrawLine(GameManager.PlayerManager.fomPlayer.MoveTarget.position, GameManager.PlayerManager.fomPlayer.MoveTarget.position + (hitDir * 100f), Color.blue);
		
		RaycastHit hit;
		if (Physics.Raycast(fromPos, currentLight.forward, out hit, 100, shadowMask)) {
			InShadow(hit.transform);
		} else {
			Heating();
		}
	}

	void UpdateEffects() {	
		if (heatState == HeatState.Heating || heatState == HeatState.Cooling) {
			if (heatState == HeatState.Heating) {
				// Heating first waits delayHeatTime seconds; the delay resets to zero on each
				// Cooling call and when heat drains to zero.
				if (delayTimer >= delayHeatTime) {
					float currentHeatValue = Time.deltaTime * heatSpeed;
					
					// Force walk is switched on only in the frame where heat crosses walkThreshold
					// upward, and off only when it crosses downward, so it is not re-sent every
					// frame.
					if (heatValue < walkThreshold && heatValue + currentHeatValue >= walkThreshold) {
						GameManager.PlayerManager.SetForceWalk(true);
					}

					UpdateHeatValue(currentHeatValue); 
					// For example, with heatTime 10 the player dies once heatValue passes 8; dead
					// blocks a second Die until Ressurect runs.
					if (heatValue / heatTime > 0.8f && !dead) {
						Die();
					}
				} else {
					delayTimer += Time.deltaTime;
					delayTimer = Mathf.Clamp(delayTimer, 0f, delayHeatTime);
				}
			} else if (heatState == HeatState.Cooling) {
				float currentHeatValue = -Time.deltaTime * coolSpeed;
				if (heatValue >= walkThreshold && heatValue + currentHeatValue < walkThreshold) {
					GameManager.PlayerManager.SetForceWalk(false);
				}
				UpdateHeatValue(currentHeatValue);
				if (heatValue <= 0f ) {
					delayTimer = 0f;
				}
			}
			m_offsetHeatMultiplier = Mathf.Lerp(m_offsetHeatMultiplier, m_offsetHeatMultiplierTarget, Time.deltaTime * m_offsetHeatSpeed);
		
			UpdateHeatEffect();
		}
	}

	void UpdateHeatValue(float value) {
		heatValue += value;
		heatValue = Mathf.Clamp(heatValue, 0f, heatTime);
	}
	
	void Update() {
		// After Done the state is Off and heatState is Cooling, so heat drains here at coolSpeed;
		// at zero, effects, forced walk and the heat sound stop and heatState becomes Non, ending
		// this branch.
		if (state == State.Off && heatState == HeatState.Cooling ) {
			m_offsetHeatMultiplier = Mathf.Lerp(m_offsetHeatMultiplier, m_offsetHeatMultiplierTarget, Time.deltaTime * m_offsetHeatSpeed);
			if (heatValue > 0f) {
				heatValue -= Time.deltaTime * coolSpeed;
				heatValue = Mathf.Clamp(heatValue, 0f, heatTime);
				
				UpdateHeatEffect();
			} else {
				DisableEffects();
			}
		}


		if (state != State.Off && m_paused) {
			m_offsetHeatMultiplier = Mathf.Lerp(m_offsetHeatMultiplier, m_offsetHeatMultiplierTarget, Time.deltaTime * m_offsetHeatSpeed);
			UpdateHeatEffect();
		}
	}
	
	void UpdateHeatEffect() {
		// For example, heatValue 5, heatTime 10 and multiplier 1 give 0.5, putting bloom halfway
		// between its min and max; Mathf.Lerp clamps the factor to 0..1.
		float heatx = (heatValue * m_offsetHeatMultiplier) / heatTime;

		float bloomIntensity = Mathf.Lerp(bloomIntensityMin, bloomIntensityMax, heatx);
		float bloomThreshold = Mathf.Lerp(bloomThresholdMin, bloomThresholdMax, heatx);
		SetEffect(bloomIntensity, bloomThreshold);

		m_heatAudio.Activate(EventAction.SetParameter, gameObject, 1f, heatx);
	}
	
	void DisableEffects() {
		GameManager.PlayerManager.SetForceWalk(false);
		SetEffectOff();
		heatState = HeatState.Non;

		m_heatAudio.Activate(EventAction.StopSound, gameObject, 1f, 0f);
	}

	/// <summary>
	/// A fresh activation starts from zero heat and minimum bloom; UnPauseMechanic also restores
	/// the multiplier target and plays the resume sound.
	/// </summary>
	protected override void StateOnChild () {
		heatValue = 0f;
		delayTimer = 0f;
		SetEffect(bloomIntensityMin, bloomThresholdMin);
		UnPauseMechanic();
	}
	
	protected override void SetStateOffChild () {
		GameManager.PlayerManager.SetForceWalk(false);
		Cooling();
	}
	
	void Heating() {
		heatState = HeatState.Heating;
	}
	
	void Cooling() {
		delayTimer = 0f;
		heatState = HeatState.Cooling;
	}

	public void InShadow(DesertHeatShadow shadow) {
		currentShadow = shadow;
		Cooling();
	}

	void InShadow(Transform target) {
		DesertHeatShadow shadow = target.GetComponent<DesertHeatShadow>();
		if (shadow != null) {
			InShadow(shadow);
		} else {
			Cooling();
		}
	}
	
	public void OutShadow() {
		Heating();
	}

	void Die() {
		dead = true;
		GameManager.PlayerManager.Die(3f, DieDone);
	}

	void DieDone() {
		heatValue = 0f;
		Cooling();
		GameManager.PlayerManager.SetForceWalk(false);
		// Respawn at the spawn point of the last shadow passed to InShadow, or at the level's
		// start position if none has been recorded.
		if (currentShadow) {
			GameManager.PlayerManager.Ressurect(1.5f, currentShadow.spawnPoint, Ressurect);
		} else {
			GameManager.PlayerManager.Ressurect(1.5f, GameManager.LevelManager.currentLevel.StartPosition.transform, Ressurect);
		}
	}

	void Ressurect() {
		dead = false;
	}

	public override void PauseMechanic() {
		base.PauseMechanic();
		// Lower pause levels only set the base Paused state, which stops heat updates without
		// fading effects or playing the pause sound.
		if (GameManager.PauseManager.CurrentPauseLevel >= PauseManager.PauseLevel.Cutscene) {
			m_paused = true;
			m_offsetHeatMultiplierTarget = 0f;
			UpdateHeatEffect();
			m_pauseHeatAudio.Activate(gameObject, 1f, 0f);
		}
	}
	public override void UnPauseMechanic() {
		base.UnPauseMechanic();
		m_paused = false;
		m_offsetHeatMultiplierTarget = 1f;
		m_resumeHeatAudio.Activate(gameObject, 1f, 0f);
		UpdateHeatEffect();
	}

	void SetEffect(float intensity, float threshold) {
		if (m_sceneSettings) {
			m_sceneSettings.SetEffect(intensity, threshold);
		} else {
			GameManager.CameraEffectsManager.Bloom.SetEffect(intensity, threshold);
		}
	}

	void SetEffectOff() {
		if (m_sceneSettings) {
			m_sceneSettings.EffectOff();
		} else {
			GameManager.CameraEffectsManager.Bloom.SetEffectOff();
		}
	}
}
