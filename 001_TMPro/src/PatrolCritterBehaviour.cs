/*
 * Walks a critter between the child transforms of a waypoint root, pausing for a random time at
 * each. It uses a Wander state that walks to the current waypoint and an Idle state that waits.
 * When the wait ends, it steps to the next waypoint by the ping-pong or loop rule and walks again.
 * Init or the WaypointRoot setter must fill the waypoint list before activation, because
 * CurrentWaypoint indexes it directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PatrolCritterBehaviour : CritterBehaviour {
    public enum CritterPatrolType { PingPong, Loop }

    public PatrolSettings         m_settings;
    private List<Transform>       m_waypoints = new List<Transform>();
    private int                   m_currentWaypointIndex;

    // wander
    private WanderState           wanderState = WanderState.Non;
    private enum WanderState { Idle, Wander, Non }
    private float                 timer, time;
    /// <summary>
    /// Stays 1 in loop mode unless set negative; ping-pong mode flips it between 1 and -1.
    /// </summary>
    private int                   m_patrolDirection = 1;

    public Transform WaypointRoot {
        get { return m_settings.m_waypointRoot; }
        // Rebuilds the list from the root's children in hierarchy order without resetting the
        // current index.
        set {
            m_settings.m_waypointRoot = value;
            m_waypoints.Clear();
            for (int i = 0; i < m_settings.m_waypointRoot.childCount; i++) {
                Transform wp = m_settings.m_waypointRoot.GetChild(i);
                m_waypoints.Add(wp);
            }
        }
    }
    public Transform CurrentWaypoint {
        get { return m_waypoints[m_currentWaypointIndex]; }
    }

    #region Base Overrides
    public override void Init(Transform source) {
        if (m_settings.m_waypointRoot != null) {
            m_waypoints.Clear();
            for (int i = 0; i < m_settings.m_waypointRoot.childCount; i++) {
                Transform wp = m_settings.m_waypointRoot.GetChild(i);
                m_waypoints.Add(wp);
            }
        }
        m_currentWaypointIndex = 0;
    }
    public override bool ShouldActivate() { return enabled; }
    public override void ActivateBehaviour() {
        // Entering Wander immediately walks to the current waypoint.
        SwitchState(WanderState.Wander);
        enabled = true;
    }
    public override void DeactivateBehaviour() {
        SwitchState(WanderState.Non);
        // enabled is cleared here, so ShouldActivate returns false after deactivation.
        enabled = false;
    }
    #endregion
    #region Update
    private void Update() {
        if (m_doUpdate) {
            switch (wanderState) {
                case WanderState.Idle: UpdateIdle(); break;
                case WanderState.Wander: UpdatePatrol(); break;
            }
        }
    }
    private void UpdateIdle() {
        if (IsTime()) {
            NextWaypoint();
            SwitchState(WanderState.Wander);
        }
    }
    private void UpdatePatrol() {
        if (critter.HasArrived()) {
            SwitchState(WanderState.Idle);
        }
    }
    #region State Machine
    private void SwitchState(WanderState newWanderState) {
        wanderState = newWanderState;
        switch (wanderState) {
            case WanderState.Idle: InitIdle(); break;
            case WanderState.Wander: InitPatrol(); break;
            default: break;
        }
    }
    private void InitIdle() {
        timer = Time.time;
        // The wait is a random time between the x and y values of m_settings.m_idleWaitTime.
        time = Random.Range(m_settings.m_idleWaitTime.x, m_settings.m_idleWaitTime.y);
        critter.Stop();
    }
    private void InitPatrol() {
        critter.WalkTo(CurrentWaypoint.position);
        critter.m_databaseSettings.m_wanderSound.Activate(critter.gameObject);
    }
    private bool IsTime() {
        return Time.time - timer >= time;
    }
    #endregion
    private void NextWaypoint() {
        if (m_settings.m_patrolType == CritterPatrolType.PingPong) {
            // Clamping keeps the index in range, and reaching either end flips the direction. With
            // three waypoints the order runs 0, 1, 2, 1, 0, 1. With a single waypoint the index
            // stays 0.
            m_currentWaypointIndex = Mathf.Clamp(m_currentWaypointIndex + m_patrolDirection, 0, m_waypoints.Count - 1);
            if (m_currentWaypointIndex >= m_waypoints.Count - 1 || m_currentWaypointIndex <= 0) {
                m_patrolDirection *= -1;
            }
        } else if (m_settings.m_patrolType == CritterPatrolType.Loop) {
            // Past the last waypoint wraps to 0, and below 0 with a negative direction wraps to
            // the last. With three waypoints the order runs 0, 1, 2, 0.
            int nextIndex   = m_currentWaypointIndex + m_patrolDirection;
            if (nextIndex > (m_waypoints.Count - 1)) {
                nextIndex = 0;
            }
            else if (m_patrolDirection < 0f && nextIndex < 0) {
                nextIndex = m_waypoints.Count - 1;
            }
            m_currentWaypointIndex = nextIndex;
        }
    }
    #endregion
}
