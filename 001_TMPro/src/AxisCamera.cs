/*
 * Each update while active, places the camera mover a fixed distance back along its own forward
 * axis from a focus point, facing this transform's local Euler angles plus an extra rotation. With
 * a target, the focus point is the bounds' closest position to the look position plus a target
 * offset; without one, it is the bounds' own position. Movement either lerps toward the
 * destination by frame time times speed, or jumps straight there. Tween nodes can be weighted by
 * inverse distance to a position, and their distances and rotations can be summed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Axis Camera. assumes some sort of 
/// Distance of 0 is KOS (Kings eye)
/// rotation (0,90,0) should show you the South positon if ther eis a target.
/// be careful with the rotations because 90 degrees should not happen
/// </summary>
public class AxisCamera : TargetCamera 
{
    public float distance = 5.0f;
    public Vector3 rotation;
    public Vector3 offsetTarget = Vector3.zero;
    public Vector3 offsetDestination = Vector3.zero;

    public CameraBounds bounds;

    public bool lerp;
    public float speed;

    public List<CameraTweenNode> tweenNodes;

    protected override void UpdateChild()
    {       
        if(Active)
        {
            SetTarget(lerp);
        }
    }

    void SetTarget(bool lerp)
    {
        if(target)
        {
            // The shifted look position is passed through the bounds, so the camera follows only
            // as far as the bounds allow.
            Vector3 position = bounds.GetClosestPosition(LookPosition + offsetTarget);
        
            Target(position, lerp);
        }
        else
        {
            // With no target, lerp is forced off, so the camera snaps to the bounds' position
            // instead of gliding.
            Target(bounds.transform.position, false);
        }
    }

    public void Target(Vector3 position, bool lerp)
    {
        ValidateTargetMover();

        //if we dont have a target position then the camera shouldnt be atacthed to one.
        cameraMover.eulerAngles = GetTargetRotation();
        
        // The rotation is set first because the destination below is built from
        // cameraMover.forward. For example, focus (0,0,0), forward (0,0,1) and distance 5 give
        // (0,0,-5) before offsetDestination is added.
        float currentDistance = GetDistance();

        if(lerp)
        {
            Vector3 destination = position + offsetDestination + -cameraMover.forward * currentDistance;
        
            // The lerp factor is deltaTime times speed. At speed 5 and 60 fps, the camera covers
            // about 8% of the remaining gap each frame. A factor above 1 is clamped by
            // Vector3.Lerp, so the camera lands on the destination. A speed of 0 leaves it where
            // it is.
            cameraMover.position = Vector3.Lerp(cameraMover.position, destination, Time.deltaTime * speed);
        }
        else
        {
            cameraMover.position = position + offsetDestination + -cameraMover.forward * currentDistance;
        }
    }

    /// <summary>
    /// Runs only with more than two nodes. Each node gets a weight in inverse proportion to its
    /// distance from the node's edge, and the weights are then normalized to sum to 1. Edge
    /// distances of 2, 4 and 8 give min 2, raw weights 1, 0.5 and 0.25, sum 1.75, and final weights
    /// of about 0.571, 0.286 and 0.143.
    /// </summary>
    void CalculateNodes(Vector3 position)
    {
        if(tweenNodes.Count > 2)
        {
            float min = float.MaxValue;

            //calculate the distances
            for(int i = 0; i < tweenNodes.Count; i++)
            {
                tweenNodes[i].calcDistance = Vector3.Distance(position, tweenNodes[i].transform.position) - tweenNodes[i].Radius;
                // Negative values mean the position is inside the node's radius; clamping them to
                // 0 lets the check below catch that case.
                tweenNodes[i].calcDistance = Mathf.Clamp(tweenNodes[i].calcDistance, 0.0f, float.MaxValue);

                //means we are within a node.
                if(tweenNodes[i].calcDistance <= 0.0f)
                {
                    //set all else to 0
                    for(int k = 0; k < tweenNodes.Count; k++)
                    {
                        tweenNodes[k].weight = 0.0f;
                    }

                    //set as 1
                    tweenNodes[i].weight = 1.0f;

                    // Being inside a node gives that node all the weight, and the weighting is
                    // skipped.
                    return;
                }

                //store the min
                if(tweenNodes[i].calcDistance < min)
                {
                    min = tweenNodes[i].calcDistance;
                }
            }

            float sum = 0.0f;

            for(int i = 0; i < tweenNodes.Count; i++)
            {
                // min is above zero here, because any zero distance returned earlier, so no
                // division by zero occurs.
                tweenNodes[i].weight = min / tweenNodes[i].calcDistance;
                sum += tweenNodes[i].weight;
            }

            for(int i = 0; i < tweenNodes.Count; i++)
            {
                tweenNodes[i].weight = tweenNodes[i].weight / sum;
            }        
        }
    }

    Vector3 GetTargetRotation()
    {
        return transform.localEulerAngles + rotation;
    }

    float GetDistance()
    {
        return distance;
    }

    float GetTweenDistance()
    {
        float distance = 0.0f;

        for(int i = 0; i < tweenNodes.Count; i++)
        {
            distance += tweenNodes[i].Distance;
        }

        return distance;
    }

    /// <summary>
    /// Adds each node's Rotation and then this transform's local Euler angles, the same base that
    /// GetTargetRotation uses.
    /// </summary>
    Vector3 GetTweenRotation()
    {
        Vector3 rotation = Vector3.zero;

        for(int i = 0; i < tweenNodes.Count; i++)
        {
            rotation += tweenNodes[i].Rotation;
        }

        return transform.localEulerAngles + rotation;
    }

    public void TestTarget(Vector3 position)
    {
        Target(position, false);
    }

    protected override void ActivateChild()
    {
        base.ActivateChild();

        ValidateTargetMover();

        // The local angles are seeded from rotation. The Target call below then overwrites them
        // with world angles, and the camera snaps without lerp, so activation does not glide in.
        cameraMover.localEulerAngles = rotation;

        SetTarget(false);
    }

    [ContextMenu("Remove Component")]
    void Remove()
    {
    }

    [ContextMenu("Reset")]
    void Reset()
    {
    }
}
