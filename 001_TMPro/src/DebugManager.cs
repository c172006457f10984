/*
 * Runs the in-game debug layer. Each Update reads Rewired controller buttons when the build's
 * debug info allows it, and each OnGUI pass draws debug overlays and the open debug menu windows.
 * Feature flags come from BuildConfig.DebugInfo, which InitStart caches once, so Update and OnGUI
 * depend on InitStart having run first. Debug actions are Mapping records kept in two lists: one
 * always available, and one for the current DebugModes entry. A controller cursor walks both lists
 * as one wrapped list. Overlays are switched through game, battle and camera bitmask enums, and
 * open DebugMenu windows sit in a list with at most one focused by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class DebugManager : BaseGameManager
{
		private bool m_guiOn = true;
		private KeyCode m_debugButton = KeyCode.F3;
		private KeyCode m_legendButton = KeyCode.Tab;
		private KeyCode m_consoleButton = KeyCode.F1;
		/// <summary>
		/// Selects which list in debugging feeds m_currentModeMappings; None means only the
		/// non-mode list is read and drawn.
		/// </summary>
		private DebugManager.DebugModes debugMode;
		private DebugManager.BattleModes battleModes;
		private DebugManager.GameModes gameModes;
		private DebugManager.CameraModes cameraModes;
		/// <summary>
		/// UpdateCurrentMappings indexes this dictionary directly, so every mode other than None
		/// that can be selected needs an entry here.
		/// </summary>
		private Dictionary<DebugManager.DebugModes, List<DebugManager.Mapping>> debugging;
		private bool legendOn;

		/// <summary>
		/// -1 means no menu is focused, and controller input then drives the mapping cursor
		/// instead; other valid values run from 0 to m_debugMenus.Count - 1.
		/// </summary>
		private int m_focusedMenu = -1;

		/// <summary>
		/// Filled and emptied by ToggleDebugMenu, which keeps at most one instance per concrete
		/// type; OnMenuDebugGUI draws them in list order.
		/// </summary>
		private List<DebugMenu> m_debugMenus = new List<DebugMenu>();

		[SerializeField]
		private DebugCameraManager m_debugCameraManager;

		/// <summary>
		/// Scroll offset of the legend view, moved by the ScrollUp/ScrollDown debug actions and
		/// written back by GUILayout.BeginScrollView.
		/// </summary>
		private Vector2 m_legendScroll;
		/// <summary>
		/// True while the controller drives the cursor; flipping it also pushes or pops this object
		/// as an input consumer.
		/// </summary>
		private bool m_selectionActive;
		/// <summary>
		/// Index into m_nonModeMappings when m_selectionInDebugMode is false, otherwise into
		/// m_currentModeMappings.
		/// </summary>
		private int m_currentSelection;
		private bool m_selectionInDebugMode;
		/// <summary>
		/// MainModeUpdate reads this from index 1 upward, pairing index i with key F5 + i.
		/// </summary>
		private DebugManager.DebugModes[] m_modes;
		private BuildDebugInfo m_debugInfo;

		public static bool m_capsulesOnly;

		public static bool m_shadowsOff;

		/// <summary>
		/// Rewritten every Update from whether controller button 55 is held; it is static so other
		/// code can read it through DebugInputInProgress.
		/// </summary>
		public static bool m_debugInputEnabled;

		/// <summary>
		/// Cycled by F9 in OnUpdateAA and pushed to every AntialiasingAsPostEffect by
		/// UpdateCameras, together with m_aaEnabled.
		/// </summary>
		private AAMode m_currentAAMode = AAMode.FXAA1PresetA;
		private bool m_aaEnabled = true;

		public DebugCameraManager DebugCameraManager
		{
			get
			{
				return this.m_debugCameraManager;
			}
		}

		/// <summary>
		/// True while the debug hold button is down or the console minibuffer is visible.
		/// </summary>
		public static bool DebugInputInProgress
		{
			get
			{
				return DebugManager.m_debugInputEnabled || DebugManager.ConsoleInputInProgress;
			}
		}

		public static bool ConsoleInputInProgress
		{
			get
			{
                // The && short-circuits, so Minibuffer.Visible is read only when the build enables
                // the console.
                return BuildConfig.DebugInfo.ConsoleOn && QuavoMex.MinibufferConsole.Minibuffer.Visible;
            }
		}

		private Rewired.Player Player
		{
			get
			{
				return GameManager.InputManager.Player;
			}
		}

		/// <summary>
		/// Caches the debug info before anything else reads it, because Update and OnGUI
		/// dereference m_debugInfo on every call.
		/// </summary>
		public override void InitStart()
		{
			base.InitStart();
			m_debugInfo = BuildConfig.DebugInfo;

			if (m_debugInfo.ConsoleOn)
			{
				CreateConsole();
			}
		}

		private void Update()
		{
			if (m_debugInfo.Input)
			{
				UpdateControllerInput();
			}
		}

		private void OnGUI()
		{
			if (m_debugInfo.DebugMenus && m_guiOn)
			{
				OnDebugGUI();
			}
		}

		/// <summary>
		/// Loads the console prefab from Resources and parents the instance under this manager's
		/// transform, so it sits in the hierarchy below it.
		/// </summary>
		private void CreateConsole()
		{
			GameObject prefab = Resources.Load<GameObject>("GameContent/Debug/MinibufferConsole");
			GameObject console = UnityEngine.Object.Instantiate<GameObject>(prefab);
			console.transform.SetParent(base.transform);
		}

		/// <summary>
		/// Clamps the cursor first, so a list that has shrunk since the last move still gives an
		/// in-range row, then invokes that row's delegate from the list the cursor is in.
		/// </summary>
		private void SelectMappingAction()
		{
			this.ValidateSelection();
			if (!this.m_selectionInDebugMode)
			{
				this.m_nonModeMappings[this.m_currentSelection].debugAction();
			}
			else
			{
				this.m_currentModeMappings[this.m_currentSelection].debugAction();
			}
		}

		/// <summary>
		/// With an empty list the upper bound is -1, and Mathf.Clamp then returns -1, so callers
		/// that index with the result need at least one row.
		/// </summary>
		private void ValidateSelection()
		{
			if (!this.m_selectionInDebugMode)
			{
				// The selection is kept within the last index of the list that
				// m_selectionInDebugMode picks, the same flag SelectMappingAction uses.
				this.m_currentSelection = Mathf.Clamp(this.m_currentSelection, 0, this.m_nonModeMappings.Count - 1);
			}
			else
			{
				this.m_currentSelection = Mathf.Clamp(this.m_currentSelection, 0, this.m_currentModeMappings.Count - 1);
			}
		}

		/// <summary>
		/// Moves the cursor down. Past the end of the non-mode list it jumps to the top of the mode
		/// list if a mode is active, and otherwise wraps to row 0. Past the end of the mode list it
		/// returns to the top of the non-mode list. Example: 3 non-mode rows with the Game mode
		/// active, cursor at 2; the index becomes 3, which is at least 3, so it moves to row 0 of
		/// the mode list.
		/// </summary>
		private void SelectionDown()
		{
			this.m_currentSelection++;
			if (!this.m_selectionInDebugMode)
			{
				if (this.m_currentSelection >= this.m_nonModeMappings.Count)
				{
					this.m_currentSelection = 0;
					if (this.debugMode != DebugManager.DebugModes.None)
					{
						this.m_selectionInDebugMode = true;
					}
				}
			}
			else if (this.m_currentSelection >= this.m_currentModeMappings.Count)
			{
				this.m_currentSelection = 0;
				this.m_selectionInDebugMode = false;
			}
			this.ValidateSelection();
		}

		private void SelectionUp()
		{
			this.m_currentSelection--;
			if (!this.m_selectionInDebugMode)
			{
				if (this.m_currentSelection < 0)
				{
					// On wrapping above the first non-mode row this moves to the last row of the
					// mode list when a debug mode is active, otherwise to the last non-mode row.
					if (this.debugMode != DebugManager.DebugModes.None)
					{
						this.m_currentSelection = this.m_currentModeMappings.Count - 1;
						this.m_selectionInDebugMode = true;
					}
					else
					{
						this.m_currentSelection = this.m_nonModeMappings.Count - 1;
					}
				}
			}
			else if (this.m_currentSelection < 0)
			{
				// Moving up from the first mode row returns to the last non-mode row, which closes
				// the loop that SelectionDown opens.
				this.m_currentSelection = this.m_nonModeMappings.Count - 1;
				this.m_selectionInDebugMode = false;
			}
			this.ValidateSelection();
		}

		/// <summary>
		/// Only reached when m_focusedMenu is not -1, so the index is a valid menu.
		/// </summary>
		private void OnFocusedMenuInput()
		{
			m_debugMenus[m_focusedMenu].OnInput();
		}

		/// <summary>
		/// Cycles focus from -1 through 0 to Count - 1 and back to -1. With 2 menus, index 1
		/// becomes 2, which is at least 2, so it resets to -1 and the mapping cursor takes input
		/// again. The unfocus happens before the index changes so the old menu is the one told
		/// SetFocus(false).
		/// </summary>
		private void FocusNextMenu()
		{
			UnFocusMenu();

			m_focusedMenu = m_focusedMenu + 1;

			if (m_focusedMenu >= m_debugMenus.Count)
			{
				m_focusedMenu = -1;
			}

			FocusMenu();
		}

		private void UnFocusMenu()
		{
			// The range check makes this a no-op when nothing is focused (-1) or the index has
			// outrun the list.
			if (m_focusedMenu >= 0 && m_focusedMenu < m_debugMenus.Count)
			{
				m_debugMenus[m_focusedMenu].SetFocus(false);
			}
		}

		private void FocusMenu()
		{
			if (m_focusedMenu >= 0 && m_focusedMenu < m_debugMenus.Count)
			{
				m_debugMenus[m_focusedMenu].SetFocus(true);
			}
		}

		/// <summary>
		/// Matches the exact runtime type, so a subclass of T counts as a different menu. An open
		/// menu is closed and focus is reset to -1, because removal shifts the later indices.
		/// Otherwise a new instance is made with the parameterless constructor; the focus index
		/// stays the same and FocusMenu re-applies it.
		/// </summary>
		public void ToggleDebugMenu<T>() where T : DebugMenu
		{
			UnFocusMenu();

			int foundMenu = m_debugMenus.FindIndex(x => x.GetType() == typeof(T));

			if (foundMenu > -1)
			{
				m_debugMenus.RemoveAt(foundMenu);
				m_focusedMenu = -1;
			}
			else
			{
				m_debugMenus.Add(Activator.CreateInstance<T>());
			}

			FocusMenu();
		}
        
        /// <summary>
        /// Same open/close toggle as the generic version, for a menu type known only at run time.
        /// </summary>
        public void ToggleDebugMenu(Type type)
        {
            this.UnFocusMenu();
            int foundMenu = this.m_debugMenus.FindIndex(delegate(DebugMenu x)
            {
                return x.GetType() == type;
            });
            if (foundMenu > -1)
            {
                this.m_debugMenus.RemoveAt(foundMenu);
                this.m_focusedMenu = -1;
            }
            else
            {
                this.m_debugMenus.Add(Activator.CreateInstance(type) as DebugMenu);
            }
            this.FocusMenu();
        }

        /// <summary>
        /// Each call flips the flag, so pushes and pops of the consumer handler alternate. Turning
        /// it on also forces the legend visible and re-focuses the current menu. Turning it off
        /// drops menu focus before releasing input.
        /// </summary>
        private void ToggleSelectionActive()
		{
			m_selectionActive = !m_selectionActive;

			if (m_selectionActive)
			{
				legendOn = true;
				GameManager.InputManager.PushConsumerHandler(this, 100);
				FocusMenu();
			}
			else
			{
				UnFocusMenu();
				GameManager.InputManager.PopHandler(this);
			}
		}

		/// <summary>
		/// Button 55 works as a hold modifier, and every other check runs only while it is held.
		/// Each DebugInfo flag gates its own branch, but several branches share buttons: 56 to 58
		/// for platforms and DoF/fog/water, 63 for god mode and achievement unlock, 64 for the
		/// console and language, and 65 for language, achievements and battle turns. With more than
		/// one of those flags set, one press runs every matching branch in the same frame.
		/// </summary>
		private void UpdateControllerInput()
		{
			m_debugInputEnabled = this.Player.GetButton(55);
			if (m_debugInputEnabled)
			{
				if (this.m_debugInfo.DebugPlatforms)
				{

					if (Player.GetButtonDown(56))
					{
						GameManager.Instance.CurrentPlatform = FoMPlatformSettings.Platforms.PS4;
					}
					if (Player.GetButtonDown(57))
					{
						GameManager.Instance.CurrentPlatform = FoMPlatformSettings.Platforms.XboxOne;
					}
					if (Player.GetButtonDown(58))
					{
						GameManager.Instance.CurrentPlatform = FoMPlatformSettings.Platforms.Switch;
					}
				}

				if (this.m_debugInfo.DoF && Player.GetButtonDown(56))
				{
					this.ToggleDoF();
				}
				if (this.m_debugInfo.Fog && Player.GetButtonDown(57))
				{
					this.ToggleFOG();
				}
				if (this.m_debugInfo.Water && Player.GetButtonDown(58))
				{
					this.ToggleWater();
				}
				if (this.m_debugInfo.Shadow && Player.GetButtonDown(59))
				{
					this.ToggleShadow();
				}
				if (this.m_debugInfo.Rendering && Player.GetButtonDown(60))
				{
					this.ToggleRenderingPath();
				}
				if (this.m_debugInfo.FPS && Player.GetButtonDown(61))
				{
					this.ToggleFPS();
				}
				if (this.m_debugInfo.Win && Player.GetButtonDown(62))
				{
					GameManager.BattleManager.DebugEndBattle(BattleResult.Victory);
				}

				if (this.m_debugInfo.God && Player.GetButtonDown(63))
				{
					ToggleGameMode(GameModes.Godmode);
				}
				if (m_debugInfo.UnityConsoleOn && Player.GetButtonDown(64))
				{
					// This branch can only hide the Unity developer console; it never shows it.
					if (Debug.developerConsoleVisible)
					{
						Debug.developerConsoleVisible = false;
					}
				}
				if (this.m_debugInfo.CycleLanguages)
				{
					if (Player.GetButtonDown(64))
					{
						GameManager.Localization.CycleLanguage(true);
					}
					if (Player.GetButtonDown(65))
					{
						GameManager.Localization.CycleLanguage(false);
					}
				}
				if (this.m_debugInfo.Achievements && Player.GetButtonDown(65))
				{
					this.ToggleDebugMenu<DebugMenuAchievements>();
				}
				if (this.m_debugInfo.UnlockAchievements && Player.GetButtonDown(63))
				{
					StartCoroutine(UnlockAllAchievememnts());
				}
				if (this.m_debugInfo.BattleTurns && Player.GetButtonDown(65))
				{
					this.ToggleDebugMenu<DebugTurnMenu>();
				}
			}
		}

		/// <summary>
		/// Coroutine that walks every value of the story and progress achievement enums in
		/// declaration order, reporting each one through GameEventsManager. Progress achievements
		/// get an amount of 1. It waits 10 seconds after each, so 6 values in all take about 60
		/// seconds.
		/// </summary>
		IEnumerator UnlockAllAchievememnts()
		{
			Debug.Log("Unlocking achievements");
			var stories = (AchievementsManager.StoryAchievement[])Enum.GetValues(typeof(AchievementsManager.StoryAchievement));
			for (var i = 0; i < stories.Length; i++)
			{
				Debug.Log("Unlocking achievement: " + stories[i]);
				GameManager.GameEventsManager.StoryAchievementUnlocked(stories[i]);
				yield return new WaitForSeconds(10);
			}
			var progresses = (AchievementsManager.ProgressAchievement[])Enum.GetValues(typeof(AchievementsManager.ProgressAchievement));
			for (var i = 0; i < progresses.Length; i++)
			{
				Debug.Log("Unlocking achievement: " + progresses[i]);
				GameManager.GameEventsManager.UpdateProgressAchievement(progresses[i], 1);
				yield return new WaitForSeconds(10);
			}
			Debug.Log("Unlocking achievements done");
		}

		/// <summary>
		/// Any path other than DeferredShading, including Forward, switches to deferred. The Unity
		/// object bool test skips a missing or destroyed camera.
		/// </summary>
		private void ToggleRenderingPath()
		{
			Camera camera = GameManager.CameraManager.CurrentCamera.Camera;
			if (camera)
			{
				if (camera.renderingPath == RenderingPath.DeferredShading)
				{
					camera.renderingPath = RenderingPath.Forward;
					Debug.Log("Set camera to Forward rendering");
				}
				else
				{
					camera.renderingPath = RenderingPath.DeferredShading;
					Debug.Log("Set camera to Deferred rendering");
				}
			}
		}

		/// <summary>
		/// The static flag is flipped first and then applied to every renderer.
		/// FindObjectsOfTypeAll also returns inactive objects, which is what lets renderers
		/// switched off by an earlier call be found and turned back on.
		/// </summary>
		private void ToggleShadow()
		{
			m_shadowsOff = !m_shadowsOff;

			DynamicShadowProjector.ShadowTextureRenderer[] objects = Resources.FindObjectsOfTypeAll<DynamicShadowProjector.ShadowTextureRenderer>();
			foreach (DynamicShadowProjector.ShadowTextureRenderer shadowRenderer in objects)
			{
				shadowRenderer.gameObject.SetActive(!m_shadowsOff);
			}
		}

		/// <summary>
		/// Each component's enabled flag is flipped on its own, so components that started in
		/// different states stay out of step.
		/// </summary>
		private void ToggleDoF()
		{
			UnityStandardAssets.ImageEffects.DepthOfField[] objects = Resources.FindObjectsOfTypeAll<UnityStandardAssets.ImageEffects.DepthOfField>();
			for (int i = 0; i < objects.Length; i++)
			{
				objects[i].enabled = !objects[i].enabled;
			}
		}

		private void ToggleFOG()
		{
			UnityStandardAssets.ImageEffects.GlobalFog[] objects = Resources.FindObjectsOfTypeAll<UnityStandardAssets.ImageEffects.GlobalFog>();
			for (int i = 0; i < objects.Length; i++)
			{
				objects[i].enabled = !objects[i].enabled;
			}
		}

		/// <summary>
		/// Toggles each water object's activeSelf; FindObjectsOfTypeAll is used so objects already
		/// deactivated by this toggle are still found.
		/// </summary>
		private void ToggleWater()
		{
			WaterBase[] objects = Resources.FindObjectsOfTypeAll<WaterBase>();
			for (int i = 0; i < objects.Length; i++)
			{
				objects[i].gameObject.SetActive(!objects[i].gameObject.activeSelf);
			}
		}

		/// <summary>
		/// Calls LevelAll 20 times and LevelFriendships 5 times, fills the inventory, then runs the
		/// unlock-all calls of the tutorial, bestiary, warp, map and journal managers.
		/// </summary>
		private void UnlockEverything()
		{
			for (int i = 0; i < 20; i++)
			{
				GameManager.PartyManager.LevelAll();
			}
			GameManager.InventoryManager.FillInventory(true);
			for (int i = 0; i < 5; i++)
			{
				GameManager.PartyManager.LevelFriendships(-1);
			}

			GameManager.TutorialRenderer.UnlockAll();
			GameManager.BestiaryManager.UnlockAll();
			GameManager.WarpManager.DebugUnlockAllWarps();
			GameManager.MapManager.DebugUnlockAllMapPoints();

            GameManager.JournalManager.UnlockAll();
		}

		/// <summary>
		/// Any mode other than Disabled goes to Disabled, and Disabled goes to Normal.
		/// </summary>
		private void ToggleFPS()
		{
			if (CodeStage.AdvancedFPSCounter.AFPSCounter.Instance.OperationMode == CodeStage.AdvancedFPSCounter.OperationMode.Disabled)
			{
				CodeStage.AdvancedFPSCounter.AFPSCounter.Instance.OperationMode = CodeStage.AdvancedFPSCounter.OperationMode.Normal;
			}
			else
			{
				CodeStage.AdvancedFPSCounter.AFPSCounter.Instance.OperationMode = CodeStage.AdvancedFPSCounter.OperationMode.Disabled;
			}
		}

		/// <summary>
		/// F9 steps the AA enum forward by one, and past DLAA it wraps to FXAA2, so enum members
		/// ordered before FXAA2 are not reached again by cycling. F10 flips enabled. Both push the
		/// result to all cameras immediately.
		/// </summary>
		private void OnUpdateAA()
		{
			if (Input.GetKeyDown(KeyCode.F9))
			{
				m_currentAAMode = (AAMode)((int)m_currentAAMode + 1);

				if (m_currentAAMode > AAMode.DLAA)
				{
					m_currentAAMode = AAMode.FXAA2;
				}

				UpdateCameras();
			}
			if (Input.GetKeyDown(KeyCode.F10))
			{
				m_aaEnabled = !m_aaEnabled;
				UpdateCameras();
			}
		}

		/// <summary>
		/// FindObjectsOfType only returns active loaded components, so an AA effect that appears
		/// later keeps its own settings until the next F9 or F10 press.
		/// </summary>
		private void UpdateCameras()
		{
			var objects = GameObject.FindObjectsOfType<AntialiasingAsPostEffect>();
			for (int i = 0; i < objects.Length; i++)
			{
				objects[i].mode = m_currentAAMode;
				objects[i].enabled = m_aaEnabled;
			}
		}

		/// <summary>
		/// Uses F6 for m_modes[1], F7 for m_modes[2] and so on, relying on consecutive KeyCode
		/// F-key values; index 0 has no key. Controller actions run before keyboard mappings.
		/// </summary>
		private void MainModeUpdate()
		{
			for (int i = 1; i < this.m_modes.Length; i++)
			{
				if (Input.GetKeyDown(KeyCode.F5 + i))
				{
					this.debugMode = this.m_modes[i];
					this.UpdateCurrentMappings();
				}
			}

			UpdateJoystickDebugActions();
			this.UpdateMode();
		}

		/// <summary>
		/// Activate toggles controller mode, and Next cycles menu focus. With no menu focused, Up
		/// wins over Down in the same frame and Select runs the current row. Scrolling uses held
		/// input at 300 pixels per second, about 5 per frame at 60 fps.
		/// </summary>
		private void UpdateJoystickDebugActions()
		{
			if (GetDebugInput(InputManager.DebugActions.Activate, false))
			{
				ToggleSelectionActive();
			}

			if (this.m_selectionActive)
			{
				if (GetDebugInput(InputManager.DebugActions.Next, false))
				{
					FocusNextMenu();
				}

				if (m_focusedMenu == -1)
				{
					if (GetDebugInput(InputManager.DebugActions.Up, false))
					{
						SelectionUp();
					}
					else if (GetDebugInput(InputManager.DebugActions.Down, false))
					{
						SelectionDown();
					}
					if (GetDebugInput(InputManager.DebugActions.Select, false))
					{
						SelectMappingAction();
					}
					if (GetDebugInput(InputManager.DebugActions.ScrollUp, true))
					{
						this.m_legendScroll.y += Time.deltaTime * 300f;
					}
					if (GetDebugInput(InputManager.DebugActions.ScrollDown, true))
					{
						this.m_legendScroll.y -= Time.deltaTime * 300f;
					}
				}
				else
				{
					OnFocusedMenuInput();
				}
			}
		}

		/// <summary>
		/// With stay true the action reports every frame it is held, and otherwise only on the
		/// frame it goes down; InputManager maps the action to the KeyCode that is read.
		/// </summary>
		public bool GetDebugInput(InputManager.DebugActions action, bool stay = false)
		{
			if (stay)
			{
				return UnityEngine.Input.GetKey(GameManager.InputManager.GetHardwareDebugInput(action));
			}
			else
			{
				return UnityEngine.Input.GetKeyDown(GameManager.InputManager.GetHardwareDebugInput(action));
			}
		}
		/// <summary>
		/// Advances None, Game, Battle, GUI, Camera and back to None, relying on the ordinal order
		/// of DebugModes.
		/// </summary>
		private void CycleDebugMode()
		{
			this.debugMode++;
			if (this.debugMode > DebugManager.DebugModes.Camera)
			{
				this.debugMode = DebugManager.DebugModes.None;
			}
			this.UpdateCurrentMappings();
		}
		private void UpdateCurrentMappings()
		{
			// Under None the previous mode list is kept, and every reader of m_currentModeMappings
			// checks for None before using it.
			if (this.debugMode != DebugManager.DebugModes.None)
			{
				this.m_currentModeMappings = this.debugging[this.debugMode];
			}
		}
		private void SetDebugMode(DebugManager.DebugModes mode)
		{
			this.debugMode = mode;
			this.UpdateCurrentMappings();
		}
		private void UpdateMode()
		{
			// Non-mode mappings are checked before the mode list, so a key bound in both fires
			// both actions, in that order.
			this.UpdateDebugging(this.m_nonModeMappings);
			if (this.debugMode != DebugManager.DebugModes.None)
			{
				this.UpdateDebugging(this.m_currentModeMappings);
			}
		}
		/// <summary>
		/// Reads held state despite the name. Non is true only when no Shift, Alt or Ctrl key is
		/// held, which keeps a plain F2 mapping from firing on Shift+F2, while a mapping with
		/// modeKey Shift fires then.
		/// </summary>
		public bool GetKeyDown(DebugManager.ModifierKeys key)
		{
			switch (key)
			{
			case DebugManager.ModifierKeys.Non:
				return !this.GetKeyDown(DebugManager.ModifierKeys.Shift) && !this.GetKeyDown(DebugManager.ModifierKeys.Ctrl) && !this.GetKeyDown(DebugManager.ModifierKeys.Alt);
			case DebugManager.ModifierKeys.Shift:
				return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
			case DebugManager.ModifierKeys.Alt:
				return Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
			case DebugManager.ModifierKeys.Ctrl:
				return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
			default:
				return false;
			}
		}

		private List<DebugManager.Mapping> m_nonModeMappings;
		private List<DebugManager.Mapping> m_currentModeMappings;

		/// <summary>
		/// Label-only rows have hasKey false and are skipped. Every row whose key went down this
		/// frame with its modifier state fires, in list order.
		/// </summary>
		private void UpdateDebugging(List<DebugManager.Mapping> mappings)
		{
			for (int i = 0; i < mappings.Count; i++)
			{
				if (mappings[i].hasKey && Input.GetKeyDown(mappings[i].keyCode) 
					&& this.GetKeyDown(mappings[i].modeKey))
				{
					mappings[i].debugAction();
				}
			}
		}
		private void ToggleLegend()
		{
			this.legendOn = !this.legendOn;
		}
		private void ToggleGUI()
		{
			this.m_guiOn = !this.m_guiOn;
		}
		public void SetGUIOff()
		{
			this.m_guiOn = false;
		}
		/// <summary>
		/// Draw order within the pass: game overlays, battle overlays, camera overlays, menu
		/// windows, then the user label.
		/// </summary>
		private void OnDebugGUI()
		{
			this.OnGameGUI();
			this.OnBattleGUI();
			this.OnCameraGUI();

			this.OnMenuDebugGUI();

			this.OnUserDebugGUI();
		}		

		private void OnUserDebugGUI()
		{
			// A 200 by 50 area flush with the bottom-right corner of the screen.
			GUILayout.BeginArea(new Rect(Screen.width - 200, Screen.height - 50, 200, 50));

			GUILayout.Label("User: " + GameManager.SocialManager.UserName);

			GUILayout.EndArea();
		}

		private void OnMenuDebugGUI()
		{
			for (int i = 0; i < m_debugMenus.Count; i++)
			{
				m_debugMenus[i].OnWindowGUI();
			}
		}

		private void OnCameraGUI()
		{
		}

		private void OnGameGUI()
		{
			// Dispatches once per set flag; flags with no case here, such as Godmode or Saving,
			// draw nothing.
			foreach (DebugManager.GameModes mode in BitmaskHelper.GetAllSet<DebugManager.GameModes>(this.gameModes))
			{
				switch (mode)
				{
				case DebugManager.GameModes.States:
					GameManager.StateManager.OnDebugGUI();
					break;
				case DebugManager.GameModes.Party:
					GameManager.PartyManager.OnDebugGUI();
					break;
				case DebugManager.GameModes.Camera:
					GameManager.CameraManager.OnDebugGUI();
					break;
				case DebugManager.GameModes.Inventory:
					GameManager.InventoryManager.OnDebugGUI();
					break;
				case DebugManager.GameModes.Player:
					GameManager.PlayerManager.OnDebugGUI();
					break;
				case DebugManager.GameModes.Triggers:
					GameManager.ActionObjectManager.OnDebugGUI();
					break;
				case DebugManager.GameModes.Actions:
					GameManager.ActionManager.OnDebugGUI();
					break;
				case DebugManager.GameModes.Engaging:
					GameManager.EngageManager.OnDebugGUI();
					break;
				case DebugManager.GameModes.Critter_Levels:
					this.OnCrittersGUI();
					break;
				case DebugManager.GameModes.Pausing:
					GameManager.PauseManager.OnDebugGUI();
					break;
				case DebugManager.GameModes.Localization:
					GameManager.Localization.OnDebugGUI();
					break;
				case DebugManager.GameModes.Statistics:
					GameManager.StatisticsManager.OnDebugGUI();
					break;
				}
			}
		}

		private void OnCrittersGUI()
		{
			// The Unity object bool test skips drawing when there is no current level.
			GameLevel currentLevel = GameManager.LevelManager.GetCurrentLevel();
			if (currentLevel)
			{
				BaseCamera currentCamera = GameManager.CameraManager.CurrentCamera;
				List<BaseCritter> critters = currentLevel.CritterManager.GetCritters();
				for (int i = 0; i < critters.Count; i++)
				{
					Vector3 pos = critters[i].transform.position;
					Vector3 screenPos = currentCamera.Camera.WorldToScreenPoint(pos);
					// WorldToScreenPoint measures y from the bottom and GUI from the top, hence
					// Screen.height - y; the extra 50 lifts the label. With a 1080 high screen and
					// y = 300, the area starts at 730.
					Rect area = new Rect(screenPos.x, Screen.height - screenPos.y - 50, 200, 300);
					GUILayout.BeginArea(area);
					GUILayout.Label(critters[i].gameCharacter.Name);
					GUILayout.Label("LV: " + critters[i].gameCharacter.GetLevel());
					GUILayout.EndArea();
				}
			}
		}

		private void OnBattleGUI()
		{
			// Battle overlays are drawn only while a battle is in progress.
			if (GameManager.BattleManager.IsInBattle())
			{
				this.OnStatsModeGUI();
			}
		}

		private void OnModeGUI()
		{
			// Left column listing the legend key, the active mode, the controller flag and every
			// set flag of the three masks.
			GUILayout.BeginArea(new Rect(10f, 10f, 200f, (float)Screen.height));
			GUILayout.Label("Debugging : [" + this.m_legendButton + "] Toggles Legend");
			if (this.debugMode != DebugManager.DebugModes.None)
			{
				GUILayout.Label("Mode: " + this.debugMode);
			}
			if (this.m_selectionActive)
			{
				GUILayout.Label("Debug Controller Active");
			}
			this.OnModeGUI<DebugManager.GameModes>(this.gameModes);
			this.OnModeGUI<DebugManager.BattleModes>(this.battleModes);
			this.OnModeGUI<DebugManager.CameraModes>(this.cameraModes);
			GUILayout.EndArea();
		}
		/// <summary>
		/// Prints the enum type name followed by the name of each set flag, and draws nothing when
		/// no flag is set.
		/// </summary>
		private void OnModeGUI<T>(T mask) where T : IConvertible, IComparable, IFormattable
		{
			T[] allSet = BitmaskHelper.GetAllSet<T>(mask);
			if (allSet.Length > 0)
			{
				GUILayout.Space(10f);
				GUILayout.Label(mask.GetType().Name);
				for (int i = 0; i < allSet.Length; i++)
				{
					GUILayout.Label(allSet[i].ToString());
				}
			}
		}
		private void OnLegendGUI()
		{
			if (this.legendOn)
			{
				// A 350-wide box 400 pixels from the right edge, leaving 50 pixels at the top and
				// bottom. It lists the non-mode rows, then the mode rows under a gap when a mode
				// is active.
				GUILayout.BeginArea(new Rect((float)(Screen.width - 400), 50f, 350f, (float)(Screen.height - 100)), GUI.skin.box);
				this.m_legendScroll = GUILayout.BeginScrollView(this.m_legendScroll, new GUILayoutOption[0]);
				this.OnLegendGUI(this.m_nonModeMappings);
				if (this.debugMode != DebugManager.DebugModes.None)
				{
					GUILayout.Space(10f);
					this.OnLegendGUI(this.m_currentModeMappings);
				}
				GUILayout.EndScrollView();
				GUILayout.EndArea();
			}
		}
		private void OnLegendGUI(List<DebugManager.Mapping> mappings)
		{
			if (this.legendOn)
			{
				for (int i = 0; i < mappings.Count; i++)
				{
					if (this.IsActiveSelection(this.debugMode, i))
					{
						this.OnMappingLegend(mappings[i], true);
					}
					else
					{
						this.OnMappingLegend(mappings[i], false);
					}
				}
			}
		}
		/// <summary>
		/// True only in controller mode when index matches the cursor and the given mode agrees
		/// with the list the cursor is in: a mode other than None for the mode list, None for the
		/// non-mode list.
		/// </summary>
		private bool IsActiveSelection(DebugManager.DebugModes debugMode, int index)
		{
			if (this.m_selectionActive)
			{
				if (this.m_selectionInDebugMode && debugMode != DebugManager.DebugModes.None)
				{
					if (this.m_currentSelection == index)
					{
						return true;
					}
				}
				else if (!this.m_selectionInDebugMode && debugMode == DebugManager.DebugModes.None && this.m_currentSelection == index)
				{
					return true;
				}
			}
			return false;
		}
		private void OnMappingLegend(DebugManager.Mapping mapping, bool activeSelection = false)
		{
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			// The current colour is saved so the red highlight can be restored and does not tint
			// the rows drawn after it.
			Color color = GUI.color;
			// The red arrow marks the cursor only while no menu window holds focus, since menu
			// input takes over the controller then.
			if (activeSelection && m_focusedMenu == -1)
			{
				GUI.color = Color.red;
				GUILayout.Label(">>>> " + mapping.KeyDescription, new GUILayoutOption[]
				{
					GUILayout.Width(150f)
				});
			}
			else
			{
				GUILayout.Label(mapping.KeyDescription, new GUILayoutOption[]
				{
					GUILayout.Width(150f)
				});
			}
			GUILayout.Label(mapping.description, new GUILayoutOption[0]);
			if (activeSelection)
			{
				GUI.color = color;
			}
			GUILayout.EndHorizontal();
		}
		public bool IsCameraModeOn(DebugManager.CameraModes mode)
		{
			return BitmaskHelper.IsSet(this.cameraModes, mode);
		}
		public bool IsBattleModeOn(DebugManager.BattleModes mode)
		{
			return BitmaskHelper.IsSet(this.battleModes, mode);
		}
		public bool IsGameModeOn(DebugManager.GameModes mode)
		{
			return BitmaskHelper.IsSet(this.gameModes, mode);
		}
		public void ToggleGameMode(DebugManager.GameModes mode)
		{
			// The mask BitmaskHelper.Toggle returns replaces the stored one, and OnGameGUI and
			// IsGameModeOn read that same mask.
			this.gameModes = BitmaskHelper.Toggle<DebugManager.GameModes>(this.gameModes, mode);
		}
		public void ToggleBattleMode(DebugManager.BattleModes mode)
		{
			this.battleModes = BitmaskHelper.Toggle<DebugManager.BattleModes>(this.battleModes, mode);
		}
		public void ToggleCameraMode(DebugManager.CameraModes mode)
		{
			this.cameraModes = BitmaskHelper.Toggle<DebugManager.CameraModes>(this.cameraModes, mode);
		}


		/// <summary>
		/// Skipped entirely when no battle flag is set. For each non-null active character it
		/// places a 200 by 400 area 300 pixels above the screen position of the character's slot,
		/// then adds one section per enabled flag: Stats, Statuses, Actions, Restrictions and
		/// Friendship.
		/// </summary>
		private void OnStatsModeGUI()
		{
			if (this.battleModes != DebugManager.BattleModes.None)
			{
				List<BattleCharacter> activeCharacters = GameManager.BattleManager.characterManager.activeCharacters;
				if (activeCharacters != null)
				{
					Camera camera = GameManager.CameraManager.CurrentCamera.Camera;
					foreach (BattleCharacter character in activeCharacters)
					{
						if (character != null)
						{
							Vector3 pos = character.currentSlot.transform.position;
							Vector3 screenPos = camera.WorldToScreenPoint(pos);
							Rect area = new Rect(screenPos.x, (float)Screen.height - screenPos.y - 300f, 200f, 400f);
							GUILayout.BeginArea(area);
							GUILayout.Label(character.gameCharacter.Name + " (" + character.gameCharacter.GetLevel() + ")");
							if (this.IsBattleModeOn(DebugManager.BattleModes.Stats))
							{
								GUILayout.Label(GetStatString("Speed", character.gameCharacter.GetBaseStat(Stats.Ability.Speed), character.gameCharacter.GetStat(Stats.Ability.Speed)));
								GUILayout.Label(GetStatString("Atck", character.gameCharacter.GetBaseStat(Stats.Ability.Attack), character.gameCharacter.GetStat(Stats.Ability.Attack)));
								GUILayout.Label(GetStatString("Mgc Atck", character.gameCharacter.GetBaseStat(Stats.Ability.MagicAttack), character.gameCharacter.GetStat(Stats.Ability.MagicAttack)));
								GUILayout.Label(GetStatString("Def", character.gameCharacter.GetBaseStat(Stats.Ability.Defense), character.gameCharacter.GetStat(Stats.Ability.Defense)));
								GUILayout.Label(GetStatString("Mgc Def", character.gameCharacter.GetBaseStat(Stats.Ability.MagicDefense), character.gameCharacter.GetStat(Stats.Ability.MagicDefense)));
								GUILayout.Label(GetStatString("Acc", character.gameCharacter.GetBaseStat(Stats.Ability.Accuracy), character.gameCharacter.GetStat(Stats.Ability.Accuracy)));
								GUILayout.Label(GetStatString("Eva", character.gameCharacter.GetBaseStat(Stats.Ability.Evasion), character.gameCharacter.GetStat(Stats.Ability.Evasion)));
								GUILayout.Label(GetStatString("Am Gen", character.gameCharacter.GetBaseStat(Stats.Utility.Amri_Generation_Rate), character.gameCharacter.GetStat(Stats.Utility.Amri_Generation_Rate)));
								GUILayout.Label(GetStatString("Am Cost", character.gameCharacter.GetBaseStat(Stats.Utility.Amri_Cost), character.gameCharacter.GetStat(Stats.Utility.Amri_Cost)));
								GUILayout.Label(GetStatString("crit %", character.gameCharacter.GetBaseStat(Stats.Utility.Critical_Strike_Chance), character.gameCharacter.GetStat(Stats.Utility.Critical_Strike_Chance)));
								GUILayout.Label(GetStatString("crit x", character.gameCharacter.GetBaseStat(Stats.Utility.Critical_Strike_Value), character.gameCharacter.GetStat(Stats.Utility.Critical_Strike_Value)));

								GUILayout.Label("Health: " + character.CurrentHealth);
								GUILayout.Label("Is Active: " + character.IsActive);
								GUILayout.Label("Is Dead: " + character.IsDead);

								if (character.HasFriend())
								{
									GUILayout.Label("Friend: " + character.GetFriend().Name);
								}
								else
								{
									GUILayout.Label("Friend: No Friends");
								}

								GUILayout.Space(20);
							}
							if (this.IsBattleModeOn(DebugManager.BattleModes.Statuses))
							{
								GUILayout.Label("Active Statuses");
								List<GameStatuses.ActiveStatusController> statuses = character.gameCharacter.statuses.CreateAllStatusList();
								for (int i = 0; i < statuses.Count; i++)
								{
									GUILayout.Label(statuses[i].status.Name + " : " + statuses[i].actionsLeft);
								}
								GUILayout.Space(20f);
							}
							if (this.IsBattleModeOn(DebugManager.BattleModes.Actions))
							{
								GUILayout.Label("Actions");
								for (int j = 0; j < character.gameCharacter.Stance.equippedAbilityInfos.Count; j++)
								{
									if (character.gameCharacter.Stance.equippedAbilityInfos[j] != null)
									{
										GUILayout.Label(character.gameCharacter.Stance.equippedAbilityInfos[j].Ability.Name + " : " + character.CanUse(character.gameCharacter.Stance.equippedAbilityInfos[j].Ability));
									}
								}
								GUILayout.Space(20f);
							}
							if (this.IsBattleModeOn(DebugManager.BattleModes.Restrictions))
							{
								GUILayout.Label("Restrictions");
								BaseStatus.Restrictions[] restrictions = (BaseStatus.Restrictions[])Enum.GetValues(typeof(BaseStatus.Restrictions));
								for (int k = 0; k < restrictions.Length; k++)
								{
									GUILayout.Label(restrictions[k].ToString() + " : " + character.gameCharacter.IsRestricted(restrictions[k], false));
								}
								GUILayout.Space(20f);
							}
							if (this.IsBattleModeOn(DebugManager.BattleModes.Friendship))
							{
								GUILayout.Label("Friendships");
								BattleCharacter friend = character.GetFriend();
								if (friend != null)
								{
									GUILayout.Label("Friend: " + friend.Name);
									GUILayout.Label("Battle Bond: " + character.GetFriendship().GetFP());
									GUILayout.Label("In Special Mode: " + character.GetFriendship().IsSpecialActive());
									GUILayout.Label("Special Points: " + character.GetFriendship().GetSpecialPoints());
									GUILayout.Label("BB Rate: " + character.gameCharacter.GetStat(Stats.FriendStats.BondRate));
								}
								else
								{
									GUILayout.Label("Friend: Non");
								}
								GUILayout.Space(20f);
							}
							GUILayout.EndArea();
						}
					}
				}
			}
		}

		/// <summary>
		/// Shows the base value, the current value and current as a floored percentage of base.
		/// Base 100 and current 125 give "Atck: 100 : 125 (125%)", and base 3 with current 2 gives
		/// 66%.
		/// </summary>
		private string GetStatString(string statName, int progressionStat, int updatedStat)
		{
			float ratio = (float)updatedStat / (float)progressionStat;
			int percent = Mathf.FloorToInt(ratio * 100f);
			return statName + ": " + progressionStat + " : " + updatedStat + " (" + percent + "%)";
		}
		/// <summary>
		/// Flag values; Immune has no explicit value, so C# gives it the previous value plus one,
		/// which is 2.
		/// </summary>
		public enum BattleModes
		{
			None = 0,
			Stats = 1,
			Immune,
			Statuses = 4,
			Actions = 8,
			Restrictions = 16,
			Friendship = 32
		}
		/// <summary>
		/// Flying takes 2 from the previous member, and there is no zero member for an empty mask.
		/// </summary>
		public enum CameraModes
		{
			DebugCamera = 1,
			Flying
		}
		/// <summary>
		/// Ordinal order matters: CycleDebugMode treats Camera as the last mode before wrapping to
		/// None.
		/// </summary>
		public enum DebugModes
		{
			None,
			Game,
			Battle,
			GUI,
			Camera
		}
		public enum GameModes
		{
			Godmode = 1,
			Input = 2,
			Saving = 4,
			States = 8,
			Party = 16,
			Level = 32,
			Audio = 64,
			Camera = 128,
			Inventory = 256,
			Player = 512,
			Triggers = 1024,
			Actions = 2048,
			Mapping = 4096,
			Engaging = 8192,
			Time = 16384,
			Critter_Levels = 32768,
			Pausing = 65536,
			Warps = 131072,
			Localization = 262144,
			Statistics = 524288
		}
		public enum ModifierKeys
		{
			Non,
			Shift,
			Alt,
			Ctrl
		}
		/// <summary>
		/// Either a keyed row, which has hasKey set, a delegate, and is triggered by
		/// UpdateDebugging, or a label-only row from the two-string constructor, which only shows
		/// text in the legend.
		/// </summary>
		public class Mapping
		{
			public delegate void DebugAction();
			public bool hasKey;
			public KeyCode keyCode;
			public DebugManager.ModifierKeys modeKey;
			public string keyDescription;
			public string description;
			public DebugManager.Mapping.DebugAction debugAction;
			public Mapping(KeyCode keyCode, string description, DebugManager.Mapping.DebugAction debugAction) : this(keyCode, DebugManager.ModifierKeys.Non, description, debugAction)
			{
			}
			public Mapping(KeyCode keyCode, DebugManager.ModifierKeys modeKey, string description, DebugManager.Mapping.DebugAction debugAction)
			{
				this.keyCode = keyCode;
				this.modeKey = modeKey;
				this.description = description;
				this.debugAction = debugAction;
				this.hasKey = true;
			}
			public Mapping(string keyCode, string description)
			{
				this.keyDescription = keyCode;
				this.description = description;
			}
			/// <summary>
			/// Keyed rows with a modifier read like "Shift + F2", keyed rows without one show just
			/// the KeyCode name, and label-only rows return their stored text.
			/// </summary>
			public string KeyDescription
			{
				get
				{
					if (this.hasKey)
					{
						if (this.modeKey != DebugManager.ModifierKeys.Non)
						{
							return string.Format("{0} + {1}", this.modeKey, this.keyCode);
						}
						return this.keyCode.ToString();
					}
					else
					{
						return this.keyDescription;
					}
				}
			}
		}
	}
