/*
 * Owns the single player-controlled character: it spawns and swaps the character controller, runs
 * per-frame movement and button handling, and keeps the companion crystal attached. Each frame,
 * HandleInput either consumes one button action or moves the player, then records a safe spot
 * while grounded. The state, movingState, paused and m_interactState fields together decide
 * whether movement runs. SetCharacter is the one path that replaces fomPlayer; it carries
 * position, walk mode and material effect over from the old controller before destroying it.
 * Scripted positioning, death and resurrection, and treasure search temporarily take over
 * movingState and hand control back through SetNormal or RessurectMove.
 */
using System;
using System.Collections;
using Rewired;
using UnityEngine;

public class PlayerManager : BaseGameManager
{
	#region State

	/// <summary>
	/// Interaction pose passed straight through to the controller; Non means no interaction is
	/// running, which is what IsInteracting tests.
	/// </summary>
	public enum InteractionAnimation
	{
		Non = 0,

		Interact1 = 1,
		Interact2 = 2,
		Interact3 = 3,
		Interact4 = 4,
		Interact5 = 5,
		Interact6 = 6,
		Interact7 = 7,
		Interact8 = 8,
		Interact9 = 9,
		Interact10 = 10
	}

	/// <summary>
	/// Movement mode that gates HandleInput. Only Normal lets input move the player, Auto_Position
	/// marks scripted moves or turns in progress, and Non blocks movement (before InitStart, while
	/// paused, or while dead).
	/// </summary>
	private enum MovingState
	{
		Normal,
		Auto_Move,
		Auto_Position,
		Non
	}

	public enum State
	{
		Character,

		Non
	}

	/// <summary>
	/// Stays Non until LateInit has spawned the first character, so GetTarget returns null and
	/// HandleInput does nothing before then.
	/// </summary>
	private State state = State.Non;
	private MovingState movingState = MovingState.Non;
	private InteractionAnimation m_interactState = InteractionAnimation.Non;

	public bool IsInteracting { get { return m_interactState != InteractionAnimation.Non; } }

	/// <summary>
	/// Also true while movingState is Non, so a dead player or one not yet initialised counts as
	/// paused even when no pause is registered.
	/// </summary>
	public bool IsPaused { get { return paused || movingState == MovingState.Non; } }

	/// <summary>
	/// Flags for the two halves of a scripted PositionAt/RotateTo. Control returns to Normal only
	/// once both have been cleared by their completion callbacks.
	/// </summary>
	private bool m_autoPosition = false;
	private bool m_autoRotation = false;

	private Rect debugWindow = new Rect(Screen.width - 200, 400, 200, 100);
	private bool paused = false;

	#endregion

	#region Player

	[HideInInspector]
	public FoMPlayerController fomPlayer;
	[HideInInspector]
	public DatabaseCharacter m_currentVisualCharacter;
	private CrystalActivator m_crystal;

	private Vector3 autoPosition;
	private Quaternion autoRotation;

	/// <summary>
	/// Controller ID queued by SetCharacterDelayed and applied on the next ActivatePlayer;
	/// shouldUpdateController marks it as pending.
	/// </summary>
	private int savedController;
	private bool shouldUpdateController = false;

	private InGameAbilityController m_activeAbility;

	// Test for double pressing characters
	private const float SetCharacterCooldown = 0.2f;
	/// <summary>
	/// Time.time of the last switch attempt; IsSwitchAllowed rejects a new switch within
	/// SetCharacterCooldown of it, e.g. a second press at 10.15 s after one at 10.0 s.
	/// </summary>
	private float lastSetCharacterTime = 0;

	/// <summary>
	/// Callback stored by Ressurect and invoked by RessurectDone once the fade-in ends.
	/// </summary>
	private CameraEffectsManager.EffectFinished m_onFadeInDeathDoneEvent;

	private SafeSpotNode m_safeSpotNode;

	private int m_savedPort = -1;

	/// <summary>
	/// Multiplier forwarded to MoveUpdate each frame; Reset restores it to 1.
	/// </summary>
	private float m_speedModifier = 1f;

	private bool m_isSearching = false;
	public bool IsSearching { get { return m_isSearching; } }

	private DigZone m_currentDigZone;
	private TreasureZone m_currentTreasureZone;

	public delegate void PlayerUpdated();

	/// <summary>
	/// Raised at the end of every successful SetCharacter. Reset sets it to null, which is why
	/// SetCharacter checks it before invoking.
	/// </summary>
	public event PlayerUpdated m_onPlayerUpdated = delegate() {};

	#endregion



	#region Inherited

	public override void PreInit()
	{
		base.PreInit();

		// The safe-spot node is parented to the manager so it lives as long as the manager rather
		// than the level; LevelUnloading only resets its data.
		m_safeSpotNode = new GameObject("SafeSpotNode").AddComponent<SafeSpotNode>();
		m_safeSpotNode.Transform.parent = transform;
		m_pauseLevel = PauseManager.PauseLevel.Normal;
	}

	public override void InitStart()
	{
		base.InitStart();

		movingState = MovingState.Normal;

		// HandleInput runs only through the input manager's handler stack, not through a Unity
		// Update method.
		GameManager.InputManager.PushInputHandler(HandleInput, 50);

		// Newly added crystal items can make the crystal attachable mid-game, so ItemsAdded
		// re-checks the attachment.
		GameManager.InventoryManager.m_onItemsAdded += ItemsAdded;
	}

	public override void LateInit()
	{
		base.LateInit();

		// Runs in LateInit so the save data, party and other managers set up in earlier init
		// phases are available.
		Init(GameManager.SaveGame.CurrentSave.PlayerSave);

		state = State.Character;
	}

	private void Init(PlayerSave playerSave)
	{
		// A save with content restores both the crystal charge and the saved visual character;
		// otherwise the crystal starts fresh and the main party member's visual actor is used.
		if (playerSave != null && playerSave.HasContent == true)
		{
			SpawnCrystal(playerSave.CrystalCharge);

			SetCharacter(playerSave.Player, false);
		}
		else
		{
			SpawnCrystal();

			// runtime is false on this first spawn; SetCharacter forwards it to
			// UpdateGhostSpawning.
			SetCharacter(GameManager.PartyManager.GetMainCharacter().character.visualActor, false);

			m_savedPort = -1;
		}
	}

	public override void LevelUnloading()
	{
		base.LevelUnloading();

		// Detaches the player from any level object before the level goes away.
		SetOffObject();

		m_safeSpotNode.Reset();
	}

	private void HandleInput()
	{
		// Every gate must pass: Normal movement, not paused (which also excludes movingState Non),
		// a spawned character, and a live controller (Unity's bool conversion fails for a
		// destroyed object).
		if (movingState == MovingState.Normal && IsPaused == false && state == State.Character && fomPlayer == true)
		{
			// A consumed button press replaces movement for this frame, and the player is stopped
			// so an action never runs while still walking.
			bool requestActions = RequestActions();

			if(!requestActions)
			{
				fomPlayer.MoveUpdate(m_speedModifier);

				CheckDeadZone();
			}
			else
			{
				StopPlayer();
			}

			// A safe spot is refreshed every grounded frame, so falling into the dead zone returns
			// the player to the last ground touched.
			if (fomPlayer.IsOnGround())
			{
				RecordSafeSpot();
			}
		}
	}

	private void RecordSafeSpot()
	{
		m_safeSpotNode.RecordSafeSpot(fomPlayer.MoveTarget.position, fomPlayer.MoveTarget.rotation, GameManager.CameraManager.CurrentCamera);
	}

	private void CheckDeadZone()
	{
		// Anything below a world height of -300 counts as fallen out of the level.
		if (fomPlayer.MoveTarget.position.y < -300)
		{
			ActivateDeadZone();
		}
	}

	public void ActivateDeadZone()
	{
		// Respawns the current character in place, which ends any running ability and treasure
		// search, before moving it.
		SetCharacter(m_currentVisualCharacter.ID, false);

		// Falls back to the level connector for the saved port when no safe spot has been recorded
		// since the last reset, e.g. right after a teleport.
		if (m_safeSpotNode.Initialized == true)
		{
			ActivateSafeNode();
		}
		else
		{
			ActivateAtSavedLocation();
		}
	}

	private void ActivateSafeNode()
	{
		GameManager.TeleportManager.Teleport(m_safeSpotNode.Camera, m_safeSpotNode.Transform);
	}

	/// <summary>
	/// Checks buttons in a fixed priority order and returns true at the first one that is consumed,
	/// so at most one action fires per frame. When engaging is possible, Cancel tries to engage
	/// first; otherwise harvesting, and opening the map through Select, become available. Menu
	/// always counts as consumed. The CharacterSwitch menu opens only when no other menu is open.
	/// </summary>
	private bool RequestActions()
	{
		if (GameManager.Instance.IsPaused == false && IsInteracting == false)
		{
			if (GameManager.EngageManager.CanEngage == true)
			{
				if (FoMInput.GetButton(InputManager.ButtonType.Cancel, InputManager.ButtonState.Down) == true)
				{
					if (GameManager.EngageManager.RequestEngage() == true)
					{
						return true;
					}
				}
				if(FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down) == true)
				{
					if(GameManager.ActionObjectManager.TriggerActivationRequest() == true)
					{
						return true;
					}
				}
                if(FoMInput.GetButton(InputManager.ButtonType.AltAction, InputManager.ButtonState.Down) == true)
                {
                    if(ActivateCharacterAbility() == true)
                    {
                        return true;
                    }
                }
                if (FoMInput.GetButton(InputManager.ButtonType.Bumper_Right, InputManager.ButtonState.Down) == true)
                {
                    if (GameManager.GUIManager.CurrentMenu == null)
                    {
                        Transform result = GameManager.GUIManager.OpenMenu(MenuID.CharacterSwitch);
			            if(result != null)
			            {
				            return true;
			            }
                    }
                }
				if(FoMInput.GetButton(InputManager.ButtonType.Menu, InputManager.ButtonState.Down) == true)
				{
					GameManager.GUIManager.OpenPartyMenu();
					return true;
				}
			}
			else
			{
				if(FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down) == true)
				{
					if(GameManager.ActionObjectManager.TriggerActivationRequest() == true)
					{
						return true;
					}
				}
				// UpdateHarvesting is polled every frame in this branch, not only on a button
				// press; a true result blocks movement for that frame.
				if (GameManager.HarvestManager.UpdateHarvesting() == true)
				{
					return true;
				}
				if(FoMInput.GetButton(InputManager.ButtonType.Bumper_Right, InputManager.ButtonState.Down) == true)
				{
                    if (GameManager.GUIManager.CurrentMenu == null)
                    {
                        Transform result = GameManager.GUIManager.OpenMenu(MenuID.CharacterSwitch);
			            if(result != null)
			            {
				            return true;
			            }
                    }
				}
				if(FoMInput.GetButton(InputManager.ButtonType.Menu, InputManager.ButtonState.Down) == true)
				{
					GameManager.GUIManager.OpenPartyMenu();
					return true;
				}
				if(FoMInput.GetButton(InputManager.ButtonType.Select, InputManager.ButtonState.Down) == true)
				{
					// With the map visible, the party menu is opened first because the map is
					// shown through it.
					if(GameManager.MapManager.MapVisible() == true)
					{
						GameManager.GUIManager.OpenPartyMenu();
						GameManager.GUIManager.GetPartyMenu().OpenMapAtCurrent();
						return true;
					}
				}
                if (FoMInput.GetButton(InputManager.ButtonType.AltAction, InputManager.ButtonState.Down) == true)
                {
                    if(ActivateCharacterAbility() == true)
                    {
                        return true;
                    }
                }
			}
		}

		return false;
	}

	#endregion


	private bool ActivateCharacterAbility()
	{
		return GameManager.PlayerAbilityManager.ActivatePlayerAbility();
	}


	#region Controllers

	private FoMPlayerController SpawnPlayerController(DatabaseCharacter character)
	{
		// Uses the character's own controller prefab, or the global default when it has none;
		// returns null if neither exists.
		if (character != null)
		{
			FoMPlayerController controller = character.controller.Prefab;
			if (!controller)
                controller = DatabaseLoader.GlobalSettings.playerSettings.defaultController.Prefab;

			if (controller != null)
			{
				// The new actor is spawned far away at (10000, 10000, 10000). SetCharacter moves
				// it onto the old controller's position, and on a first spawn it stays there until
				// a teleport places it.
				var player = CharacterSpawnSystem.SpawnActor<FoMPlayerController>(controller, character.ID, Vector3.one * 10000, Quaternion.identity, DatabaseCharacter.VisualType.Controller);
				// Init runs before the controller is returned, so callers receive a set-up
				// controller.
				player.Init(character);
				return player;
			}
		}

		return null;
	}

	#endregion


	#region Player

	/// <summary>
	/// Returns the raw field, which may be null before LateInit or after Reset.
	/// </summary>
	public FoMPlayerController GetPlayer()
	{
		return fomPlayer;
	}

	// Gets the current Player if they are of the correct character
	public FoMPlayerController GetPlayer(int characterID)
	{
		// A hidden (inactive) player is treated as absent, so callers get null while HidePlayer is
		// in effect.
		if (fomPlayer != null && fomPlayer.isActiveAndEnabled == true)
		{
			if(FoMGUID.IsID(fomPlayer.databaseSettings.ID, characterID))
			{
				return fomPlayer;
			}
		}

		return null;
	}

	// Gets the current Player if they are of the correct character
	public FoMPlayerController GetPlayerWithLocalizationID(int localizationID)
	{
		if (fomPlayer != null && fomPlayer.isActiveAndEnabled == true)
		{
			if(FoMGUID.IsID(fomPlayer.databaseSettings.m_localizationID, localizationID))
			{
				return fomPlayer;
			}
		}

		return null;
	}

    // gets the current player game character
	public GameCharacter GetPlayerGameCharacter()
	{
		// Matches party members by their visual ID against the current visual character, so the
		// character that is actually being shown is found. Returns null when no main-party member
		// matches.
		var party = GameManager.PartyManager.GetMainParty();
		
		for (int i = 0; i < party.Count; i ++)
		{ 
        	if (FoMGUID.IsID(party [i].character.Visual.ID, this.m_currentVisualCharacter.ID))
			{
				return party [i];
			}
		}
        return null;
	}
    
	// returns the current player ID
	public int GetPlayerID()
	{
		// Returns 0 when no controller exists, so IsPlayer compares against 0 in that case.
		if(fomPlayer)
		{
			return fomPlayer.databaseSettings.ID;
		}

		return 0;
	}

	/// <summary>
	/// Compares the controller's database ID; IsPlayerRealVisualID compares the ID of the visual
	/// character the controller is wearing instead.
	/// </summary>
	public bool IsPlayer(int playerID)
	{
		return FoMGUID.IsID(GetPlayerID(), playerID);
	}

	public bool IsPlayerRealVisualID(int playerID)
	{
		return FoMGUID.IsID(GetPlayerRealVisualID(), playerID);
	}

	// for Characters (Plumpets especially) to get their true visualID with which to check against
	// the player's
	public int GetPlayerRealVisualID()
	{
		if(fomPlayer)
		{
			return fomPlayer.VisualCharacter.Character.ID;
		}

		return 0;
	}

	/// <summary>
	/// Compares the character's visualActor ID rather than its own ID.
	/// </summary>
	public bool IsPlayer(BaseCharacter character)
	{
		return IsPlayer(character.visualActor);
	}

	public int GetPlayerLocalizationID()
	{
		if(fomPlayer)
		{
			return fomPlayer.databaseSettings.m_localizationID;
		}

		return 0;
	}

	/// <summary>
	/// The registered ability is ended by SetCharacter before the controller is swapped, so it
	/// never keeps running on a destroyed controller.
	/// </summary>
	public void RegisterAbility(InGameAbilityController ability)
	{
		m_activeAbility = ability;
	}

	public void AbilityFinished()
	{
		m_activeAbility = null;
	}

	/// <summary>
	/// Looks across the entire party, not only the main party, by character ID, then delegates with
	/// the found index so the same checks apply.
	/// </summary>
	public bool SwitchToCharacterWithID(int id)
	{
		var party = GameManager.PartyManager.GetEntireParty();
		
		for (int i = 0; i < party.Count; i ++)
		{ 
        	if (FoMGUID.IsID(party [i].character.ID, id))
			{
				return SwitchToCharacter(i);
			}
		}

		return false;
	}

	/// <summary>
	/// Returns true when the index is valid and the member exists, even if nothing changed because
	/// that member is already shown or cannot be controlled. It returns false only when switching
	/// is blocked, the index is out of range, or the entry is null. The cooldown timestamp is set
	/// before the index check, so a failed attempt also starts the cooldown.
	/// </summary>
	public bool SwitchToCharacter(int index)
	{
		if (IsSwitchAllowed() == true)
		{
			lastSetCharacterTime = Time.time;
			var party = GameManager.PartyManager.GetEntireParty();
			if (index >= 0 && party.Count > index)
			{
				GameCharacter character = (GameCharacter)party[index];
				if (character != null)
				{
                    // Switch to the selected character only if the party member is not already the active character and can be controlled.
                    if (!FoMGUID.IsID(character.character.visualActor, this.m_currentVisualCharacter.ID) && character.character.CanBeController())
	                {
						SwitchToChosenCharacter(character.character.visualActor);
	                }
				return true;
				}
			}
		}
		return false;
	}
	
		/// <summary>
		/// Lets a PlumpetCharacterManager in the scene handle the switch when one exists; otherwise
		/// the controller is swapped directly.
		/// </summary>
		private void SwitchToChosenCharacter (int visualActorID)
		{
				var plumpetCharacterManager = GameObject.FindObjectOfType<PlumpetCharacterManager>();

				if (plumpetCharacterManager)
				{
					plumpetCharacterManager.DoSwitchCharacter(visualActorID);
				}
				else
				{
						SetCharacter(visualActorID);
				}
		}
	
		/// <summary>
		/// Same routing as SwitchToChosenCharacter, but skips IsSwitchAllowed and the cooldown and
		/// uses the manager's instant switch.
		/// </summary>
		public void SetCharacterInstant(int visualActorID)
	{
		var plumpetCharacterManager = GameObject.FindObjectOfType<PlumpetCharacterManager>();

		if (plumpetCharacterManager)
		{
			plumpetCharacterManager.DoSwitchCharacterInstant(visualActorID);
		}
		else
		{
            SetCharacter(visualActorID);
		}
	}
	
	/// <summary>
	/// Requires fomPlayer to exist. The probe sphere has radius 0.5 and its centre sits 0.5 below
	/// the maximum player height, so it spans from maxHeight-1 to maxHeight above the feet; with
	/// maxHeight 2 it covers 1 to 2. Any roof-layer collider there blocks the switch.
	/// </summary>
	public bool IsSwitchAllowed()
	{
		if (Physics.CheckSphere(fomPlayer.MoveTarget.position + Vector3.up * GlobalSettings.Instance.playerSettings.m_maxPlayerHeight - Vector3.up * 0.5f, 0.5f, Ground.RoofLayer))
		{
			return false;
		}
		
		if (Time.time - lastSetCharacterTime < SetCharacterCooldown)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Applies a switch queued by SetCharacterDelayed; called from ActivatePlayer before the player
	/// is shown.
	/// </summary>
	private void UpdateCharacter()
	{
		if (shouldUpdateController)
		{
			SetCharacter(savedController);
			shouldUpdateController = false;
		}
	}
	
	public void SetCharacterDelayed(int newControllerID)
	{
		savedController = newControllerID;
		shouldUpdateController = true;
	}

	/// <summary>
	/// Respawns the same visual character, which rebuilds the controller and refreshes the crystal,
	/// camera and ghost spawning.
	/// </summary>
	public void UpdateCurrentVisual()
	{
		if (m_currentVisualCharacter != null)
		{
			SetCharacter(m_currentVisualCharacter.ID);
		}
	}
	
	/// <summary>
	/// Does nothing when the ID is not a known visual character or no controller can be spawned;
	/// m_currentVisualCharacter is updated before the spawn is known to have worked.
	/// </summary>
	public void SetCharacter(int newControllerID, bool runtime = true)
	{
		DatabaseCharacter character = DatabaseLoader.VisualCharacters.GetAsset(newControllerID);
		if (character)
        {
			m_currentVisualCharacter = character;

			var controller = SpawnPlayerController(m_currentVisualCharacter);
			if (controller)
            {
				// Ends the active ability and treasure search while fomPlayer still points at the
				// old controller, so their cleanup acts on the character that is about to be
				// destroyed.
				if (m_activeAbility)
				{
					m_activeAbility.AbilityEnd();
				}

				DeActivateTreasureSearchMode();

				var old = fomPlayer;
				fomPlayer = controller;

				if (old)
				{
					// Copies material effect, position, rotation and forced walk from the old
					// controller so the swap is seamless. All of this must happen before old is
					// destroyed at the end of this block.
					controller.VisualCharacter.VisualPart.MeshesSetMaterialEffect(old.VisualCharacter.VisualPart.MeshesGetMaterialEffect());
					
					controller.MoveTarget.position = old.MoveTarget.position;
					controller.MoveTarget.rotation = old.MoveTarget.rotation;
					controller.ToggleWalk(old.IsForcedWalking);
					OnPlayerCharacterChanged(old, controller);
					GameObject.Destroy(old.gameObject);
				}

				// The crystal's attach socket belongs to the new visual, so attachment is redone
				// on every swap.
				UpdateCrystalAttachment();
				SetCamera(GameManager.CameraManager.CurrentCamera);

				// Update spawn rules.
				GameManager.GhostManager.UpdateGhostSpawning(runtime);
				
				if (m_onPlayerUpdated != null)
				{
					m_onPlayerUpdated();
				}
			}
		}
	}

    private void OnPlayerCharacterChanged(FoMPlayerController oldPlayer, FoMPlayerController newPlayer)
	{
		// Update detector target.
		var dets = GameObject.FindObjectsOfType<Detector>();
		// Detectors that followed the old controller's transform are pointed at the new one;
		// without this they would keep targeting a destroyed object.
		for (int i = 0; i < dets.Length; ++i)
		{
			if (dets[i].target == oldPlayer.transform)
			{
				dets[i].target = newPlayer.transform;
			}
		}

		GameManager.PlayerAbilityManager.CancelAbility();
	}

	// Set up crystal.
	private void SpawnCrystal()
	{
		// The crystal is instantiated once and reused; later calls only re-initialise it.
		if (!m_crystal)
		{
			GlobalSettings.PlayerSettings playerSetup = DatabaseLoader.GlobalSettings.playerSettings;
			m_crystal = GameObject.Instantiate(playerSetup.crystal.Prefab);
		}

		m_crystal.Init();
	}

	// Set up crystal and state.
	private void SpawnCrystal(int charge)
	{
		SpawnCrystal();
		// Plain Init runs first inside SpawnCrystal, then the charge overload applies the saved
		// charge.
		m_crystal.Init(charge);
	}

	private void AttachCrystalOnPlayer()
	{
		// Requires fomPlayer; the crystal is parented under the visual's Special1 socket.
		Transform attachTo = fomPlayer.VisualCharacter.Sockets.GetSocket(CharacterSocketInfo.Socket.Special1);
		m_crystal.AttachTo(attachTo);
	}

	/// <summary>
	/// Needs a visual flagged m_hasCrystal. If a crystal item is configured, at least one must be
	/// in the inventory; with no item configured, or its type set to Non, the flag alone is enough.
	/// </summary>
	private bool CanAttachCrystal()
	{
		if (fomPlayer.VisualCharacter.Character.m_hasCrystal)
		{
			var crystalItem = DatabaseLoader.GlobalSettings.playerSettings.m_crystalItem;
			if (crystalItem != null && crystalItem.type != InventoryManager.ItemType.Non)
			{
				if (GameManager.InventoryManager.GetItemQuantity(crystalItem.type, crystalItem.id) > 0)
				{
					return true;
				}
			}
			else
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Only an item matching the configured crystal item's type and ID triggers a re-check;
	/// quantity is not used.
	/// </summary>
	private void ItemsAdded(InventoryManager.ItemType type, int itemID, int quantity)
	{
		var crystalItem = DatabaseLoader.GlobalSettings.playerSettings.m_crystalItem;
		if (type == crystalItem.type && crystalItem.id == itemID)
		{
			UpdateCrystalAttachment();
		}
	}

	/// <summary>
	/// Deactivates the crystal when it cannot attach, e.g. after switching to a character without
	/// m_hasCrystal.
	/// </summary>
	private void UpdateCrystalAttachment()
	{
		if (CanAttachCrystal() == true)
		{
			AttachCrystalOnPlayer();
		}
		else
		{
			m_crystal.Deactivate();
		}
	}

	public CrystalActivator.ChargeType GetCharge()
	{
		return m_crystal.CrystalCharge;
	}

	public bool DrainChargeToDevice(Transform target)
	{
		return m_crystal.DrainChargeToDevice(target);
	}

	public void SetCharge(CrystalActivator.ChargeType charge)
	{
		m_crystal.SetCharge(charge);
	}

	public bool IsCrystalActive()
	{
		return m_crystal != null && m_crystal.IsActive == true;
	}

	public CrystalActivator GetCrystal()
	{
		return m_crystal;
	}

	#endregion


	#region Character Control

	// Player Manual Control
	public void TeleportPlayer(Transform spawnNode)
	{
		// Clears the safe spot so a later dead-zone fall does not return the player to the
		// previous area.
		m_safeSpotNode.Reset();
		SetPosition(spawnNode);
		fomPlayer.Teleported(spawnNode);
	}

    private void SetPosition (Transform target)
    {
        // Snaps to ground found near the spawn node; with no hit, the node's own position is used.
        // Only the yaw is taken, so the player stays upright.
        RaycastHit hit = Ground.GetGroundHit (target.position, 0.1f, 50);
        if (hit.transform != null) 
        {
	        fomPlayer.MoveTarget.position = hit.point;
        }
        else
        {
	        fomPlayer.MoveTarget.position = target.position;
        }
        
        fomPlayer.MoveTarget.eulerAngles = new Vector3 (0, target.eulerAngles.y, 0);
    }

	public void SetCamera(BaseCamera camera)
	{
		if(fomPlayer)
		{
			fomPlayer.SetCamera(camera);
		}
	}

	public void StopPlayer()
	{
		if (fomPlayer)
		{
			fomPlayer.Stop();
		}
	}

	/// <summary>
	/// Returns null unless a character is active, so callers such as the pop-up text spawners must
	/// accept null.
	/// </summary>
	public Transform GetTarget()
	{
		if (state == State.Character && fomPlayer)
		{
			return fomPlayer.MoveTarget;
		}

		return null;
	}

	public Vector3 GetHeadInteractPosition()
	{
		if(fomPlayer)
		{
			// The head's horizontal position at foot height, e.g. head (1, 1.8, 2) with feet at y
			// 0 gives (1, 0, 2).
			Vector3 headPosition = fomPlayer.HeadSocket.position;
			headPosition.y = fomPlayer.MoveTarget.position.y;
			return headPosition;
		}

		return Vector3.zero;
	}

	public Vector3 GetHeadPosition()
	{
		if(fomPlayer)
		{
			return fomPlayer.HeadSocket.position;
		}

		return Vector3.zero;
	}

	public Vector3 GetLookTarget()
	{
		if(fomPlayer)
		{
			return fomPlayer.LookTarget;
		}

		return Vector3.zero;
	}

	// frame to frame speed the player is moving
	public float GetEffectiveSpeed()
	{
		if(fomPlayer)
		{
			return fomPlayer.GetEffectiveSpeed();
		}
		return 0;
	}

	public float GetRunSpeed()
	{
		if(fomPlayer)
		{
			return fomPlayer.runSpeed;
		}

		return 0;
	}
	public Vector3 GetCameraOffset()
	{
		if(fomPlayer)
		{
			return fomPlayer.CameraOffset;
		}

		return Vector3.zero;
	}

	/// <summary>
	/// A pausing interaction registers this manager with the PauseManager and stays paused until
	/// InteractDone unregisters it; callers must pair the two.
	/// </summary>
	public void Interact(InteractionAnimation interaction, bool pausePlayer = true)
	{
		m_interactState = interaction;

		if (pausePlayer == true)
		{
			GameManager.PauseManager.RegisterPause(PauseManager.PauseLevel.Normal,this);
		}

		fomPlayer.Interact(interaction, pausePlayer);
	}

	/// <summary>
	/// The interaction starts before the scripted positioning, so the pause is registered before
	/// movingState is set to Auto_Position.
	/// </summary>
	public void Interact(Transform position, bool lookAt, InteractionAnimation interaction)
	{
		Interact(interaction);
		PositionAt(position, lookAt);
	}

	public void Interact(Transform position, float distance, bool lookAt, InteractionAnimation interaction)
	{
		Interact(interaction);
		PositionAt(position, distance, lookAt);
	}

	/// <summary>
	/// Unregisters the pause even when Interact was called with pausePlayer false.
	/// </summary>
	public void InteractDone()
	{
		m_interactState = InteractionAnimation.Non;
		GameManager.PauseManager.RegisterUnPause(this);
	}

	/// <summary>
	/// Stops the controller before deactivating it so it does not resume with old motion when shown
	/// again.
	/// </summary>
	public void HidePlayer()
	{
		if(fomPlayer != null)
		{
			StopPlayer();
			fomPlayer.gameObject.SetActive(false);
		}
	}
		
	public void ShowPlayer()
	{
		if(fomPlayer != null)
		{
			fomPlayer.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Setting movingState to Non makes IsPaused true and halts HandleInput until UnPause restores
	/// Normal.
	/// </summary>
	protected override void Pause()
	{
		base.Pause();

		paused = true;

		movingState = MovingState.Non;
		StopPlayer();
	}

	/// <summary>
	/// UnPause always returns to Normal, cancelling any scripted move that was running when the
	/// pause began.
	/// </summary>
	protected override void UnPause()
	{
		base.UnPause();

		paused = false;

		movingState = MovingState.Normal;
		GameManager.Instance.FallbackFadeIn();
	}

	/// <summary>
	/// Ends any running interaction first so its pause registration is released along with hiding
	/// the player.
	/// </summary>
	public void DeactivatePlayer()
	{
		if(m_interactState != InteractionAnimation.Non)
		{
			InteractDone();
		}

		HidePlayer();
	}

	public void ActivatePlayer()
	{
		UpdateCharacter();
		ShowPlayer();
	}

	public void ActivateCharacterState()
	{
		state = State.Character;
	}

	public bool IsMoving()
	{
		// Requires fomPlayer whenever state is Character.
		return state == State.Character && fomPlayer.IsMoving();
	}

	/// <summary>
	/// Moves to the ground under the target. With lookAt, the player also turns to the target's
	/// full rotation. Both flags are set before the controller calls are made, so whichever
	/// completion callback fires first does not hand control back early.
	/// </summary>
	public void PositionAt(Transform target, bool lookAt)
	{
		this.autoPosition = Ground.GetGroundPosition(target.position, 0.1f, 0.5f);
		m_autoPosition = true;

		if (lookAt == true)
		{
			this.autoRotation = target.rotation;
			m_autoRotation = true;
			fomPlayer.RotateTo(this.autoRotation, AutoRotateCompleted);
		}
		else
		{
			m_autoRotation = false;
		}

		fomPlayer.PositionTo(this.autoPosition, AutoMoveCompleted);

		movingState = MovingState.Auto_Position;
	}

	/// <summary>
	/// Stops at distance from the target along the line towards the player, then snaps to ground.
	/// Example: target at the origin, player at (4,0,0), distance 1 gives (1,0,0). If the player
	/// stands exactly on the target, the normalised vector is zero and the target position is used.
	/// </summary>
	public void PositionAt(Transform target, float distance, bool lookAt)
	{
		Vector3 playerTargetVector = fomPlayer.MoveTarget.position - target.position;
		this.autoPosition = Ground.GetGroundPosition(target.position + playerTargetVector.normalized * distance, 0.1f, 0.5f);
		m_autoPosition = true;
		fomPlayer.PositionTo(this.autoPosition, AutoMoveCompleted);

		if(lookAt == true)
		{
			RotateTo(target);
		}else{
			m_autoRotation = false;
		}

		movingState = MovingState.Auto_Position;
	}

	/// <summary>
	/// The look vector is flattened to y 0 so the player only turns about the vertical axis. This
	/// can also be used on its own, in which case only the rotation flag must clear before
	/// SetNormal.
	/// </summary>
	public void RotateTo(Transform target)
	{
		Vector3 lookVector = target.position - fomPlayer.MoveTarget.position;
		lookVector.y = 0;
		this.autoRotation = Quaternion.LookRotation(lookVector);
		m_autoRotation = true;
		fomPlayer.RotateTo(this.autoRotation, AutoRotateCompleted);

		movingState = MovingState.Auto_Position;
	}

	/// <summary>
	/// Clears its own flag and returns to Normal only when the rotation is not still pending;
	/// AutoRotateCompleted mirrors this.
	/// </summary>
	private void AutoMoveCompleted()
	{
		m_autoPosition = false;

		if (m_autoRotation == false)
		{
			SetNormal();
		}
	}

	private void AutoRotateCompleted()
	{
		m_autoRotation = false;

		if (m_autoPosition == false)
		{
			SetNormal();
		}
	}

	/// <summary>
	/// Ignored while paused, so a scripted move that finishes during a pause does not re-enable
	/// movement; UnPause sets Normal instead.
	/// </summary>
	public void SetNormal()
	{
		if (paused == false)
		{
			movingState = MovingState.Normal;
		}
	}

	/// <summary>
	/// Ends treasure search before the death animation, and movingState Non then blocks input until
	/// RessurectMove.
	/// </summary>
	private void Die()
	{
		DeActivateTreasureSearchMode();
		fomPlayer.Die();
		movingState = MovingState.Non;
	}

	/// <summary>
	/// The pause registered here is released by RessurectDelay. The fade-out callback is how
	/// callers know when to call Ressurect.
	/// </summary>
	public void Die(float fadeTime, CameraEffectsManager.EffectFinished fadeOutDone)
	{
		GameManager.PauseManager.RegisterPause(PauseManager.PauseLevel.Normal, this);
		Die();
		GameManager.CameraEffectsManager.Fade.FadeOutScreen(fadeTime, fadeOutDone);
	}

	/// <summary>
	/// Teleports and revives while the screen is still faded out; the fade-in is deferred to a
	/// coroutine.
	/// </summary>
	public void Ressurect(float fadeInTime, Transform spawnPoint, CameraEffectsManager.EffectFinished fadeInDone)
	{
		m_onFadeInDeathDoneEvent = fadeInDone;

		GameManager.TeleportManager.Teleport(GameManager.CameraManager.CurrentCamera, spawnPoint);
		fomPlayer.Ressurect();
		StartCoroutine(RessurectDelay(fadeInTime));
	}

	private IEnumerator RessurectDelay(float fadeInTime)
	{
		// Waits half a second before unpausing and fading in. If Terminate stops the coroutine
		// first, the pause stays registered.
		yield return new WaitForSeconds(0.5f);
		
		GameManager.PauseManager.RegisterUnPause(this);
		GameManager.CameraEffectsManager.Fade.FadeInScreen(fadeInTime, RessurectDone);
	}

	/// <summary>
	/// Movement is restored only after the fade-in completes, then the caller's callback runs.
	/// </summary>
	private void RessurectDone()
	{
		RessurectMove();

		if (m_onFadeInDeathDoneEvent != null)
		{
			m_onFadeInDeathDoneEvent();
		}
	}
	
	public void RessurectMove()
	{
		movingState = MovingState.Normal;
	}
	#endregion

	#region Save/ Load

	/// <summary>
	/// Stores only the visual character ID and the crystal data; requires both to exist.
	/// </summary>
	public PlayerSave Save()
	{
		return new PlayerSave(m_currentVisualCharacter.ID, m_crystal.Save());
	}

	#endregion

	public void ActivateAtSavedLocation()
	{
		// Uses the port saved in the LevelManager, not the m_savedPort field.
		TeleportPlayer(GameManager.LevelManager.GetSavedPort());
		ActivatePlayer();
	}

	private void TeleportPlayer(int port)
	{
		Transform spawnTransform = null;
		CameraSelection spawnCamera = null;

		GameLevel currentLevel = GameManager.LevelManager.GetCurrentLevel();

		// An unknown port falls back to the level's start position and start camera.
		BaseLevelConnector spawnConnector = currentLevel.LevelConnectors.GetConnector(port);
		if(spawnConnector != null)
		{
			// SpawnedAt is called only when a connector is used.
			spawnConnector.SpawnedAt();
			spawnTransform = spawnConnector.spawnNode.transform;
			spawnCamera = spawnConnector.GetCamera();
		}
		else
		{
			spawnTransform = currentLevel.StartPosition.transform;
			spawnCamera = currentLevel.LevelCameras.GetStartCamera();
		}

		GameManager.TeleportManager.Teleport(spawnCamera, spawnTransform);
	}



	#region State
	
	/// <summary>
	/// Destroys the crystal and controller and returns every flag to its pre-init value.
	/// Subscribers to m_onPlayerUpdated are dropped too.
	/// </summary>
	public override void Reset()
	{
		base.Reset();

		if (m_crystal)
		{
			GameObject.Destroy(m_crystal.gameObject);
		}


		if (fomPlayer)
		{
			GameObject.Destroy(fomPlayer.gameObject);
		}

		m_interactState = InteractionAnimation.Non;
		state = State.Non;
		movingState = MovingState.Non;
		paused = false;

		fomPlayer = null;
		m_currentVisualCharacter = null;
		m_crystal = null;

		shouldUpdateController = false;
		m_activeAbility = null;

		m_onFadeInDeathDoneEvent = null;

		m_speedModifier = 1;
		m_currentDigZone = null;

		m_onPlayerUpdated = null;
	}
	
	public override void Terminate()
	{
		base.Terminate();
		// Stops any running resurrect delay and layer-weight fades.
		StopAllCoroutines();
	}
	
	#endregion

	#region DebugGUI

	public void OnDebugGUI()
	{
		// GUI.Window needs an ID unique among open windows; the returned rect keeps any dragging
		// between frames.
		debugWindow = GUI.Window(512, debugWindow, OnDebugGUIHandler, "Player Manager");
	}

	public void OnDebugGUIHandler(int id)
	{
		GUI.DragWindow(new Rect(0,0,200,20));

		if (GUILayout.Button("X", GUILayout.Width(25)))
		{
			GameManager.DebugManager.ToggleGameMode(DebugManager.GameModes.Player);
		}

		if (fomPlayer)
		{
			GUILayout.Label("Player: " + fomPlayer.name);
		}
		else
		{
			GUILayout.Label("Player: No Player");
		}

		// One button per visual character in the database, each calling SetCharacter directly
		// without the switch checks.
		var characters = DatabaseLoader.VisualCharacters.assets;
		for (int i = 0; i < characters.Count; ++i)
		{
			if (GUILayout.Button(characters[i].Name))
			{
				SetCharacter(characters[i].ID);
			}
		}

		GUILayout.Space(20);

		if (m_crystal)
		{
			GUILayout.Label("Crystal State: " + m_crystal.CrystalCharge);
		}
		else
		{
			GUILayout.Label("Crystal State: No Crystal");
		}
	}
	#endregion

	#region Modifiers
	public void SetForceWalk(bool walk)
	{
		if(fomPlayer != null)
		{
			fomPlayer.ToggleWalk(walk);
		}
	}

	public void SetWalkSpeed(float walkspeed)
	{
		if (fomPlayer != null)
		{
			fomPlayer.SetWalkSpeed(walkspeed);
		}
	}

	/// <summary>
	/// Falls back to a fixed walk speed when no controller exists.
	/// </summary>
	public float GetInitialWalkSpeed(){

		if (fomPlayer != null)
		{
			return fomPlayer.GetCachedWalkSpeed();
		}
		return 3.5f;
	}

	public void ResetWalkSpeed()
	{
		if (fomPlayer != null)
		{
			fomPlayer.ResetWalkSpeed();
		}
	}

	public void SetStealthWalk(bool walk)
	{
		if (fomPlayer != null)
		{
			fomPlayer.SetStealthWalk(walk);
		}
	}

	public void SetHoverMode(bool hover)
	{
		if (fomPlayer != null)
		{ 
			fomPlayer.SetHoverMode(hover);
		}
	}

	/// <summary>
	/// Returns float.MaxValue without a controller, so range checks fail instead of matching.
	/// </summary>
	public float DistanceTo(Vector3 position)
	{
		if(fomPlayer)
		{
			return Vector3.Distance(fomPlayer.MoveTarget.position, position);
		}

		return float.MaxValue;
	}

	/// <summary>
	/// Ignores height. Example: player at (0,5,0) and position (3,0,4) gives 5.
	/// </summary>
	public float HorizontalDistanceTo(Vector3 position)
	{
		if(fomPlayer)
		{
			position.y = 0;
			Vector3 pPos = fomPlayer.MoveTarget.position;
			pPos.y = 0;
			
			return Vector3.Distance(pPos,position);
		}
		
		return float.MaxValue;
	}

	public void SetSpeedModifier(float speedMultiplier)
	{
		m_speedModifier = speedMultiplier;
	}

	/// <summary>
	/// Forces walking at speed 3 and fades the animator layer weight in over one second.
	/// DeActivateTreasureSearchMode undoes each step, and SetCharacter and Die call it so the mode
	/// never outlives the controller.
	/// </summary>
	public void ActivateTreasureSearchMode(DigZone zone, TreasureZone treasureZone)
	{
		if(fomPlayer)
		{
			GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Treasure_Enter);
			m_currentDigZone = zone;
			m_currentTreasureZone = treasureZone;

			// zone must be non-null here; treasureZone is stored and only null-checked when
			// deactivating.
			m_currentDigZone.ActivateZone();
			SetForceWalk(true);
			SetWalkSpeed(3f);

			m_isSearching = true;
			fomPlayer.ActivateSearchMode();
			StartCoroutine(SetLayerWeight(0, 1, 1f));
		}
	}

	public void DeActivateTreasureSearchMode()
	{
		// The m_isSearching guard makes repeated calls harmless.
		if(m_isSearching == true)
		{
			if(m_currentDigZone)
			{
				m_currentDigZone.DeactivateZone();
				m_currentDigZone = null;
			}

			if(m_currentTreasureZone != null)
			{
				m_currentTreasureZone.DeactivateZone();
				m_currentTreasureZone = null;
			}

			m_isSearching = false;
			SetForceWalk(false);
			ResetWalkSpeed();

			if(fomPlayer)
			{
				fomPlayer.DeActivateSearchMode();
				StartCoroutine(SetLayerWeight(1, 0, 1f));
			}
		}
	}

	/// <summary>
	/// Linearly interpolates the weight once per frame. With time 1, after 0.5 s the weight is
	/// halfway between the two values. The final assignment lands exactly on targetValue, because
	/// the loop exits before timer / time reaches 1.
	/// </summary>
	private IEnumerator SetLayerWeight(float fromValue, float targetValue, float time)
	{
		float value = fromValue;
		float timer = 0;

		while(timer < time)
		{
			value = Mathf.Lerp(fromValue, targetValue, timer / time);

			if(fomPlayer)
			{
				fomPlayer.SetLayerWeight(1, value);
			}

			timer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		if(fomPlayer)
		{
			fomPlayer.SetLayerWeight(1, targetValue);
		}
	}

	public void UpdateTailWag(float value)
	{
		if (fomPlayer)
		{
			fomPlayer.UpdateTailWag(value);
		}
	}

	public void SpawnTextOnPlayer(LocalizationInfo text, Color color, BattleDamagePrompt.MovementType movementType = BattleDamagePrompt.MovementType.Linear, Sprite sprite = null)
	{
		// Both positions come from the current player, so the text is anchored above the head.
		GameManager.TextManager.PopUpText.SpawnText(GetTarget(), GetHeadPosition(), color, movementType, text, sprite, 1);
	}


	public void SpawnItemsReceivedTextOnPlayer( System.Collections.Generic.List<GameItem> items , Color color)
	{
		GameManager.TextManager.SpawnItemsReceivedTextLinear( items, GetTarget(), GetHeadPosition(), color);
	}

	#endregion

	#region audio methods

	public void ActivateAbilityStart()
	{
		// Requires both a current visual character and a controller.
		m_currentVisualCharacter.m_audioOnAbilityStart.Activate(fomPlayer.gameObject);
	}

	public void ActivateAbilityEnd()
	{
		m_currentVisualCharacter.m_audioOnAbilityEnd.Activate(fomPlayer.gameObject);
	}

	#endregion

	public void SetOnObject(Transform transform)
	{
		if(fomPlayer)
		{
			// Parenting lets the player ride a moving object.
			fomPlayer.transform.parent = transform;
		}
	}

	public void SetOffObject()
	{
		if(fomPlayer)
		{
			// Unparents first because DontDestroyOnLoad applies only to root objects. Otherwise
			// destroying the level object would also destroy the player.
			fomPlayer.transform.parent = null;
			GameObject.DontDestroyOnLoad(fomPlayer.gameObject);
		}
	}
}
