/*
 * Keeps track of the active camera for the current level and switches between cameras. Switching
 * goes through ActivateCamera(BaseCamera), which deactivates the previous camera, activates the
 * new one under the move and camera sockets, and passes it to the player manager; a null request
 * falls back to the level's start camera. A saved camera lets arena cameras and other temporary
 * switches return to the earlier view. MovePath tweens the current camera's mover along a path
 * while a pause is registered, and the tween's completion callback lifts the pause.
 */
using UnityEngine;
using System.Collections;

public class CameraManager : BaseGameManager {

	/// <summary>
	/// moveSocket and cameraSocket are handed to every camera on activation.
	/// </summary>
	[SerializeField] private Transform moveSocket;
	[SerializeField] private Transform effectSocket;
	[SerializeField] private Transform cameraSocket;

	/// <summary>
	/// Set by SaveCamera, by DeactivateCurrentCamera when asked, and by ActivateCamera with
	/// saveCamera; read back by ActivateSavedCamera.
	/// </summary>
	[HideInInspector]
	public BaseCamera savedCamera;

	public Transform EffectSocket {
		get { return effectSocket; }
	}

	private BaseCamera currentCamera;

	/// <summary>
	/// Placed against the right edge of the screen as sized when this component is created, 250
	/// pixels down.
	/// </summary>
	private Rect debugWindow = new Rect(Screen.width - 200, 250, 200, 100);
	
	public void ActivateStartCamera() {
		CameraSelection camera = GameManager.LevelManager.GetCurrentLevel().LevelCameras.GetStartCamera();
		ActivateCamera(camera);
	}

	/// <summary>
	/// The camera is saved only when one is current; currentCamera still points at the deactivated
	/// camera afterwards.
	/// </summary>
	public void DeactivateCurrentCamera(bool saveCamera=false) {
		if (currentCamera){
			currentCamera.Deactivate();
			if (saveCamera) {
				savedCamera = currentCamera;
			}
		}
	}

	public void ActivateSavedCamera() {
		if (savedCamera) {
			ActivateCamera(savedCamera);
		}
	}

	/// <summary>
	/// Records the current camera as saved before asking the level's cameras to switch by ID.
	/// </summary>
	public void ActivateCamera(int cameraID, bool saveCamera) {
		if (saveCamera) {
			savedCamera = currentCamera;
		}
		GameManager.LevelManager.GetCurrentLevel().LevelCameras.ActivateCamera(cameraID);
	}

	/// <summary>
	/// The utility value is applied before activation; a selection without a camera is ignored.
	/// </summary>
	public void ActivateCamera(CameraSelection cameraSelection) {
		if (cameraSelection.m_camera) {
			cameraSelection.m_camera.SetUtilityValue(cameraSelection.m_utilityValue);
			ActivateCamera(cameraSelection.m_camera);
		}
	}
	
	public void ActivateCamera(BaseCamera camera) {
		if (!camera) {
			camera = GameManager.LevelManager.GetCurrentLevel().LevelCameras.GetStartCamera().m_camera;
		}
		if (camera) {
			// Activating the current camera again skips deactivation and calls Activate on it once
			// more.
			if (!IsCurrentCamera(camera)) {
				DeactivateCurrentCamera(false);
			}
			currentCamera = camera;
			currentCamera.Activate(moveSocket, cameraSocket);

			// In debug camera mode the camera is still activated and made current, but its
			// component is disabled and the debug camera manager is notified.
			if (GameManager.DebugManager.IsCameraModeOn(DebugManager.CameraModes.DebugCamera)) {
				currentCamera.enabled = false;
				GameManager.DebugManager.DebugCameraManager.CameraActivated();
			}
			
			GameManager.PlayerManager.SetCamera(camera);
		}
	}

	bool IsCurrentCamera(BaseCamera camera) {
		return camera == currentCamera;
	}

	/// <summary>
	/// The camera current before the switch is saved; calling again before DeactivateArenaCamera
	/// saves the arena camera in its place.
	/// </summary>
	public void ActivateArenaCamera(CameraSelection camera) {
		DeactivateCurrentCamera(false);
		SaveCamera();
		ActivateCamera(camera);
	}
	
	public void ActivateArenaCamera(BaseCamera camera) {
		DeactivateCurrentCamera(false);
		SaveCamera();
		ActivateCamera(camera);
	}

	/// <summary>
	/// If nothing was saved, no camera is activated afterwards.
	/// </summary>
	public void DeactivateArenaCamera() {
		DeactivateCurrentCamera(false);
		ActivateSavedCamera();
	}

	void SaveCamera() {
		savedCamera = currentCamera;
	}

	public BaseCamera CurrentCamera {
		get { return currentCamera; }
	}

	/// <summary>
	/// Duration is distance / 7 clamped to 1..2 seconds: distance 10.5 gives 1.5 s, 3 gives 1 s,
	/// and 21 gives 2 s. Position and rotation tweens share duration and easing so they finish
	/// together. A current camera is required.
	/// </summary>
	public void MovePath(Vector3[] path, Quaternion toRotation, float distance, iTween.EaseType easeType) {
		GameManager.PauseManager.RegisterPause(PauseManager.PauseLevel.Normal, this);

		CurrentCamera.Disable();
		float time = distance/7.0f;
		time = Mathf.Clamp(time, 1.0f, 2.0f);
		Hashtable path_Params = iTween.Hash(iTween.TweenArgument.Path, path,
							      iTween.TweenArgument.Time, time,
							      iTween.TweenArgument.EaseType, easeType,
							      iTween.TweenArgument.OnComplete, "CameraMoveFinished",
							      iTween.TweenArgument.OnCompleteTarget, gameObject,
							      iTween.TweenArgument.MoveToPath, false);
		iTween.MoveTo(CurrentCamera.cameraMover.gameObject , path_Params);

		Hashtable target_Params = iTween.Hash(iTween.TweenArgument.Rotation, toRotation.eulerAngles,
			iTween.TweenArgument.Time, time,
			iTween.TweenArgument.EaseType, easeType);
		iTween.RotateTo(CurrentCamera.cameraMover.gameObject, target_Params);
	}

	/// <summary>
	/// Runs by name from the path tween's completion and undoes the Disable and RegisterPause done
	/// by MovePath.
	/// </summary>
	void CameraMoveFinished() {
		CurrentCamera.Enable();
		GameManager.PauseManager.RegisterUnPause(this);
	}

	/// <summary>
	/// Deactivates without saving, so savedCamera keeps whatever it held.
	/// </summary>
	public override void Reset()
	{
		base.Reset ();
		DeactivateCurrentCamera(false);
	}

	// debugging
	public void OnDebugGUI() {
		// Uses window ID 128; OnDebugGUIHandler draws the contents.
		debugWindow = GUI.Window (128, debugWindow, OnDebugGUIHandler, "Camera Manager");
	}

	public void OnDebugGUIHandler(int id) {

		// Only the top 20-pixel strip drags the window.
		GUI.DragWindow(new Rect(0,0,200,20));

		if (GUILayout.Button("X", GUILayout.Width(25))) {
			GameManager.DebugManager.ToggleGameMode(DebugManager.GameModes.Camera);
		}

		if (CurrentCamera) {
			GUILayout.Label ("Current Camera: " + CurrentCamera.name);
		} else {
			GUILayout.Label ("Current Camera: No Camera Set");
		}
	}

	/// <summary>
	/// Only the Unity Camera component is toggled; the BaseCamera stays enabled and current.
	/// </summary>
	public void PauseCamera() {
		if (CurrentCamera) {
			CurrentCamera.Camera.enabled = false;
		}
	}

	public void UnPauseCamera() {
		if (CurrentCamera) {
			CurrentCamera.Camera.enabled = true;
		}
	}

	/// <summary>
	/// Cameras of other types are left unchanged.
	/// </summary>
	public void ResetDistanceOffset()
	{
		if (CurrentCamera is OrbitCamera) {
			(CurrentCamera as OrbitCamera).ResetDistanceOffset();
		}
		
		if (CurrentCamera is NodeCamera) {
			(CurrentCamera as NodeCamera).ResetDistanceOffset();
		}
	}

	public void ApplyDistanceOffset(float distanceValue) 
	{
		if (CurrentCamera is OrbitCamera) {
			(CurrentCamera as OrbitCamera).ApplyDistanceOffset(distanceValue);
		}
		
		if (CurrentCamera is NodeCamera) {
			(CurrentCamera as NodeCamera).ApplyDistanceOffset(distanceValue);
		}
	}

	/// <summary>
	/// The target is applied only when the camera current after the switch is a
	/// CutsceneTargetCamera.
	/// </summary>
	public void SetTarget(int cameraID, Transform target) {
		ActivateCamera(cameraID, false);
		if (CurrentCamera is CutsceneTargetCamera) {
			(CurrentCamera as CutsceneTargetCamera).SetTarget(target);
		}
	}

	public void StopTrack() {
		if (CurrentCamera is CutsceneTargetCamera) {
			(CurrentCamera as CutsceneTargetCamera).StopTrack();
		}
	}
}
