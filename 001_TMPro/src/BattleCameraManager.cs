/*
 * Plays animated camera clips on a battle camera by adding each clip to a shared Animation
 * component and steering a focus transform that the clips move relative to. Clip ids are chosen
 * from per-type lists that the public Init fills from global defaults or caller lists, and it must
 * run before any clip is chosen, because it also looks up the arena and the battle camera. A timed
 * clip from PlayClip with a callback is watched in Update. When it ends, orbit mode begins, the
 * callback runs, and a random Normal clip follows untimed. Ability cameras with a delay wait in a
 * queue that Update drains only while a timed clip is playing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class BattleCameraManager : MonoBehaviour 
{
	public delegate void OnFinished();

	private BattleCamera battleCamera;
	public Transform animationFocus;
	public Animation animationTarget;
	private Arena arena;
	private List<CameraController> cameraControllers = new List<CameraController>();
	public bool staticOnly;
	
	#region Camera Control

	public class CameraController
	{
		public CameraControlSettings controlSettings;
		public Transform target;
		public float timer;

		/// <summary>
		/// Records the creation time so that Update can measure the delay from the moment the
		/// ability state fired.
		/// </summary>
		public CameraController(CameraControlSettings controlSettings, Transform target)
		{
			this.controlSettings = controlSettings;
			this.target = target;
			this.timer = Time.time;
		}

		/// <summary>
		/// Returns true once the delay has passed. For example, created at 10s with a delay of 0.5,
		/// it fires on the first frame at 10.5s or later.
		/// </summary>
		public bool Update()
		{
			return (timer + controlSettings.delay) <= Time.time;
		}
	}

	[Serializable]
	public class AbilityCameraControl
	{
		public List<CameraControlSettings> settings;
	}

	[Serializable]
	public class CameraControlSettings
	{
		public enum State
		{
			Start,
			ActionClimax,
			ActionEnd,
			AbilityHit,
			AbilityClimax,
			AbilityEnd,
			TargetEnd,
		}

		public enum CameraSpecification
		{
			Automatic,
			Specify
		}

		public enum TargetType
		{
			Source,
			Center,
			Target,
		}

		public State state;
		public float delay;
		public CameraSpecification chooseCamera = CameraSpecification.Automatic;
		public int cameraID;
		public Type cameraType = Type.Ability;
		public TargetType targetType = TargetType.Source;
	}
	#endregion

	#region General Camera Control
	public enum Type
	{
		Normal,
		Intro,
		Victory,
		Defeat,
		Ability,
		Hit,
		Special,
	}
	/// <summary>
	/// Each value is a list of clip ids for the battle camera database. The setters below store the
	/// caller's list itself, not a copy.
	/// </summary>
	private Dictionary<Type, List<int>> cameraLists = new Dictionary<Type, List<int>>();
	private bool playing;
	private OnFinished onFinishedIntro;
	private OnFinished onFinished;
	private int currentNormalIndex;
	private float time;
	private float timer;
	
	/// <summary>
	/// The order matters: the defaults must fill every Type key before the overrides replace Intro
	/// and Normal, and Intro needs the arena that is set here. The result is the one that Intro
	/// returns.
	/// </summary>
	public bool Init(List<int> introList, List<int> defaultList, OnFinished onFinished = null)
	{
		cameraControllers = new List<CameraController>();
		arena = GameManager.LevelManager.GetArena();
		battleCamera = arena.LevelCameras.GetStartCamera().m_camera as BattleCamera;

		Init();
		
		SetIntroCameras(introList);
		SetDefaultCameras(defaultList);
		return Intro(onFinished);
	}
	
	private void Init()
	{
		cameraLists.Clear();
		
		var enumValues = Enum.GetValues(typeof(Type));

		for (var i = 0; i < enumValues.Length; i++)
		{
			cameraLists.Add((Type)enumValues.GetValue(i), GetDefaultClipList((Type)enumValues.GetValue(i)));
		}
	}
	
	private List<int> GetDefaultClipList(Type type)
	{
		// Ability, Hit and Special have no list of their own and fall through to the static
		// cameras.
		switch (type)
			{
				case Type.Normal:
					return DatabaseLoader.GlobalSettings.defaultStaticCameras;
				case Type.Intro:
					return DatabaseLoader.GlobalSettings.defaultIntroCameras;
				case Type.Victory:
					return DatabaseLoader.GlobalSettings.defaultVictoryCameras;
				case Type.Defeat:
					return DatabaseLoader.GlobalSettings.defaultDefeatCameras;
			}
		return DatabaseLoader.GlobalSettings.defaultStaticCameras;
	}
	
	public void SetDefaultCameras(List<int> defaultList)
	{
		if (defaultList != null && defaultList.Count > 0)
		{
			cameraLists[Type.Normal] = defaultList;
		}
		else
		{
			cameraLists[Type.Normal] = DatabaseLoader.GlobalSettings.defaultStaticCameras;
		}
	}
	
	public void SetIntroCameras(List<int> introList)
	{
		if (introList != null && introList.Count > 0)
		{
			cameraLists[Type.Intro] = introList;
		}
		else
		{
			cameraLists[Type.Intro] = DatabaseLoader.GlobalSettings.defaultIntroCameras;
		}
	}

	public void PlayRandomizedClip(Type type, OnFinished onFinished, int noClipChance)
	{
		// Range(0, 100) yields 0 to 99, so noClipChance 30 plays a clip on 69 of 100 rolls. At 99
		// or above, no clip plays and only the callback runs.
		var playCamera = UnityEngine.Random.Range(0, 100) > noClipChance;
		if (playCamera)
		{
			PlayRandomizedClip(type, onFinished);
		}
		else if (onFinished != null)
		{
			onFinished();
		}
	}
	
	public void PlayRandomizedClip(Type type, OnFinished onFinished)
	{
		PlayClip(GetRandomizedClip(type), onFinished);
	}
	
	private AnimationClip GetRandomizedClip(Type type)
	{
		// The list must not be empty: Range(0, 0) returns 0 and the lookup below would then throw.
		var list = cameraLists[type];
		var random = UnityEngine.Random.Range(0, list.Count);
		
		if (type == Type.Normal)
		{
			// Remembers the pick so that Next and Prev step from the clip now on screen.
			currentNormalIndex = random;
		}
		
		var id = list[random];
		return GetClip(id);
	}
	public AnimationClip GetClip(int id)
	{
		return DatabaseLoader.BattleCameras.GetAsset(id).clip;
	}
	
	public void PlayRandomizedNormalClip()
	{
		// Uses the untimed overload, and then clears playing and the callback, so this clip has no
		// end event. Delayed controllers also stop being checked until a timed clip starts.
		PlayClip(GetRandomizedClip(Type.Normal));
		playing = false;
		onFinished = null;
	}
	
	private void PlayClip(AnimationClip animationClip)
	{
		// Clips are added to the Animation under their name only once. Later plays reuse the clip
		// that is already registered.
		if (animationTarget.GetClip(animationClip.name) == null)
		{
			animationTarget.AddClip(animationClip, animationClip.name);
		}
		
		animationTarget.Play(animationClip.name);
	}

	public void PlayClip(AnimationClip clip, OnFinished onFinished)
	{
		this.onFinished = onFinished;
		PlayClip(clip);
		
		// The clip length and the start time drive the end check in Update.
		this.time = clip.length;
		this.timer = Time.time;
		playing = true;

		battleCamera.AnimationStarted();
	}
	
	public void NextNormalClip()
	{
		var list = cameraLists[Type.Normal];
		currentNormalIndex++;
		// Wraps around, so with 3 clips index 2 goes to 0. PrevNormalClip below wraps 0 to 2 in
		// the same way.
		if (currentNormalIndex >= list.Count)
		{
			currentNormalIndex = 0;
		}

		PlayClip(GetClip(list[currentNormalIndex]));
	}
	
	public void PrevNormalClip()
	{
		var list = cameraLists[Type.Normal];
		currentNormalIndex--;
		if (currentNormalIndex < 0)
		{
			currentNormalIndex = list.Count-1;
		}

		PlayClip(GetClip(list[currentNormalIndex]));
	}

	void Update() {
		if (playing) {
			UpdateCameraControllers();

			// After the callback runs, a Normal clip replaces whatever is playing and clears
			// playing and onFinished.
			if (Time.time-timer >= time) {
				Finished();
				PlayRandomizedNormalClip();
			}
		}
	}

	private void Finished() {
		battleCamera.BeginOrbitCamera();
		if (onFinished != null) {
			onFinished();
		}
	}

	private void UpdateCameraControllers()
	{
		for (int i = 0; i < cameraControllers.Count; i++)
		{
			if (cameraControllers[i].Update())
			{
				ActivateCamera(cameraControllers[i].controlSettings, cameraControllers[i].target);
				// Stepping i back keeps the element that shifted into this slot from being
				// skipped.
				cameraControllers.RemoveAt(i);
				i--;
			}
		}
	}
	
	public void ActivateAbilityCamera(BaseAbility ability, CameraControlSettings.State state)
	{
		var abilityCameraControl = ability.cameraControl;
		if (abilityCameraControl.settings == null)
		{
			return;
		}

		for (int i = 0; i < abilityCameraControl.settings.Count; i++)
		{
			if (abilityCameraControl.settings[i].state == state)
			{
				// Settings with a positive delay wait in the queue. The rest start at once, as a
				// timed clip without a callback.
				if (abilityCameraControl.settings[i].delay > 0)
				{
					cameraControllers.Add(new CameraController(abilityCameraControl.settings[i], GetTarget(ability, abilityCameraControl.settings[i].targetType)));
				}
				else
				{
					ActivateCamera(abilityCameraControl.settings[i], GetTarget(ability, abilityCameraControl.settings[i].targetType));
				}
			}
		}
	}
	
	public void AbilityFinished()
	{
		PlayRandomNormalClip();
	}
	
	public void PlayRandomNormalClip()
	{
		PlayRandomizedNormalClip();
	}
	
	private void ActivateCamera(CameraControlSettings cameraControlSettings, Transform target)
	{
		// Copies both position and rotation, because the clips animate around the focus transform.
		animationFocus.position = target.position;
		animationFocus.rotation = target.rotation;
		
		var camera = DatabaseLoader.BattleCameras.GetAsset(cameraControlSettings.cameraID);
		
		PlayClip(camera.clip, null);
	}
	
	private Transform GetTarget(BaseAbility ability, CameraControlSettings.TargetType targetType)
	{
		return GameManager.LevelManager.GetArena().transform;
	}

	#endregion

	public bool Intro(OnFinished onFinished = null)
	{
		animationFocus.position = arena.transform.position;
		if (staticOnly == false)
		{
			// With staticOnly set, the passed callback is discarded and never invoked, and the
			// result is false.
			onFinishedIntro = onFinished;
			PlayRandomizedClip(Type.Intro, IntroFinished);
			return true;
		}
		
		onFinishedIntro = null;
		IntroFinished();
		return false;
	}
	
	private void IntroFinished()
	{
		Finish(onFinishedIntro);
	}
	
	public void Victory()
	{
		if (staticOnly == false)
		{
			// The end-of-battle clips center on the party rather than on the arena.
			animationFocus.transform.position = BattleManager.Instance.GetPartyCenterPosition();
			PlayRandomizedClip(Type.Victory, null);
		}
	}

	public void EndBattle()
	{
		playing = false;
	}
	
	public void Defeat()
	{
		if (staticOnly == false)
		{
			animationFocus.transform.position = BattleManager.Instance.GetPartyCenterPosition();
			PlayRandomizedClip(Type.Defeat, null);
		}
	}
	
	private void Finish(OnFinished onFinished)
	{
		if (onFinished != null)
		{
			onFinished();
		}
	}
	
	public void Reset()
	{	
		battleCamera = null;
		arena = null;
		playing = false;
		cameraControllers.Clear();
		// Once this is cleared, any clip lookup fails until Init runs again.
		cameraLists.Clear();
		onFinishedIntro = null;
		onFinished = null;
		currentNormalIndex = 0;
		time = 0;
		timer = 0;
	}
	
	#region Debug Methods
	
	public void OnDebugGUI()
	{
		GUILayout.Label("Battle Camera Manager");
		
		GUILayout.BeginHorizontal();
		// Prev and Next play untimed clips, so stepping through them never triggers Finished.
		if (GUILayout.Button("Prev Camera"))
		{
			PrevNormalClip();
		}
		if (GUILayout.Button("Next Camera"))
		{
			NextNormalClip();
		}
		GUILayout.EndHorizontal();
	}
	#endregion
}
