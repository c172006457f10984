/*
 * Moves, rotates and scales this object in local space between a start pose and an end pose,
 * switching sides on each activation. The nullable state holds the side chosen last. AwakeChild
 * and LoadState snap the transform to a pose. ActivateChild flips the side, starts one iTween over
 * time seconds for each enabled channel, and saves. Update then reports completion once that span
 * has passed. Only channels whose use flag is set are touched.
 */
using UnityEngine;
using System;

/**
 * Action object that ping pongs back and forth between two
 * positions, scales, and rotations.
 */
public class ActionPingPongObject : ActionBaseObject {
    /// <summary>
    /// Start and end are read as local position, Euler angles or scale, depending on which channel
    /// field holds them.
    /// </summary>
    [Serializable]
    public class PingPongVector3 {
        // Should this position tween be used?
        public bool use = false;

        // Start position (local).
        public Vector3 start;

        // End position (local).
        public Vector3 end;

        // Ease type.
        public iTween.EaseType easeType = iTween.EaseType.linear;
    }

    // Position tween.
    public PingPongVector3 position = new PingPongVector3();

    // Rotation tween.
    public PingPongVector3 rotation = new PingPongVector3();

    // Scale tween.
    public PingPongVector3 scale = new PingPongVector3();

    // What state to start in.
    public State startState;
    public enum State {
        Start,
        End
    }
    /// <summary>
    /// Null until the first activation or load. startState is only the pose to begin from and is
    /// never changed here.
    /// </summary>
    private State? state;

    // Seconds in state.
    public float time = 0;

    private float timer;
    private bool activated = false;

    protected override void AwakeChild() {
        base.AwakeChild();

        // A state that is already set, for example by LoadState, keeps its pose; only a null state
        // snaps to startState.
        if (state == null) {
            GoToState(startState);
        }
    }

    protected override void ActivateChild() {
        activated = true;
        // Marks when the tweens start; Update calls Completed once Time.time reaches timer plus
        // time.
        timer = Time.time;

        // The side flips before the tweens start, so they head for the new side. For example, with
        // startState Start, the first activation picks End and moves to the end values, and the
        // second goes back to Start.
        UpdateState();

        if (position.use) {
            ActivatePosition();
        }

        if (rotation.use) {
            ActivateRotation();
        }

        if (scale.use) {
            ActivateScale();
        }

        SaveState();
    }

    private void ActivateScale() {
        Vector3 to = Vector3.zero;
        if (state == State.Start && state != null) {
            to = scale.start;
        } else {
            to = scale.end;
        }

        iTween.ScaleTo(gameObject, iTween.Hash(iTween.TweenArgument.Time, time,
                                               iTween.TweenArgument.EaseType, scale.easeType,
                                               iTween.TweenArgument.Scale, to,
                                               iTween.TweenArgument.IsLocal, true));
    }

    private void ActivateRotation() {
        Vector3 to = Vector3.zero;
        if (state == State.Start && state != null) {
            to = rotation.start;
        } else {
            to = rotation.end;
        }

        iTween.RotateTo(gameObject, iTween.Hash(iTween.TweenArgument.Time, time,
                                                iTween.TweenArgument.EaseType, rotation.easeType,
                                                iTween.TweenArgument.Rotation, to,
                                                iTween.TweenArgument.IsLocal, true));
    }

    private void ActivatePosition() {
        Vector3 to = Vector3.zero;
        if (state == State.Start && state != null) {
            to = position.start;
        } else {
            to = position.end;
        }

        iTween.MoveTo(gameObject, iTween.Hash(iTween.TweenArgument.Time, time,
                                              iTween.TweenArgument.EaseType, position.easeType,
                                              iTween.TweenArgument.Position, to,
                                              iTween.TweenArgument.IsLocal, true));
    }

    private void Update() {
        // Clearing activated makes Completed fire only once per activation. With time 0, it fires
        // on the next Update.
        if (activated && (timer + time) <= Time.time) {
            activated = false;
            Completed();
        }
    }

    private void UpdateState() {
        if (state == null) {
            state = startState == State.Start ? State.End : State.Start;
        } else {
            state = state == State.Start ? State.End : State.Start;
        }
    }

    protected override int GetState() {
        if (state != null) {
            // Start saves as 1, End as 0 and no state as -1, and LoadState decodes the same
            // values.
            return state == State.Start ? 1 : 0;
        }

        return -1;
    }

    /**
     * Load ping pong state.
     */
    public override void LoadState() {
        int value = GetSavedState();
        if (value != -1) {
            state = value == 1 ? State.Start : State.End;
            GoToState((State)state);
        } else {
            GoToState(startState);
        }
    }

    private void GoToState(State state) {
        if (state == State.Start) {
            if (position.use) {
                transform.localPosition = position.start;
            }

            if (rotation.use) {
                transform.localEulerAngles = rotation.start;
            }

            if (scale.use) {
                transform.localScale = scale.start;
            }
        } else {
            if (position.use) {
                transform.localPosition = position.end;
            }

            if (rotation.use) {
                transform.localEulerAngles = rotation.end;
            }

            if (scale.use) {
                transform.localScale = scale.end;
            }
        }
    }
}
