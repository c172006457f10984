using UnityEngine;

/// <summary>
/// Runs in the editor too, so weights update live while nodes are moved in the scene.
/// </summary>
[ExecuteInEditMode]
public class TweenNodeTester : MonoBehaviour
{
    public Transform target;
    public CameraTweenNode[] nodes;
    public Mode mode;
    public enum Mode
    {
        Dynamic,
        Two_Closest,
        Three_Closest,
    }

    void Update()
    {
        if(!target)
        {
            return;
        }

        // Both modes need at least two nodes; fewer leaves the weights untouched.
        if(nodes.Length < 2)
        {
            return;
        }

        //Dynamic
        if (mode == Mode.Dynamic)
        {
            // The largest distance is tracked but not used by the weighting below.
            float max = 0f;
            float min = float.MaxValue;

            for (int i = 0; i < nodes.Length; i++)
            {
                //find distance
                nodes[i].calcDistance = Vector3.Distance(target.position, nodes[i].transform.position);

                //If we are completly on top of the node, set its wieght = 1 and call it a day
                if (nodes[i].calcDistance <= 0)
                {
                    //we are directly on the node and can early out

                    //clear old and set weight
                    for (int n = 0; n < nodes.Length; n++)
                    {
                        nodes[n].weight = 0f;
                    }

                    //this is our node to use
                    nodes[i].weight = 1f;
                    return;
                }

                if (nodes[i].calcDistance > max)
                {
                    max = nodes[i].calcDistance;
                }

                if (nodes[i].calcDistance < min)
                {
                    min = nodes[i].calcDistance;
                }
            }

            float fullWeight = 0f;
            //find a weight that is like a percent
            for (int i = 0; i < nodes.Length; i++)
            {
                //closer nodes are higher percent
                nodes[i].weight = min / nodes[i].calcDistance;
                //find to total weight for all nodes
                fullWeight += nodes[i].weight;
            }

            //reweight things so it all works out
            for (int i = 0; i < nodes.Length; i++)
            {
                // Normalised so the weights sum to 1; for distances 1 and 2, raw 1 and 0.5 become
                // 0.67 and 0.33.
                nodes[i].weight = nodes[i].weight / fullWeight;
            }
        }

        //2 Closest
        else if ( mode == Mode.Two_Closest )
        {
            float closest = float.MaxValue;
            int closestIndex = -1;
            float secondClosest = float.MaxValue;
            int secondClosestIndex = -1;
            for (int i = 0; i < nodes.Length; i++)
            {
                //find distance
                nodes[i].calcDistance = Vector3.Distance(target.position, nodes[i].transform.position);

                // Keeps the two smallest distances in one pass; a new closest pushes the old one
                // to second place.
                if (nodes[i].calcDistance < secondClosest)
                {
                    if (nodes[i].calcDistance < closest)
                    {
                        if (closestIndex != -1)
                        {
                            secondClosestIndex = closestIndex;
                            secondClosest = closest;
                        }
                        closest = nodes[i].calcDistance;
                        closestIndex = i;
                    }
                    else
                    {
                        secondClosest = nodes[i].calcDistance;
                        secondClosestIndex = i;
                    }
                }
            }

            //clear old and set weight
            for (int n = 0; n < nodes.Length; n++)
            {
                nodes[n].weight = 0f;
            }

            float combdist = nodes[closestIndex].calcDistance + nodes[secondClosestIndex].calcDistance;
            // Each node is weighted by the other node's distance over the pair's sum, so for distances 1
            // and 3 the weights are 0.75 and 0.25.
            nodes[closestIndex].weight = nodes[secondClosestIndex].calcDistance / combdist;
            nodes[secondClosestIndex].weight = nodes[closestIndex].calcDistance / combdist;

        }
    }
}
