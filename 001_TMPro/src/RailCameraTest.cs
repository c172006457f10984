/*
 * Follows a target along an ordered chain of CameraRails using two states. In OnRail the camera
 * eases toward the point on the current rail's iTween path given by the target's unclamped
 * position along that rail. Leaving either end switches to Middle if a neighbouring rail exists.
 * In Middle the camera eases between the back path's end and the forward path's start, weighted by
 * distance, until the target returns within either rail. The public methods measure the target's
 * progress along the whole chain.
 */
using UnityEngine;

public class RailCameraTest : MonoBehaviour 
{	   
    public CameraRail[] rails;
    
    public Transform    target;
    public Transform    targetMove;
    public Transform    camera;

    public iTweenPath   path;

    int   currentRail;

    int   forwardRail;
    int   backRail;

    State state;
    public enum State 
    {
        OnRail,
        Middle
    }

    float middleStateDistance;

    Vector3 prevCamPosition;
    
	void Start () 
    {
	}
	
	void Update () 
    {
        if (target)
        {
            UpdateRailCameraPosition();
        }
	}

    void UpdateRailCameraPosition()
    {
        switch (state)
        {
            case State.OnRail:
            UpdateOnRailState();
            break;

            case State.Middle:
            UpdateMiddleState();
            break;
        }
    }

    void UpdateMiddleState()
    {
        UpdateMiddlePoint();
    }

    void UpdateOnRailState()
    {
        // At the first rail's start or the last rail's end no branch changes anything, so the
        // camera holds its last position.
        float value = GetRailValue(currentRail);

        if (value <= 1.0f && value >= 0.0f)
        {
            Vector3 railTargetPosition = iTween.PointOnPath(rails[currentRail].path.nodes.ToArray(), value);
            camera.transform.position = Vector3.Lerp(camera.transform.position, railTargetPosition, Time.deltaTime * 5.0f);
        }
        else if (value > 1.0f)
        {
            if (currentRail < rails.Length - 1)
            {
                forwardRail = currentRail + 1;
                backRail    = currentRail;

                state = State.Middle;

                // Gap between the back rail's end point and the forward rail's start point;
                // UpdateMiddlePoint uses it to weight the two path ends.
                middleStateDistance = Vector3.Distance(rails[backRail].GetEndPoint(), rails[forwardRail].GetStartPoint());
            }
        }
        else if (value < 0.0f)
        {
            if (currentRail > 0)
            {
                forwardRail = currentRail;
                backRail    = currentRail - 1;
                
                state = State.Middle;
                
                middleStateDistance = Vector3.Distance(rails[backRail].GetEndPoint(), rails[forwardRail].GetStartPoint());
            }
        }
    }

    void UpdateMiddlePoint()
    {
        float forwardRailValue = GetRailValue(forwardRail);
        float backRailValue    = GetRailValue(backRail);

        // The forward rail is tested first, so if both rails claim the target it goes onto the
        // forward one.
        if (forwardRailValue >= 0.0f)
        {
            currentRail = forwardRail;
            state       = State.OnRail;
        }
        else if (backRailValue <= 1.0f)
        {
            currentRail = backRail;
            state       = State.OnRail;
        }
        else
        {
            float player2Forward = Vector3.Distance(target.transform.position, rails[forwardRail].GetStartPoint());
            float player2Back    = middleStateDistance - player2Forward;

            // With a gap of 10 and the target 3 from the forward start, backFactor is 0.7 and
            // forwardFactor is 0.3, placing the camera 70% of the way toward the forward path.
            // Away from the segment the factors clamp and no longer sum to 1.
            float backFactor    = Mathf.Clamp01(player2Back / middleStateDistance);
            float forwardFactor = Mathf.Clamp01(player2Forward / middleStateDistance);

            // Uses the path ends rather than the rail end points, so the camera bridges from where
            // it left one path to where it joins the next.
            Vector3 forwardPoint = iTween.PointOnPath(rails[forwardRail].path.nodes.ToArray(), 0.0f);
            Vector3 backPoint    = iTween.PointOnPath(rails[backRail].path.nodes.ToArray(), 1.0f);

            Vector3 middlePosition = backPoint * forwardFactor + forwardPoint * backFactor;

            camera.transform.position = Vector3.Lerp(camera.transform.position, middlePosition, Time.deltaTime * 5.0f);
        }
    }

    float GetRailValue(int index)
    {        
        // Same mapping as LinearRail.GetRailValue but without the clamp, because values below 0
        // and above 1 are what trigger Middle.
        Vector3 local        = rails[index].transform.InverseTransformPoint(target.position);
        float   localPostion = (local.z + rails[index].length * 0.5f);
        
        return localPostion / rails[index].length; 
    }

    Vector3 GetPointOnRail(int index)
    {
        return rails[index].transform.position + rails[index].transform.forward * rails[index].transform.InverseTransformPoint(target.position).z;
    }

    float GetRailInfluence(int index)
    {
        CameraRail rail = rails[index];

        // Zero within one rail length of the centre, rising to 1 at two lengths: length 4 and
        // distance 6 give (6-4)/4 = 0.5.
        float distance = Vector3.Distance(target.position, rail.transform.position);
        distance -= rail.length;
        distance = Mathf.Clamp(distance, 0, rail.length);

        return distance / rail.length;
    }

    /// <summary>
    /// With lengths 4 and 6 and the target 2 along the second (nearest-centre) rail, this gives
    /// (4+2)/10 = 0.6.
    /// </summary>
    public float GetNormalPositionOnRails()
    {
        int   closestRail     = GetClosestRail();
        float totalDistance   = GetTotalDistance();
        float distanceToRails = GetDistanceToRail(closestRail);

        return distanceToRails / totalDistance;
    }

    public float GetDistanceOnRail(int index)
    {
        Vector3 local        = rails[index].transform.InverseTransformPoint(target.position);
        float   localPostion = (local.z + rails[index].length * 0.5f);

        return Mathf.Clamp(localPostion, 0.0f, rails[index].length);
    }

    public int GetClosestRail()
    {
        // Compares rail centres rather than segments, and returns -1 when rails is empty.
        float minDistance = float.MaxValue;
        int index         = -1;

        for (int i = 0; i < rails.Length; i++)
        {
            float newDistance = Vector3.Distance(rails[i].transform.position, target.position);

            if (newDistance < minDistance)
            {
                minDistance = newDistance;
                index       = i;
            }
        }

        return index;
    }
    
    public float GetTotalDistance()
    {
        float totalDistance = 0.0f;

        foreach (CameraRail rail in rails)
        {
            totalDistance += rail.length;
        }

        return totalDistance;
    }

    public float GetDistanceToRail(int index)
    {
        float totalDistance = 0.0f;

        for (int i = 0; i < index && index != 0; i++)
        {
            totalDistance += rails[i].length;
        }

        return totalDistance + GetDistanceOnRail(index);
    }

    Vector3 GetClosestPoint(Transform line, float length, Vector3 P, bool segmentClamp)
    {
        // linePos is the rail's back end and `direction` is its forward end. The projection uses
        // only x and z, so height does not shift where the point lands.
        Vector3 linePos         = -line.forward * length* 0.5f + line.position;
        Vector3 direction       = +line.forward * length * 0.5f + line.position;

        // Get heading
        Vector3 heading         = P - linePos;
        Vector3 lineDir         = direction - linePos;
        // end - start

        float magnitudeMax      = lineDir.x * lineDir.x + lineDir.z * lineDir.z;
        float higlightThis      = heading.x * lineDir.x + heading.z * lineDir.z;
        // For length 4 along z with P one unit ahead of the centre, heading.z is 3 and magnitude
        // is 3*4/16 = 0.75, which is the point one unit ahead of the centre.
        float magnitude         = higlightThis / magnitudeMax;

        if (segmentClamp)
        {
            if (magnitude < 0f)
            {
                magnitude = 0f;
            }
            else if (magnitude > 1f) // clamped a long line segment end point
            {
                magnitude = 1f;
            }
        }

        Vector3 closestPoint    = linePos + lineDir * magnitude;

        return closestPoint;
    }

    float GetValue()
    {
        // Picks the rail whose clamped closest point is nearest the target and moves targetMove
        // onto that point. Returns GetDistanceToRail for that rail divided by the total length.
        float   minDistance   = float.MaxValue;
        int     ind           = -1;

        for (int i = 0; i < rails.Length; i++)
        {
            Vector3 closestPoint = GetClosestPoint(rails[i].transform, rails[i].length, target.position, true);
            float   distance     = Vector3.Distance(closestPoint, target.position);
            
            if (distance < minDistance)
            {
                minDistance = distance;
                ind         = i;
            }
        }

        Vector3 cPoint  = GetClosestPoint(rails[ind].transform, rails[ind].length, target.position, true);
        targetMove.position = cPoint;

        float prevDistances = GetDistanceToRail(ind);
        float totalDistance = GetTotalDistance();
        float value = prevDistances / totalDistance;

        return value;
    }

    private Vector3 IntersectionBetweenTwoLines(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
    {
        // Intersects line p1-p2 with line p3-p4 in the x-z plane using the determinant form, with
        // y set to 0; parallel lines make both denominators zero.
        float Pnx = (p1.x * p2.z - p1.z * p2.x) * (p3.x - p4.x) - (p1.x - p2.x) * (p3.x * p4.z - p3.z * p4.x);
        float Pnz = (p1.x * p2.z - p1.z * p2.x) * (p3.z - p4.z) - (p1.z - p2.z) * (p3.x * p4.z - p3.z * p4.x);

        float Pdx = (p1.x - p2.x) * (p3.z - p4.z) - (p1.z - p2.z) * (p3.x - p4.x);
        float Pdz = (p1.x - p2.x) * (p3.z - p4.z) - (p1.z - p2.z) * (p3.x - p4.x);

        return new Vector3(Pnx / Pdx, 0, Pnz / Pdz);
    }
}
