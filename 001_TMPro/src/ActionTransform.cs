/*
 * Moves, rotates and scales an ActionTransformObject over time. Each channel is a MoveVector3
 * holding from and to vectors, a move type, a space and an iTween ease. ActivateTransform receives
 * all three channels plus the duration. The action then waits in Update until time seconds after
 * activation. MoveVector3 can also copy a transform's current local or world values into from or
 * to, and write them back.
 */
using UnityEngine;

[ActionAttribute(Action="Movement/Transform", Type = ActionAttribute.ActionType.Object)] 
[System.Serializable]
public class ActionTransform : ActionBase
{
    /// <summary>
    /// One animated channel. transformType decides whether from and to are read and written as
    /// position, Euler rotation or scale.
    /// </summary>
    [System.Serializable]
    public class MoveVector3
    {
        public enum MoveType
        {
            FromTo,
            To,
            From,
            Non
        }

        public enum TransformType
        {
            Position,
            Rotation,
            Scale
        }

        public TransformType transformType;
        public Vector3 from;
        public Vector3 to;
        public MoveType moveType = MoveType.To;
        /// <summary>
        /// Self selects local values and World selects world values for position and rotation;
        /// scale ignores it.
        /// </summary>
        public Space space = Space.Self;
        public iTween.EaseType easeType = iTween.EaseType.linear;

        /// <summary>
        /// Scale starts at (1,1,1), the identity scale, while position and rotation start at zero.
        /// </summary>
        public MoveVector3(TransformType type)
        {
            this.transformType = type;
            
            if (type == TransformType.Scale)
            {
                from = Vector3.one;
                to = Vector3.one;
            }
            else
            {
                from = Vector3.zero;
                to = Vector3.zero;
            }
        }

        /// <summary>
        /// Copies the transform's current value into from or to; FromTo and Non change nothing.
        /// </summary>
        public void UseCurrent(Transform transform, MoveType moveType)
        {
            switch (moveType)
            {
                case MoveType.From:
                    from = UseCurrent(transform);
                    break;

                case MoveType.To:
                    to = UseCurrent(transform);
                    break;
            }
        }

        /// <summary>
        /// Dispatches on transformType. The final return only runs for a value outside the enum,
        /// and it falls back to position.
        /// </summary>
        Vector3 UseCurrent(Transform transform)
        {
            switch (transformType)
            {
                case TransformType.Position:
                    return UseCurrentPosition(transform);

                case TransformType.Rotation:
                    return UseCurrentRotation(transform);

                case TransformType.Scale:
                    return UseCurrentScale(transform);
            }

            return UseCurrentPosition(transform);
        }

        /// <summary>
        /// Example: a child at local (1,0,0) under an unrotated, unscaled parent at (5,0,0) gives
        /// (1,0,0) in Self and (6,0,0) in World.
        /// </summary>
        Vector3 UseCurrentPosition(Transform transform)
        {
            switch (space)
            {
                case Space.Self:
                    return transform.localPosition;

                case Space.World:
                    return transform.position;
            }

            return transform.localPosition;
        }

        /// <summary>
        /// Unity reports Euler angles in the range 0 to 360, so a rotation set as -90 reads back as
        /// 270.
        /// </summary>
        Vector3 UseCurrentRotation(Transform transform)
        {
            switch (space)
            {
                case Space.Self:
                    return transform.localEulerAngles;

                case Space.World:
                    return transform.eulerAngles;
            }

            return transform.localEulerAngles;
        }

        /// <summary>
        /// Always reads localScale, whatever space says; the matching setter also writes
        /// localScale.
        /// </summary>
        Vector3 UseCurrentScale(Transform transform)
        {
            return transform.localScale;
        }

        /// <summary>
        /// Writes from or to back using the space argument instead of the channel's own space
        /// field; FromTo and Non write nothing.
        /// </summary>
        public void SetAsCurrent(Transform transform, MoveType moveType, Space space)
        {
            switch (moveType)
            {
                case MoveType.From:
                    SetAsCurrent(transform, from, space);
                    break;

                case MoveType.To:
                    SetAsCurrent(transform, to, space);
                    break;
            }
        }

        /// <summary>
        /// Same as the overload above, but uses this channel's stored space.
        /// </summary>
        public void SetAsCurrent(Transform transform, MoveType moveType)
        {
            switch (moveType)
            {
                case MoveType.From:
                    SetAsCurrent(transform, from, space);
                    break;

                case MoveType.To:
                    SetAsCurrent(transform, to, space);
                    break;
            }
        }

        void SetAsCurrent(Transform transform, Vector3 vector, Space space)
        {
            switch (transformType)
            {
                case TransformType.Position:
                    SetAsCurrentPosition(transform, vector, space);
                    break;

                case TransformType.Rotation:
                    SetAsCurrentRotation(transform, vector, space);
                    break;

                case TransformType.Scale:
                    SetAsCurrentScale(transform, vector);
                    break;
            }
        }

        void SetAsCurrentPosition(Transform transform, Vector3 vector, Space space)
        {
            switch (space)
            {
                case Space.Self:
                    transform.localPosition = vector;
                    break;

                case Space.World:
                    transform.position = vector;
                    break;
            }
        }

        void SetAsCurrentRotation(Transform transform, Vector3 vector, Space space)
        {
            switch (space)
            {
                case Space.Self:
                    transform.localEulerAngles = vector;
                    break;

                case Space.World:
                    transform.eulerAngles = vector;
                    break;
            }
        }

        void SetAsCurrentScale(Transform transform, Vector3 vector)
        {
            transform.localScale = vector;
        }
    }

    public ActionTransformObject m_transformObject;

    public int transformID = -1;

    // Store the positions.
    [SerializeField]
    public MoveVector3 position = new MoveVector3(MoveVector3.TransformType.Position);
    [SerializeField]
    public MoveVector3 rotation = new MoveVector3(MoveVector3.TransformType.Rotation);
    [SerializeField]
    public MoveVector3 scale = new MoveVector3(MoveVector3.TransformType.Scale);

    /// <summary>
    /// Duration in seconds. It is passed to ActivateTransform and also decides when Update ends the
    /// action; 0 ends it on the first Update.
    /// </summary>
    public float time = 0.0f;

    float actionTimer = 0;

    /// <summary>
    /// Re-stamps each channel's transformType, so that whatever was serialized, the three channels
    /// route to position, rotation and scale in that order.
    /// </summary>
    protected override void Enable()
    {
        position.transformType = MoveVector3.TransformType.Position;
        rotation.transformType = MoveVector3.TransformType.Rotation;
        scale.transformType = MoveVector3.TransformType.Scale;
    }

    protected override void Activate()
    {
        // Repeats the re-stamping right before the channels are handed to the object.
        position.transformType = MoveVector3.TransformType.Position;
        rotation.transformType = MoveVector3.TransformType.Rotation;
        scale.transformType = MoveVector3.TransformType.Scale;
        
        actionTimer = Time.time;

        ActionTransformObject obj = GetActionObject<ActionTransformObject>(m_transformObject, transformID);

        // When no object is found nothing moves, yet the action still waits time seconds in Update
        // before ending.
        if (obj)
        {
            obj.ActivateTransform(position, rotation, scale, time);
        }
    }

    public override void Update()
    {
        // Example: activated at 4.0 s with time 1.5, EndAction fires on the first Update at or
        // after 5.5 s.
        if (actionTimer + time <= Time.time)
        {
            EndAction();
        }
    }

    public override bool CanInherit()
    {
        return true;
    }

    public override GameObject GetInheritedObject()
    {
        ActionTransformObject obj = GetActionObject<ActionTransformObject>(m_transformObject, transformID);

        if (obj)
            return obj.gameObject;

        return null;
    }
}
