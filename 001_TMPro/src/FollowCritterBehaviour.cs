/*
 * Moves a critter after a target transform, either one set through SetTarget or, with
 * followPlayer, the player at activation. Each frame while m_doUpdate is set, it measures how far
 * the critter is beyond the follow distance from the target point, then walks, runs or stops.
 * Without a target it switches the critter to Wander. EnterBattle disables the component, and
 * ShouldActivate returns its enabled flag.
 */
using UnityEngine;

public class FollowCritterBehaviour : CritterBehaviour {
    public Transform      target;
    public bool           followPlayer;
    public float          m_followDistance = 3;
    public bool           m_shouldWalk;
    private Vector3       m_targetOffset = new Vector3(0,0,0);

    private bool                  m_hasStartedMoving;

    #region External Functions
    public void SetTarget(Transform followTarget) {
        target = followTarget;
    }
    public void SetFollowDistance(float followDistance) {
        m_followDistance = followDistance;
    }
    /// <summary>
    /// The direction is scaled by the distance and read in the target's local space. The follow
    /// distance then drops to 0.1 so the critter settles almost on that point. For example, (1,0,0)
    /// with 2 gives a point 2 units along the target's right.
    /// </summary>
    public void SetTargetOffset(Vector3 target, float followDistance) {
        m_targetOffset     = target;
        m_targetOffset    *= followDistance;

        m_followDistance = 0.1f;
    }
    #endregion
    #region Critter Behaviour Overrides
    public override void ActivateBehaviour() {
        enabled = true;

        if (followPlayer) {
            target = GameManager.PlayerManager.fomPlayer.transform;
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
        UpdateAttack();
    }
    #region Attack State
    private void UpdateAttack() {
        if (m_doUpdate) {
            if (target != null) {
                Vector3 destination = target.TransformPoint(m_targetOffset);
                float range = m_followDistance;

                // get curren distance from target
                float distance = (destination - critter.transform.position).magnitude - range;

                // need to move
                if (!m_hasStartedMoving && distance > 1f) {
                    m_hasStartedMoving = true;
                } else if (m_hasStartedMoving) {
                    if (distance > 0) {
                        if (distance < 2f) {
                            critter.WalkTo(destination);
                        } else {
                            critter.RunTo(destination);
                        }
                    } else {
                        // stop and close the attack state
                        critter.Stop();
                        m_hasStartedMoving = false;
                    }
                }
            } else {
                // target is null
                critter.SetBehaviour(CritterBehaviourType.Wander);
            }
        }
    }
    #endregion
    #endregion

    public override bool ShouldActivate() {
        return enabled;
    }
}
