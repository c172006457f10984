// Plain stand-in for the FluidVolume plug-in (global namespace): a body of water whose surface
// height at a point is WaveFunction, which subclasses override. The base surface is flat (0), and
// nothing floats here since there is no physics.
using UnityEngine;

public class FluidVolume : MonoBehaviour
{
    public virtual float WaveFunction(Vector3 worldPoint)
    {
        return 0f;
    }
}
