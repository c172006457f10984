/*
 * Sends a critter to a fixed point once on activation, walking or running, and stops it on
 * arrival. ShouldActivate is always false, so this behaviour only runs when chosen explicitly.
 */
using UnityEngine;

public class GoToCritterBehaviour : CritterBehaviour {
    public Vector3 target;
    public bool    walk;

    #region Critter Behaviour Overrides
    public override void ActivateBehaviour() {
        enabled = true;
        if (walk) {
            critter.WalkTo(target);
        } else {
            critter.RunTo(target);
        }
    }
    public override void DeactivateBehaviour() {
        enabled = false;
    }
    #endregion
    #region Message Functions
    private void EnterBattle() {
        DeactivateBehaviour();
    }
    #endregion
    #region Update
    private void Update() {
        if (m_doUpdate) {
            // Keeps calling Stop on every updated frame after arrival, until the behaviour is
            // disabled.
            if (critter.HasArrived()) {
                critter.Stop();
            }
        }
    }
    #endregion
    public override bool ShouldActivate() {
        return false;
    }
}
