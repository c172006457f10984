/*
 * Drives the on-screen actor of a battle character: weapon sockets, hit positions, and tweened
 * move, look and rotate actions. Each action gives its tween a name ("DoMove", "DoLook",
 * "DoRotate"), so starting a new one first stops the running one by name and fires its completion.
 * Completion handlers collect in an event field and run once: registering while idle runs them at
 * once, otherwise they wait for the tween's OnComplete callback. Weapon views belong to a
 * BattleCharacterWeaponVisual, which RegisterWeapon fills after parenting and posing each view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleCharacterVisual : BaseActor
{
    [HideInInspector]
    public Vector3 startPosition;

    private BattleCharacterWeaponVisual m_weaponVisuals = new BattleCharacterWeaponVisual();

    /// <summary>
    /// One pending-handler event per action kind; each one is cleared before its handlers are
    /// invoked.
    /// </summary>
    private event CharacterVisualManager.ActionCompleted m_onMovementCompletedEvent;
    private event CharacterVisualManager.ActionCompleted m_onLookToCompletedEvent;
	private event CharacterVisualManager.ActionCompleted m_onRotateToCompletedEvent;

    public void Start()
    {
        startPosition = transform.position;
    }

    public override void Init()
    {

    }

    /// <summary>
    /// Uses the registered weapon's projectile socket, or the character's weapon socket when there
    /// is no weapon or it has no socket. Unity's bool test also treats a destroyed Transform as
    /// missing.
    /// </summary>
    public Transform GetWeaponProjectileSocket(int weaponIndex = 0)
    {
        Transform weaponProjectile = m_weaponVisuals.GetWeaponProjectileSocket(weaponIndex);
        if (!weaponProjectile)
        {
            weaponProjectile = VisualCharacter.Sockets.GetSocket(CharacterSocketInfo.Socket.weapon);
        }

        return weaponProjectile;
    }

    public Vector3 GetHitPosition()
    {
        return VisualCharacter.Sockets.GetHitPosition();
    }
    public Vector3 GetHitPosition(CharacterSocketInfo.Socket socket)
    {
        return VisualCharacter.Sockets.GetSocket(socket).position;
    }
    public Vector3 GetRootPosition()
    {
        return VisualCharacter.Sockets.GetSocket(CharacterSocketInfo.Socket.Root).position;
    }
    public Transform GetHitSocket()
    {
        return VisualCharacter.Sockets.GetSocket(CharacterSocketInfo.Socket.Hit);
    }
    
    /// <summary>
    /// Scales every registered weapon in or out over scaleTime.
    /// </summary>
    public void ToggleWeapon(bool toggle, float scaleTime)
    {
        m_weaponVisuals.ToggleWeapons(toggle, scaleTime);
    }

    /// <summary>
    /// The delay runs inside a coroutine, so a move that is already running continues until the
    /// delay ends and is only then stopped.
    /// </summary>
    public void DoMovement(float delay, Vector3 targetPosition, float time, iTween.EaseType easeType)
    {
        StartCoroutine(DelayDoMovement(delay, targetPosition, time, easeType));
    }
    private IEnumerator DelayDoMovement(float delay, Vector3 targetPosition, float time, iTween.EaseType easeType)
    {
        yield return new WaitForSeconds(delay);

        // Stopping first runs MoveComplete for the interrupted move, so its waiting handlers fire
        // before the new tween begins.
        StopCurrentMovement();
        // iTween calls back by method name, so renaming MoveComplete would stop the completion
        // handlers from ever firing.
        iTween.MoveTo(gameObject, iTween.Hash
        (
            iTween.TweenArgument.Name, "DoMove",
            iTween.TweenArgument.Position, targetPosition,
            iTween.TweenArgument.Time, time,
            iTween.TweenArgument.EaseType, easeType,
            iTween.TweenArgument.OnComplete, "MoveComplete"
        ));

        // Set only after the tween starts; StopCurrentMovement and RegisterMovementCompleteHandler
        // both branch on it.
        m_isMoving = true;
    }

    void StopCurrentMovement()
    {
        if (m_isMoving)
        {
            iTween.StopByName(gameObject, "DoMove");
            MoveComplete();
        }
    }

    /// <summary>
    /// Handlers are cleared and then run once, so a handler registered during the callback is kept
    /// for the next move.
    /// </summary>
    void MoveComplete()
    {
        // The flag is already false when the handlers run, so a handler registered from inside one
        // finds the actor idle and is run straight away by RegisterMovementCompleteHandler.
        m_isMoving = false;
        if (m_onMovementCompletedEvent != null)
        {
            // Copying the event and then nulling it before the call means each handler runs at
            // most once per completion.
            CharacterVisualManager.ActionCompleted handler = m_onMovementCompletedEvent;
            m_onMovementCompletedEvent = null;
            handler();
        }
    }

    /// <summary>
    /// A handler added while no move is running fires at once, so callers can register without
    /// checking state first.
    /// </summary>
    public void RegisterMovementCompleteHandler(CharacterVisualManager.ActionCompleted movementCompletedHandler)
    {
        m_onMovementCompletedEvent += movementCompletedHandler;

        if (!m_isMoving)
        {
            MoveComplete();
        }
    }

    /// <summary>
    /// Stops any running look first, which fires its handlers, and then turns toward the target
    /// point over time.
    /// </summary>
    public void LookTo(Vector3 target, float time)
    {
        StopCurrentLook();

        iTween.LookTo(gameObject, iTween.Hash
        (
            iTween.TweenArgument.Name, "DoLook",
            iTween.TweenArgument.LookTarget, target,
            iTween.TweenArgument.Time, time,
            iTween.TweenArgument.OnComplete, "LookComplete"
        ));

        m_isLooking = true;
    }

    void StopCurrentLook()
    {
        if (m_isLooking)
        {
            iTween.StopByName(gameObject, "DoLook");
            LookComplete();
        }
    }

    /// <summary>
    /// The same once-only pattern as the movement handlers, applied to the look action.
    /// </summary>
    public void RegisterLookCompleteHandler(CharacterVisualManager.ActionCompleted rotateCompletedHandler)
    {
        m_onLookToCompletedEvent += rotateCompletedHandler;

        if (!m_isLooking)
        {
            LookComplete();
        }
    }

    void LookComplete()
    {
        m_isLooking = false;
        if (m_onLookToCompletedEvent != null)
        {
            CharacterVisualManager.ActionCompleted handler = m_onLookToCompletedEvent;
            m_onLookToCompletedEvent = null;
            handler();
        }
    }

    /// <summary>
    /// Same stop-then-start pattern as LookTo, but toward fixed Euler angles instead of a point.
    /// </summary>
    public void RotateTo(Vector3 rotation, float time)
    {
        StopCurrentRotation();

        iTween.RotateTo(gameObject, iTween.Hash
        (
            iTween.TweenArgument.Name, "DoRotate",
            iTween.TweenArgument.Rotation, rotation,
            iTween.TweenArgument.Time, time,
            iTween.TweenArgument.OnComplete, "RotationComplete"
        ));

        m_isRotating = true;
    }

	void StopCurrentRotation()
	{
		if(m_isRotating)
		{
			iTween.StopByName(gameObject, "DoRotate");
			RotationComplete();
		}
	}

	/// <summary>
	/// Runs the handler at once when no rotation is in progress; otherwise it waits for
	/// RotationComplete.
	/// </summary>
	public void RegisterRotateCompleteHandler(CharacterVisualManager.ActionCompleted rotateCompletedHandler)
	{
		m_onRotateToCompletedEvent += rotateCompletedHandler;

		if(!m_isRotating)
		{
			RotationComplete();
		}
	}

	void RotationComplete()
	{
        m_isRotating = false;
		if(m_onRotateToCompletedEvent != null)
		{
			CharacterVisualManager.ActionCompleted handler = m_onRotateToCompletedEvent;
			m_onRotateToCompletedEvent = null;
			handler();
		}
	}
	
    /// <summary>
    /// Set when the matching tween starts and cleared by its completion method, including when the
    /// tween is stopped early.
    /// </summary>
    private bool m_isMoving;
	private bool m_isRotating;
    private bool m_isLooking;
    
    public void ClearWeapons()
    {
        m_weaponVisuals.Clear();
    }

    /// <summary>
    /// Parents the view under the socket named by the weapon data, applies the stance offset or
    /// zeroes the local pose, sets the start scale and passes the view and data to m_weaponVisuals.
    /// </summary>
    public void RegisterWeapon(DatabaseSocketWeapon socketWeapon, WeaponView weaponView, Vector3 startScale, int stanceIndex)
    {
        Transform parentSocket = VisualCharacter.Sockets.GetSocket(socketWeapon.m_socket);

        if (weaponView == null) //create placeholder room
        {
            // A null view is replaced by an empty GameObject with a WeaponView, so the weapon
            // still takes its place in the weapon list.
            weaponView = new GameObject("IncorporealWeapon").AddComponent<WeaponView>();
        }
        weaponView.transform.parent = parentSocket;

        DatabaseSocketWeapon.PositionStanceOffset stanceOffsetInfo = socketWeapon.GetStanceOffset(stanceIndex);
        if (stanceOffsetInfo != null)
        {
            weaponView.SetOffset(stanceOffsetInfo.m_position, stanceOffsetInfo.m_rotation);
        }
        else
        {
            // With no stance offset, both the stored offset and the actual local transform are
            // zeroed, so the weapon sits exactly on the socket.
            weaponView.SetOffset(Vector3.zero, Vector3.zero);

            weaponView.transform.localPosition = Vector3.zero;
            weaponView.transform.localEulerAngles = Vector3.zero;
        }

        // Set after parenting, so the scale is relative to the socket.
        weaponView.transform.localScale = startScale;

        m_weaponVisuals.RegisterWeapon(socketWeapon, weaponView);
    }

    /// <summary>
    /// Re-poses every registered weapon for the given stance index.
    /// </summary>
    public void UpdateWeapon(int stanceIndex)
    {
        m_weaponVisuals.UpdateWeapons(stanceIndex);
    }

    public List<WeaponView> GetWeapons()
    {
        return m_weaponVisuals.GetWeaponViews();
    }
    
    public GameSocketWeapon GetWeapon(int weaponIndex)
    {
        return m_weaponVisuals.GetWeapon(weaponIndex);
    }
}
