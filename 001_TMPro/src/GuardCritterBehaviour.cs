/*
 * Sends the critter back to the position of the transform given to Init, then stops it there and
 * goes idle. It never asks to activate itself, and deactivation leaves its state as it was.
 */
using UnityEngine;

public class GuardCritterBehaviour : CritterBehaviour {
    private Vector3       startingPosition;
    private GuardState    m_guardState = GuardState.ReturnToPosition;
    private enum GuardState { Idle, ReturnToPosition, Non }

    #region Base Overrides
    public override void Init(Transform source) {
        // The guard point is copied once here, so later moves of the source are not followed.
        startingPosition = source.position;
    }
    public override bool ShouldActivate() {
        return false;
    }
    public override void ActivateBehaviour() {
        m_guardState = GuardState.ReturnToPosition;
        critter.WalkTo(startingPosition);
    }
    public override void DeactivateBehaviour() { }
    #endregion
    #region Update
    private void Update() {
        if (m_doUpdate) {
            switch (m_guardState) {
                case GuardState.Idle: UpdateIdle(); break;
                case GuardState.ReturnToPosition: UpdateGuardPosition(); break;
            }
        }
    }
    private void UpdateIdle() {

    }
    private void UpdateGuardPosition() {
        if (critter.HasArrived()) {
            m_guardState = GuardState.Idle;
            critter.Stop();
        }
    }
    #endregion
}
