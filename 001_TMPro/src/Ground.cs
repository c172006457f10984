using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The project's physics layers and the ground and liquid queries built on them: where the ground
/// is under a point, what it is tagged as (for footsteps), and where a liquid surface is.
/// </summary>
public static class Ground
{
    #region Layers

    /// <summary>
    /// Unity's built-in water layer, used by liquid volumes.
    /// </summary>
    public const int LiquidLayer = 4;

    public const int PlayerLayer = 8;

    /// <summary>
    /// Walkable ground (the same layer AlignToGround casts against).
    /// </summary>
    public const int GroundLayer = 9;

    public const int CharacterLayer = 10;

    /// <summary>
    /// Shadow-only geometry; SetLayer leaves objects on it where they are.
    /// </summary>
    public const int ShadowLayer = 11;

    /// <summary>
    /// A mask, as its one caller passes it to Physics.CheckSphere: roofs that block a taller
    /// character.
    /// </summary>
    public const int RoofLayer = 1 << 12;

    public const int PlayerMask = 1 << PlayerLayer;
    public const int GroundMask = 1 << GroundLayer;
    public const int LiquidMask = 1 << LiquidLayer;

    #endregion

    private static List<string> m_tags = new List<string>();

    /// <summary>
    /// Casts down from upOffset above the position, reaching distance below that start, against the
    /// ground layer. A miss gives an empty hit (no collider).
    /// </summary>
    public static RaycastHit GetGroundHit(Vector3 position, float upOffset, float distance)
    {
        RaycastHit hit;
        if (Physics.Raycast(position + Vector3.up * upOffset, Vector3.down, out hit, distance, GroundMask, QueryTriggerInteraction.Ignore))
        {
            return hit;
        }
        return new RaycastHit();
    }

    /// <summary>
    /// The ground point under the position, or the position itself when no ground is found.
    /// </summary>
    public static Vector3 GetGroundPosition(Vector3 position, float upOffset, float distance = 10f)
    {
        RaycastHit hit = GetGroundHit(position, upOffset, distance);
        if (hit.collider != null)
        {
            return hit.point;
        }
        return position;
    }

    /// <summary>
    /// Casts down from offset above the position to the position itself, against liquid volumes
    /// (which are usually triggers). A miss gives an empty hit.
    /// </summary>
    public static RaycastHit GetLiquidHit(Vector3 position, float offset)
    {
        RaycastHit hit;
        if (Physics.Raycast(position + Vector3.up * offset, Vector3.down, out hit, offset, LiquidMask, QueryTriggerInteraction.Collide))
        {
            return hit;
        }
        return new RaycastHit();
    }

    /// <summary>
    /// The tags of the hit object (its MultiTag tags, then its own tag); empty for a miss.
    /// </summary>
    public static string[] GetGroundTags(RaycastHit hit)
    {
        if (hit.collider == null)
        {
            return new string[0];
        }

        m_tags.Clear();
        hit.collider.gameObject.GetTags(m_tags);
        return m_tags.ToArray();
    }
}
