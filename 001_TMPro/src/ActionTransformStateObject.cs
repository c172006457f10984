/*
 * Moves an object between stored transform states, each a set of position, rotation and scale
 * targets tweened with iTween over one shared time. ActivateTransformState finds a state by ID,
 * tweens to it, records it as current and saves. LoadState reads the saved ID back and applies
 * that state instantly through Set. GetState reports the current ID, or -1 when there is none,
 * which matches the -1 that LoadState treats as nothing saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ActionTransformStateObject : ActionBaseObject
{
    /// <summary>
    /// One target for the transform. In Simple mode the shared simple ease, space and move type
    /// drive all three channels; in Advanced mode each channel's MoveVector3 supplies its own.
    /// </summary>
    [System.Serializable]
    public class TransformState : IDIndieObject
    {
        public enum Type
        {
            Simple,
            Advanced
        }

        /// <summary>
        /// Not serialized, so it is never stored with the state and is false again after loading.
        /// </summary>
        [System.NonSerialized]
        public bool foldout = false;
        public Type type = Type.Simple;
        /// <summary>
        /// A single duration shared by all three tweens, and the value that ActivateTransformState
        /// returns.
        /// </summary>
        public float time;
        public iTween.EaseType simpleEasetype = iTween.EaseType.linear;
        public Space simpleSpace = Space.Self;
        public ActionTransform.MoveVector3.MoveType simpleMoveType = ActionTransform.MoveVector3.MoveType.To;
        /// <summary>
        /// Each channel carries from and to values plus its own space, ease and move type. Those
        /// three settings are read only in Advanced mode.
        /// </summary>
        public ActionTransform.MoveVector3 position = new ActionTransform.MoveVector3(ActionTransform.MoveVector3.TransformType.Position);
        public ActionTransform.MoveVector3 rotation = new ActionTransform.MoveVector3(ActionTransform.MoveVector3.TransformType.Rotation);
        public ActionTransform.MoveVector3 scale = new ActionTransform.MoveVector3(ActionTransform.MoveVector3.TransformType.Scale);

        public TransformState() : base("State")
        {
        }

        /// <summary>
        /// Starts the position, rotation and scale tweens one after another in the same call, each
        /// with the same time, so they run side by side.
        /// </summary>
        public void Activate(Transform transform)
        {
            ActivatePosition(transform);
            ActivateRotation(transform);
            ActivateScale(transform);
        }

        /// <summary>
        /// True means local space and is handed to iTween as IsLocal. Example: a Simple state with
        /// simpleSpace set to World yields false whatever each vector's own space says.
        /// </summary>
        private bool GetSpace(ActionTransform.MoveVector3 vector)
        {
            return ((type == Type.Simple) ? simpleSpace : vector.space) == Space.Self;
        }

        /// <summary>
        /// Gives the effective move type: Simple mode overrides every channel with simpleMoveType.
        /// </summary>
        private ActionTransform.MoveVector3.MoveType GetMoveType(ActionTransform.MoveVector3 vector)
        {
            return (type == Type.Simple) ? simpleMoveType : vector.moveType;
        }

        private iTween.EaseType GetEaseType(ActionTransform.MoveVector3 vector)
        {
            return (type == Type.Simple) ? simpleEasetype : vector.easeType;
        }

        /// <summary>
        /// From animates from position.from back to the current position. To animates from the
        /// current position to position.to. FromTo first snaps to position.from and then runs the
        /// To tween.
        /// </summary>
        public void ActivatePosition(Transform transform)
        {
            var moveType = GetMoveType(position);

            // There is no default, so a move type other than these three leaves position alone.
            switch (moveType)
            {
                case ActionTransform.MoveVector3.MoveType.From:
                    {
                        iTween.MoveFrom(transform.gameObject, iTween.Hash(
                            iTween.TweenArgument.Time, time,
                            iTween.TweenArgument.EaseType, GetEaseType(position),
                            iTween.TweenArgument.Position, position.from,
                            iTween.TweenArgument.IsLocal, GetSpace(position)
                            ));

                        break;
                    }
                case ActionTransform.MoveVector3.MoveType.FromTo:
                    {
                        // The snap to the start value uses GetSpace, the same space as the tween
                        // below.
                        if (GetSpace(position))
                        {
                            transform.localPosition = position.from;
                        }
                        else
                        {
                            transform.position = position.from;
                        }

                        // C# forbids falling through from a non-empty case, so goto case hands
                        // control on to the To tween.
                        goto case ActionTransform.MoveVector3.MoveType.To;
                    }
                case ActionTransform.MoveVector3.MoveType.To:
                    {
                        iTween.MoveTo(transform.gameObject, iTween.Hash(
                            iTween.TweenArgument.Time, time,
                            iTween.TweenArgument.EaseType, GetEaseType(position),
                            iTween.TweenArgument.Position, position.to,
                            iTween.TweenArgument.IsLocal, GetSpace(position)
                            ));
                        break;
                    }
            }
        }

        /// <summary>
        /// Same scheme as position, with the FromTo snap written as Euler angles.
        /// </summary>
        public void ActivateRotation(Transform transform)
        {
            var moveType = GetMoveType(rotation);

            switch (moveType)
            {
                case ActionTransform.MoveVector3.MoveType.From:
                    {
                        iTween.RotateFrom(transform.gameObject, iTween.Hash(
                            iTween.TweenArgument.Time, time,
                            iTween.TweenArgument.EaseType, GetEaseType(rotation),
                            iTween.TweenArgument.Rotation, rotation.from,
                            iTween.TweenArgument.IsLocal, GetSpace(rotation)
                            ));
                        break;
                    }
                case ActionTransform.MoveVector3.MoveType.FromTo:
                    {
                        // As for position, the snap uses GetSpace, the same space as the tween
                        // below.
                        if (GetSpace(rotation))
                        {
                            transform.localEulerAngles = rotation.from;
                        }
                        else
                        {
                            transform.eulerAngles = rotation.from;
                        }

                        goto case ActionTransform.MoveVector3.MoveType.To;
                    }
                case ActionTransform.MoveVector3.MoveType.To:
                    {
                        iTween.RotateTo(transform.gameObject, iTween.Hash(
                            iTween.TweenArgument.Time, time,
                            iTween.TweenArgument.EaseType, GetEaseType(rotation),
                            iTween.TweenArgument.Rotation, rotation.to,
                            iTween.TweenArgument.IsLocal, GetSpace(rotation)
                            ));

                        break;
                    }
            }
        }

        /// <summary>
        /// Same From, To and FromTo scheme applied to scale.
        /// </summary>
        public void ActivateScale(Transform transform)
        {
            var moveType = GetMoveType(scale);

            switch (moveType)
            {
                case ActionTransform.MoveVector3.MoveType.From:
                    {
                        iTween.ScaleFrom(transform.gameObject, iTween.Hash(
                            iTween.TweenArgument.Time, time,
                            iTween.TweenArgument.EaseType, GetEaseType(scale),
                            iTween.TweenArgument.Scale, scale.from,
                            iTween.TweenArgument.IsLocal, GetSpace(scale)
                            ));
                        break;
                    }
                case ActionTransform.MoveVector3.MoveType.FromTo:
                    {
                        if (scale.space == Space.Self)
                        {
                            transform.localScale = scale.from;
                        }

                        goto case ActionTransform.MoveVector3.MoveType.To;
                    }
                case ActionTransform.MoveVector3.MoveType.To:
                    {
                        iTween.ScaleTo(transform.gameObject, iTween.Hash(
                            iTween.TweenArgument.Time, time,
                            iTween.TweenArgument.EaseType, GetEaseType(scale),
                            iTween.TweenArgument.Scale, scale.to,
                            iTween.TweenArgument.IsLocal, GetSpace(scale)
                            ));

                        break;
                    }
            }
        }

        /// <summary>
        /// Applies the state instantly with no tween, used when restoring a save. Only channels
        /// whose effective move type is To or FromTo are set; From-only channels are left untouched.
        /// </summary>
        public void Set(Transform transform)
        {
            // Reads the effective move type, so simpleMoveType applies when the state is Simple.
            switch (GetMoveType(position))
            {
                case ActionTransform.MoveVector3.MoveType.To:
                case ActionTransform.MoveVector3.MoveType.FromTo:
                    {
                        // Advanced calls the overload without a space argument, while Simple
                        // passes simpleSpace so that its shared space applies.
                        if (type == Type.Advanced)
                        {
                            position.SetAsCurrent(transform, ActionTransform.MoveVector3.MoveType.To);
                        }
                        else if (type == Type.Simple)
                        {
                            position.SetAsCurrent(transform, ActionTransform.MoveVector3.MoveType.To, simpleSpace);
                        }

                        break;
                    }
            }

            switch (GetMoveType(rotation))
            {
                case ActionTransform.MoveVector3.MoveType.To:
                case ActionTransform.MoveVector3.MoveType.FromTo:
                    {
                        if (type == Type.Advanced)
                        {
                            rotation.SetAsCurrent(transform, ActionTransform.MoveVector3.MoveType.To);
                        }
                        else if (type == Type.Simple)
                        {
                            rotation.SetAsCurrent(transform, ActionTransform.MoveVector3.MoveType.To, simpleSpace);
                        }

                        break;
                    }
            }

            switch (GetMoveType(scale))
            {
                case ActionTransform.MoveVector3.MoveType.To:
                case ActionTransform.MoveVector3.MoveType.FromTo:
                    {
                        scale.SetAsCurrent(transform, ActionTransform.MoveVector3.MoveType.To);

                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Null until a state is activated or loaded; GetState turns null into -1.
    /// </summary>
    private int? currentState = null;

    [SerializeField]
    public List<TransformState> actionStates = new List<TransformState>();

    /// <summary>
    /// Returns the state's time, which callers get as the tween duration. If no state has that ID
    /// it returns 0, nothing moves, currentState keeps its old value and nothing is saved.
    /// </summary>
    public float ActivateTransformState(int stateID)
    {
        // List.Find returns the first match, so with duplicate IDs the later states are never
        // reached.
        TransformState activateState = actionStates.Find(x => x.ID.IsID(stateID));
        if (activateState != null)
        {
            // currentState is set before SaveState, so anything reading GetState during the save
            // sees the new ID.
            currentState = stateID;
            activateState.Activate(transform);
            SaveState();
            return activateState.time;
        }
        return 0;
    }
    public override void LoadState()
    {
        var newState = GetSavedState();
        // -1 is the value GetState reports when there is no state, so no state is applied here.
        if (newState != -1)
        {
            SetTransformState(newState);
        }
    }
    protected override int GetState()
    {
        if (currentState.HasValue)
        {
            return currentState.Value;
        }
        return -1;
    }
    /// <summary>
    /// Applies the state instantly through Set rather than tweening, then saves again. An ID that
    /// is not in the list leaves everything as it was.
    /// </summary>
    private void SetTransformState(int stateID)
    {
        TransformState setState = actionStates.Find(x => x.ID.IsID(stateID));
        if (setState != null)
        {
            currentState = stateID;
            setState.Set(transform);
            SaveState();
        }
    }
}
