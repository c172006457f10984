/*
 * Runs a save point. Activation opens the save menu bound to this object, and DoSave and the two
 * DoWarp methods are the calls it can make back. A warp reports loading and pauses the game. It
 * then sets the close and teleport animator triggers, or, with no animator, plays a staff effect
 * whose end callback warps the player. A seven-second coroutine warps anyway if that has not
 * happened. The book opens while the player stays in the trigger and closes on exit, with
 * coroutines tracking each phase in m_state.
 */
using UnityEngine;
using System.Collections;

/**
 * Action object that handles the save menu, saving, and staff warp.
 */
public class ActionSavepointObject : ActionBaseObject {
    protected SavePointLevelConnector m_savePointConnector;
    protected Animator m_animator;

    enum State {
        Closed,
        Opening,
        Opened,
        Closing
    }
    private State m_state;

    /**
     * Indicators on and off.
     */
    public ActionIndicators m_activeIndicators = new ActionIndicators();

    public int m_warpEffectID;

    private enum WarpType {
        Home,
        Out
    }
    private WarpType m_warpType;
    private WarpPoint m_outWarpPoint;

    /// <summary>
    /// Limits WarpPlayer to one run; nothing shown clears the flag, and Terminate sets it to cancel
    /// a pending warp.
    /// </summary>
    private bool m_hasWarped = false;

    protected override void InitChild() {
        base.InitChild();
        m_savePointConnector = GetComponent<SavePointLevelConnector>();
        m_animator = GetComponent<Animator>();

        // Indicators light up only when the connector exists and reports itself valid.
        if (CanWarp())
            m_activeIndicators.TurnOn(true);
    }

    protected override void ActivateChild() {
        Transform menuTransform = GameManager.GUIManager.OpenMenu(MenuID.Save);

        SaveMenu saveMenu = menuTransform.GetComponent<SaveMenu>();
        saveMenu.Init(this);

        if (CanWarp()) {
            m_savePointConnector.ActivateSavePoint();
        }

        Completed();
    }

    /**
     * Can this object warp the player to a valid place?
     */
    public virtual bool CanWarp() {
        return m_savePointConnector != null && m_savePointConnector.IsValid();
    }


    /**
     * Warp home.
     */
    public void DoWarp() {
        m_warpType = WarpType.Home;
        InternalWarp();
    }


    private void InternalWarp() {
        GameManager.SocialManager.System.Loading();

        GameManager.PauseManager.RegisterPause(PauseManager.PauseLevel.Normal, this);
        if (m_animator) {
            m_animator.SetTrigger("CloseBook");
            m_animator.SetTrigger("Teleport");
        } else {
            StaffSlam();
        }

        // Started on both paths, so the warp still happens if nothing else has called WarpPlayer
        // within seven seconds.
        StartCoroutine(TimedFallbackWarp());
    }

    private IEnumerator TimedFallbackWarp() {
        yield return new WaitForSeconds(7.0f);
        WarpPlayer();
    }

    private void StaffSlam() {
        VisualEffect visualEffect = VisualEffect.PlayActionEffect(m_warpEffectID, GameManager.PlayerManager.GetTarget().position, GameManager.PlayerManager.GetTarget().rotation, HidePlayer, WarpPlayer);

        // With no effect to wait for, the warp happens at once rather than after the fallback
        // delay.
        if (visualEffect == null) {//fallback
            WarpPlayer();
        }
    }

    /**
     * Warp to home or other place.
     */
    private void WarpPlayer() {
        if (!m_hasWarped) {
            GameManager.BoostManager.CancelPlantBoosts();
            m_hasWarped = true;
            // The pause taken in InternalWarp is released first. A Home warp uses the connector's
            // own port, and an Out warp uses the warp point passed to DoWarp.
            GameManager.PauseManager.RegisterUnPause(this);
            if (m_warpType == WarpType.Home) {
                GameManager.WarpManager.UseSavepoint(m_savePointConnector.connectionPort);
                m_savePointConnector.TriggerLoad();
            } else if (m_warpType == WarpType.Out) {
                m_savePointConnector.DoWarp(m_outWarpPoint);
            }
            GameManager.SocialManager.System.LoadingComplete();
        }
    }

    private void HidePlayer() {
        GameManager.PlayerManager.HidePlayer();
    }

    /**
     * Warp to warp point.
     */
    public void DoWarp(WarpPoint warpPoint) {
        m_outWarpPoint = warpPoint;
        m_warpType = WarpType.Out;
        InternalWarp();
    }

    /**
     * Use savepoint connector to set savepoint.
     */
    public void DoSave() {
        m_savePointConnector.DoSave();
    }

    private void OnTriggerStay(Collider c) {
        if (FoMUtility.IsPlayer(c.gameObject)) {
            OpenBook();
        }
    }

    private void OnTriggerExit(Collider c) {
        if (FoMUtility.IsPlayer(c.gameObject)) {
            CloseBook();
        }
    }

    private void CloseBook() {
        if (m_state != State.Closing && m_state != State.Closed) {
            if (m_animator) {
                m_animator.SetTrigger("CloseBook");
                StartCoroutine(WaitForClosing());
            }
        }
    }

    private void OpenBook() {
        if (m_state != State.Opening && m_state != State.Opened) {
            if (m_animator) {
                m_animator.SetTrigger("OpenBook");
                StartCoroutine(WaitForOpening());
            }
        }
    }

    private IEnumerator WaitForClosing() {
        // A close requested during opening waits, checking at each frame end, until opening ends.
        // It then enters Closing and turns off the glow, and Closed follows 0.6 seconds later.
        while (m_state == State.Opening) {
            yield return new WaitForEndOfFrame();
        }

        m_state = State.Closing;
        m_savePointConnector.DisableGlow();

        yield return new WaitForSeconds(0.6f);

        m_state = State.Closed;
    }

    private IEnumerator WaitForOpening() {
        // Mirrors the close: waits out a running close, then turns the glow on and counts 1.3
        // seconds to Opened.
        while (m_state == State.Closing) {
            yield return new WaitForEndOfFrame();
        }

        m_state = State.Opening;
        m_savePointConnector.ActivateGlow();

        yield return new WaitForSeconds(1.3f);

        m_state = State.Opened;
    }

    /**
     * Stop pending warps and coroutines on terminate.
     */
    public override void Terminate() {
        base.Terminate();
        // Setting the flag as well as stopping coroutines means a staff effect callback that
        // arrives later cannot warp.
        m_hasWarped = true;
        StopAllCoroutines();
    }
}
