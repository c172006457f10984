using UnityEngine;

/// <summary>
/// Marks an object characters may look at. CharacterVision picks among the points in view at
/// random, weighted by InterestValue.
/// </summary>
public class PointOfInterest : MonoBehaviour
{
    [SerializeField]
    int m_interestValue = 1;

    public int InterestValue
    {
        get { return m_interestValue; }
    }
}
