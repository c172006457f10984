/*
 * Lets a critter roam around the transform it is given in Init. Activation starts in Idle, which
 * stops the critter and waits a random time between idleWaitTime.x and idleWaitTime.y seconds. It
 * then walks to a random point within wanderRange of that centre and goes Idle again on arrival.
 * Deactivation moves to the Non state, which halts the cycle.
 */
using System;
using UnityEngine;

public class WanderCritterBehaviour : CritterBehaviour {
    public float wanderRange;
    public Vector2 idleWaitTime = new Vector2(1, 5);
    private float timer, time;

    // layer
    public LayerMask walkLayer;
    public bool debug;

    // wander
    private WanderState           wanderState = WanderState.Non;
    private enum WanderState { Idle, Wander, Non }

    #region Base Overrides
    public override void Init(Transform source) {
        // Parenting to the source makes the source the centre used by GetWanderDestination.
        transform.parent = source;
    }

    public void SetWanderRange(float wanderRange) {
        this.wanderRange = wanderRange;
    }

    public override bool ShouldActivate() { return false; }
    public override void ActivateBehaviour() {
        SwitchState(WanderState.Idle);
    }
    public override void DeactivateBehaviour() {
        SwitchState(WanderState.Non);
    }
    #endregion
    #region Update
    private void Update() {
        // critter has control between these two states
        // move outside if it where to have other use
        if (m_doUpdate) {
            switch (wanderState) {
                case WanderState.Idle: UpdateIdle();break;
                case WanderState.Wander: UpdateWander(); break;
            }
        }
    }
    private void UpdateIdle() {
        if (IsTime()) {
            SwitchState(WanderState.Wander);
        }
    }
    private void UpdateWander() {
        if (critter.HasArrived()) {
            SwitchState(WanderState.Idle);
        }
    }
    #region State Machine
    private void SwitchState(WanderState newWanderState) {
        wanderState = newWanderState;
        switch (wanderState) {
            case WanderState.Idle: InitIdle(); break;
            case WanderState.Wander: InitWander(); break;
            default: break;
        }
    }
    private void InitIdle() {
        timer = Time.time;
        time = UnityEngine.Random.Range(idleWaitTime.x, idleWaitTime.y);
        critter.Stop();
    }
    private void InitWander() {
        Vector3 destination = GetWanderDestination();
        critter.WalkTo(destination);
        critter.m_databaseSettings.m_wanderSound.Activate(critter.gameObject);
    }
    private bool IsTime() {
        return Time.time - timer >= time;
    }
    #endregion
    #region "Wander"
    /// <summary>
    /// Picks a point in a circle on the XZ plane at the parent's height. With wanderRange 5 and a
    /// unit-circle sample of (0.2,-0.6), the offset is (1, 0, -3).
    /// </summary>
    private Vector3 GetWanderDestination() {
        Vector2 randomOffset = UnityEngine.Random.insideUnitCircle * wanderRange;
        Vector3 newPosition = transform.parent.position + new Vector3(randomOffset.x, 0, randomOffset.y);
        return newPosition;
    }
    #endregion
    #endregion
}
