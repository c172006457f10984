/*
 * Frames a target position by blending the settings of child CameraTweenNodes. CalculateNodes
 * weights the nodes by their distance to the target, and the Distance, Rotation and Offset
 * properties sum the weighted node values. SetNodePosition turns those sums into currentRotation
 * and currentPosition, and UpdateCurrent writes them to the mover. A Static node returned by
 * CalculateNodes switches the camera into a held shot, run by a state machine that enters and
 * leaves by cutting, fading or tweening. Fades finish in callbacks, so the state can sit in
 * Going_In or Going_Out while the screen changes.
 */
using UnityEngine;

public class NodeCamera : TargetCamera
{
    public enum Mode
    {
        All,
        Closest,
    }

    /// <summary>
    /// Passed as the smoothing flag each frame; each smooth option below only applies when that
    /// flag is true.
    /// </summary>
    public bool doSmoothing;

    public bool smoothValues;

    public float smoothValueSpeed;

    public bool smoothMovement;

    public float smoothMovementSpeed;

    public bool smoothRotation;

    public float smoothRotationSpeed;

    public float factor = 1f;

    public CameraTweenNode[] nodes;

    /// <summary>
    /// Kept between frames as the starting point for smoothing, and written to the mover by
    /// UpdateCurrent.
    /// </summary>
    private Vector3 currentRotation;

    private float currentDistance;

    private Vector3 currentOffset;

    private Vector3 currentPosition;

    public Mode mode;

    public bool m_useMaxDistance = false;

    public Transform nodesParent;

    private Transform _transform = null;

    /// <summary>
    /// When set, the held static pose is recomputed every frame from the current weights instead of
    /// once on entry.
    /// </summary>
    public bool m_dynamicStaticsUpdate;

    //STATICS
    private StaticState m_staticState = StaticState.Non;

    private Vector3 m_staticRotation;

    private Vector3 m_staticPosition;

    private CameraTweenNode m_staticNode;

    /// <summary>
    /// Last target position, reused by GoOutStatic and the fade-out callback, which receive no
    /// position of their own.
    /// </summary>
    private Vector3 m_currentTargetPosition;

    // For distance offset overriding

    private float m_distanceOffsetFactorTarget = 1f;

    public Transform NodesParent
    {
        get
        {
            if (!nodesParent)
            {
                // Looks for a child named Nodes first, and creates one only if none exists.
                nodesParent = transform.Find("Nodes");
            }

            if (!nodesParent)
            {
                nodesParent = new GameObject("Nodes").transform;
                FoMUtility.SetParent(nodesParent, transform, false);
            }

            return nodesParent;
        }
    }

    public new Transform transform
    {
        get
        {
            if (!_transform)
            {
                _transform = base.transform;
            }

            return _transform;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Nodes are gathered once here; call UpdateNodes after adding or removing node children.
        UpdateNodes();
    }

    public void UpdateNodes()
    {
        nodes = GetComponentsInChildren<CameraTweenNode>();
    }

    protected override void UpdateChild()
    {
        if (Active)
        {
            SetTarget(doSmoothing);
        }
    }

    protected override void Target(Vector3 position, bool smoothing)
    {
        ValidateTargetMover();

        // With no nodes, the mover is not touched at all.
        if (nodes.Length > 0)
        {
            m_currentTargetPosition = position;

            CameraTweenNode node = CalculateNodes(position);

            //Have node to check
            if (node && node.Static)
            {
                m_staticNode = node;

                // Going_Out has no case in either switch, so the held pose stays until
                // StaticFadeGoingOutDone resets the state to Non.
                switch (m_staticState)
                {
                    case StaticState.Non:

                        GoIntoStatic(node);

                        break;
                    case StaticState.Going_In:

                        GoingIntoStatic(node);

                        break;
                    case StaticState.In:

                        InStatic(node);

                        break;
                }
            }
            //Do not have node to check
            else
            {
                switch (m_staticState)
                {
                    case StaticState.Non:

                        SetNodePosition(position, smoothing);

                        break;
                    case StaticState.Going_In:
                    case StaticState.In:
                        
                        GoOutStatic(m_staticNode);

                        break;
                }
            }

            UpdateCurrent();
        }
    }

    private void UpdateCurrent()
    {
        cameraMover.eulerAngles = currentRotation;
        cameraMover.position = currentPosition;
    }

    private void GoIntoStatic(CameraTweenNode node)
    {
        m_staticState = StaticState.Going_In;

        m_staticRotation = Rotation;
        // The shot is framed around the node itself, not the target: node position plus blended
        // offset, pulled back along the blended rotation by the blended distance.
        m_staticPosition = node.Transform.position + Offset + -(Quaternion.Euler(m_staticRotation) * Vector3.forward) * Distance;

        switch (node.ClipType)
        {
            case CameraTweenNode.StaticType.Fade:

                // StaticFadeGoingInDone moves the state to In when the fade-out ends. Until then,
                // GoingIntoStatic does nothing for Fade nodes, so the pose is held.
                GameManager.CameraEffectsManager.Fade.FadeOutScreen(node.StaticValue, StaticFadeGoingInDone);
                break;

            default:



                break;
        }
        GoingIntoStatic (node);
    }

    private void GoingIntoStatic(CameraTweenNode node)
    {
        switch(node.ClipType)
        {
            case CameraTweenNode.StaticType.Clip:
            case CameraTweenNode.StaticType.Tween:
                // Clip and Tween nodes enter the shot in the same frame.
                m_staticState = StaticState.In;

                InStatic(node);

                break;
        }
    }

    private void InStatic(CameraTweenNode node)
    {
        if(m_dynamicStaticsUpdate)
        {
            m_staticRotation = Rotation;
            m_staticPosition = node.Transform.position + Offset + -(Quaternion.Euler(m_staticRotation) * Vector3.forward) * Distance;
        }

        switch (node.ClipType)
        {
            case CameraTweenNode.StaticType.Clip:
            case CameraTweenNode.StaticType.Fade:
                
                currentRotation = m_staticRotation;
                currentPosition = m_staticPosition;

                break;
            case CameraTweenNode.StaticType.Tween:

                NodeTween(node);

                break;
        }
    }

    private void GoOutStatic(CameraTweenNode node)
    {
        switch (node.ClipType)
        {
            case CameraTweenNode.StaticType.Clip:

                // Clip cuts straight back to the blended framing without smoothing.
                m_staticState = StaticState.Non;
                m_staticNode = null;

                SetNodePosition(m_currentTargetPosition, false);

                break;
            case CameraTweenNode.StaticType.Fade:

                // Runs once: Target has no case for Going_Out, so the fade is not restarted on
                // later frames.
                GameManager.CameraEffectsManager.Fade.FadeOutScreen(node.StaticValue, StaticFadeGoingOutDone);

                m_staticState = StaticState.Going_Out;

                break;


            case CameraTweenNode.StaticType.Tween:

                m_staticState = StaticState.Non;
                m_staticNode = null;

                SetNodePosition(m_currentTargetPosition, true);
                break;
        }
    }

    private void NodeTween(CameraTweenNode node)
    {
        // Runs first so currentDistance and currentOffset keep following the blend. Its rotation
        // and position are then replaced by the move toward the static pose.
        SetNodePosition(m_currentTargetPosition, doSmoothing);

        // StaticValue scales the per-frame fraction of both the turn and the move; a value of 2
        // doubles it.
        currentRotation = Quaternion.Slerp(Quaternion.Euler(cameraMover.eulerAngles), Quaternion.Euler(m_staticRotation), Time.deltaTime * smoothRotationSpeed * node.StaticValue).eulerAngles;
        currentPosition = Vector3.Slerp(cameraMover.position, m_staticPosition, Time.deltaTime * smoothMovementSpeed * node.StaticValue);
    }

    private void StaticFadeGoingInDone()
    {
        // The screen starts fading back in here; for a Fade node, the next Target call in state In
        // snaps the pose.
        GameManager.CameraEffectsManager.Fade.FadeInScreen(m_staticNode.StaticValue);

        m_staticState = StaticState.In;
    }

    private void StaticFadeGoingOutDone()
    {
        // m_staticNode is read before it is cleared, and the framing is reset without smoothing as
        // the screen fades back in.
        GameManager.CameraEffectsManager.Fade.FadeInScreen(m_staticNode.StaticValue);

        m_staticState = StaticState.Non;
        m_staticNode = null;

        SetNodePosition(m_currentTargetPosition, false);
    }

    private CameraTweenNode CalculateNodes(Vector3 position)
    {
        if (nodes.Length > 0)
        {
            if (mode == Mode.All)
            {
                float closets = float.MaxValue;

                for (int i = 0; i < nodes.Length; i++)
                {
                    // Distance to the node's edge: the centre distance minus its radius, never
                    // below zero.
                    nodes[i].calcDistance = Vector3.Distance(position, nodes[i].transform.position) - nodes[i].Radius;
                    nodes[i].calcDistance = Mathf.Clamp(nodes[i].calcDistance, 0f, float.MaxValue);

                    if (m_useMaxDistance)
                    {
                        // Replaces the raw distance with its fraction of the band from radius to
                        // maxDistance, capped at 1 and scaled by float.MaxValue. The ratios below
                        // then depend only on that fraction.
                        nodes[i].calcDistance = Mathf.Clamp(nodes[i].calcDistance / (nodes[i].MaxDistance - nodes[i].Radius), 0f, 1f); ;
                        nodes[i].calcDistance = Mathf.Lerp(0f, float.MaxValue, nodes[i].calcDistance);
                    }

                    // The target is inside this node's radius, so the node takes full weight and
                    // is returned. In array order, the first such node wins.
                    if (nodes[i].calcDistance <= 0f)
                    {
                        for (int j = 0; j < nodes.Length; j++)
                        {
                            nodes[j].weight = 0f;
                        }

                        nodes[i].weight = 1f;

                        return nodes[i];
                    }

                    if (nodes[i].calcDistance < closets)
                    {
                        closets = nodes[i].calcDistance;
                    }
                }

                float totalWeight = 0f;

                for (int i = 0; i < nodes.Length; i++)
                {
                    // Inverse-distance weights: calcDistance 2 and 4 give 1 and 0.5, or 0.667 and
                    // 0.333 after normalizing. With Power 2 they become 1 and 0.25, or 0.8 and
                    // 0.2.
                    nodes[i].weight = closets / nodes[i].calcDistance;
                    nodes[i].weight = Mathf.Pow(nodes[i].weight, nodes[i].Power);

                    totalWeight += nodes[i].weight;
                }

                for (int i = 0; i < nodes.Length; i++)
                {
                    nodes[i].weight = nodes[i].weight / totalWeight;
                }
            }
            else if (mode == Mode.Closest)
            {
                float totalWeight = 0f;

                for (int i = 0; i < nodes.Length; i++)
                {
                    nodes[i].calcDistance = Vector3.Distance(position, nodes[i].Transform.position) - nodes[i].Radius;
                    // Full weight inside the radius, falling linearly to zero at maxDistance:
                    // radius 2, maxDistance 12 and distance 7 give 1 - 5 / 10 = 0.5.
                    nodes[i].weight = 1f - Mathf.Clamp(nodes[i].calcDistance / (nodes[i].MaxDistance - nodes[i].Radius), 0f, 1f);

                    totalWeight += nodes[i].weight;
                }

                for (int i = 0; i < nodes.Length; i++)
                {
                    // A node whose weight equals the total is the only one with any weight.
                    if (nodes[i].weight == totalWeight)
                    {
                        for (int j = 0; j < nodes.Length; j++)
                        {
                            nodes[j].weight = 0f;
                        }

                        nodes[i].weight = 1f;

                        // If every node is out of range the total is 0: the first node keeps the
                        // framing but is not returned, so no static shot starts from far away.
                        return totalWeight > 0f ? nodes[i] : null;
                    }

                    nodes[i].weight = nodes[i].weight / totalWeight;
                }
            }
        }

        // Apart from the returns above, no node is returned, so in All mode a static shot needs
        // the target inside a node's radius.
        return null;
    }

    private void SetNodePosition(Vector3 position, bool smoothing)
    {
        if (smoothValues && smoothing != false)
        {
            // With smoothValueSpeed 5 and a 0.02 s frame, distance and offset close 10% of the gap
            // each frame.
            float pace = Time.deltaTime * smoothValueSpeed;

            // m_distanceOffsetFactorTarget scales the blended distance; 0.5 halves it.
            currentDistance = Mathf.Lerp(currentDistance, Distance * m_distanceOffsetFactorTarget, pace);
            currentOffset = Vector3.Slerp(currentOffset, Offset, pace);
        }
        else
        {
            currentDistance = Distance * m_distanceOffsetFactorTarget;
            currentOffset = Offset;
        }

        if (smoothRotation && smoothing != false)
        {
            currentRotation = Quaternion.Slerp(Quaternion.Euler(cameraMover.eulerAngles), Quaternion.Euler(Rotation), Time.deltaTime * smoothRotationSpeed).eulerAngles;
        }
        else
        {
            currentRotation = Rotation;
        }

        if (smoothMovement && smoothing != false)
        {
            // The smoothed path pulls back along the mover's rotation from the last applied frame,
            // while the unsmoothed path uses currentRotation.
            Vector3 targetPosition = position + currentOffset + -cameraMover.forward * currentDistance;

            currentPosition = Vector3.Lerp(currentPosition, targetPosition, Time.deltaTime * smoothMovementSpeed);
        }
        else
        {
            Vector3 forwardDirecton = Quaternion.Euler(currentRotation) * Vector3.forward;

            currentPosition = position + currentOffset + -forwardDirecton * currentDistance;
        }
    }

    #region Calculate methods

    /// <summary>
    /// CalculateNodes normalizes the node weights, so these sums act as weighted averages of the
    /// node values.
    /// </summary>
    private float Distance
    {
        get
        {
            float dist = 0f;

            for (int i = 0; i < nodes.Length; i++)
            {
                dist += nodes[i].Distance;
            }

            return dist;
        }
    }

    private Vector3 Rotation
    {
        get
        {
            Vector3 rot = Vector3.zero;

            for (int i = 0; i < nodes.Length; i++)
            {
                rot += nodes[i].Rotation;
            }

            // Angles are averaged component by component on top of this object's local rotation:
            // weights 0.75 and 0.25 on (20, 0) and (40, 90) add (25, 22.5).
            return transform.localEulerAngles + rot;
        }
    }

    private Vector3 Offset
    {
        get
        {
            Vector3 off = Vector3.zero;

            for (int i = 0; i < nodes.Length; i++)
            {
                off += nodes[i].Offset;
            }

            return off;
        }
    }

    #endregion

    public void TestTarget(Vector3 position)
    {
        // Fills the current pose without writing it to the mover.
        SetNodePosition(position, false);
    }

    public void ApplyDistanceOffset(float distanceValue)
    {
        // Takes effect through SetNodePosition; with value smoothing on, the distance eases to the
        // new factor.
        m_distanceOffsetFactorTarget = distanceValue;
    }

    public void ResetDistanceOffset()
    {
        m_distanceOffsetFactorTarget = 1f;
    }

    protected override void ActivateChild()
    {
        base.ActivateChild();

        // Clearing the state lets the first framing after activation enter a static shot afresh.
        // If that leaves the camera In on a Tween node, the pose is set directly instead of
        // tweened.
        m_staticState = StaticState.Non;

        SetTarget(false);

        if (m_staticState == StaticState.In)
        {
            if (m_staticNode.ClipType == CameraTweenNode.StaticType.Tween)
            {
                //This is for keeping the position frame perfect for static objects and fast transitions
                cameraMover.position = m_staticPosition;
                cameraMover.eulerAngles = m_staticRotation;
            }
        }
    }

    [ContextMenu("Remove Component")]
    void Remove()
    {

    }

    [ContextMenu("Reset")]
    void Reset()
    {

    }

    /// <summary>
    /// Only Fade nodes enter Going_Out.
    /// </summary>
    private enum StaticState
    {
        Non,
        Going_In,
        In,
        Going_Out
    }
}
