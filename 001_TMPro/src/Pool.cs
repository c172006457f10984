using UnityEngine;

/// <summary>
/// Build a set of fluid waves and then use them on the standard body of water
/// </summary>
public class Pool : FluidVolume
{
    /// <summary>
    /// Create a set of waves based on the FluidVolume wave structure
    /// </summary>
    public override float WaveFunction(Vector3 worldPoint)
    {
        // Sums two waves with amplitude 0.8 along x and 0.2 along z, each 4π (about 12.6 units)
        // long, so the height stays within ±1.
        return Mathf.Sin(worldPoint.x * 0.5f + Time.time) * 0.8f + Mathf.Sin(worldPoint.z * 0.5f + Time.time) * 0.2f;
    }
}
