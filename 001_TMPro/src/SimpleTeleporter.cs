/*
 * Teleports the player to a spawn point through TeleportManager when they enter this trigger,
 * unless a block state prevents it. The first block state whose requirement is met decides what
 * happens. If that state does not allow teleporting, it is activated instead. If it does allow it,
 * it is activated just before the teleport. With fading on, the door opens, a soft pause starts
 * and the screen fades out; the fade callback then closes the door, teleports, fades back in and
 * lifts the pause.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleTeleporter : MonoBehaviour
{
	#region Vars
	[SerializeField] private BaseCamera m_camera;
	[SerializeField] private Transform m_spawnPoint;

	[SerializeField] private Animator m_door;
	private bool m_isActivated;

	[SerializeField] private bool m_useFade = true;
	[SerializeField] private float m_fadeTime = 0.25f;

	[HideInInspector]
	public System.Collections.Generic.List<BaseLevelConnector.BlockState> m_blockStates = new System.Collections.Generic.List<BaseLevelConnector.BlockState>();
	#endregion

	#region Unity Functions

	private void OnTriggerEnter(Collider c){
		if(FoMUtility.IsPlayer(c.gameObject))
			TriggerTeleport();
	}
	#endregion

	#region Private Functions
	private void TriggerTeleport()
	{
		// m_isActivated is set only on the fade path, so it blocks repeat triggers while the
		// screen fades; without fading it stays false.
		if (!m_isActivated)
		{
			BaseLevelConnector.BlockState state = GetBlockState();
			if (state != null)
			{
				if(!state.m_doTeleport)
				{
					state.Activate();
					return;
				}
			}
			
			TryTeleport();
		}
	}

	private void TryTeleport(){
		if (m_useFade)
			DoTeleport();
		else
			ActivateTeleport();
	}

	private void DoTeleport(){
		m_isActivated = true;
		OpenDoor();
		GameManager.PauseManager.RegisterPause(PauseManager.PauseLevel.Soft, GameManager.TeleportManager);
		GameManager.CameraEffectsManager.Fade.FadeOutScreen(m_fadeTime, TeleportAfterFade);
	}
	private void TeleportAfterFade(){
		CloseDoor();
		ActivateTeleport();
		GameManager.CameraEffectsManager.Fade.FadeInScreen(m_fadeTime);
		GameManager.PauseManager.RegisterUnPause(GameManager.TeleportManager);
		m_isActivated = false;
	}

	private void ActivateTeleport(){
		//Activate block
		BaseLevelConnector.BlockState state = GetBlockState();
		if(state != null && state.m_doTeleport)
			state.Activate();

		//Telpeort
		GameManager.TeleportManager.Teleport(m_camera, m_spawnPoint);
	}

	private void OpenDoor()
	{
		if(m_door)
			m_door.SetTrigger("open");
	}
	private void CloseDoor()
	{
		if (m_door)
			m_door.SetTrigger("close");
	}

	private BaseLevelConnector.BlockState GetBlockState()
	{
		//Get Valid state
		for (int i = 0; i < m_blockStates.Count; i++)
		{
			if (m_blockStates[i].m_requirement.IsRequirementMet())
				return m_blockStates[i];
		}
		return null;
	}
	#endregion
}
