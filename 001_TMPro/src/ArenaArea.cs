using UnityEngine;

//Require the waves have a trigger
[RequireComponent(typeof(BoxCollider))]
public class ArenaArea : MonoBehaviour
{
    /// <summary>
    /// The arena this zone registers with ArenaManager while a player stands inside it.
    /// </summary>
    [SerializeField]
    public ArenaConnection arena;

    // EVENTS tied to this specific arena area zone

    #region BEHAVIOUR_EVENTS

    // UnityEvents
    #region UNITY_EVENTS

    private void Awake()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
        }
    }

    private void OnDestroy()
    {
        if (Application.isEditor && !Application.isPlaying)
        {

        }
    }

    /// <summary>
    /// Any object with FoMPlayerController counts, whichever player it is.
    /// </summary>
    private void OnTriggerEnter(Collider c)
    {
        // if the found component is the player...
        // not careful about which player, we don't care about DLC care, but it has to be
        // a player character nonetheless
        if (c.GetComponent<FoMPlayerController>())
        {
            GameManager.ArenaManager.RegisterConnection(arena);
        }
    }

    // you leave an arena zone, if you were the first to trigger it, that information
    // gets deallocated (no longer have an arena connection) -> this signifies where all characters
    // have left the area
    private void OnTriggerExit(Collider c)
    {
        // if the found component is the player...
        // not careful about which player, we don't care about DLC care, but it has to be
        // a player character nonetheless
        if (c.GetComponent<FoMPlayerController>())
        {
            // The manager clears its arena only if this is still the connection on record, so
            // leaving an older zone will not wipe a newer one.
            GameManager.ArenaManager.UnRegisterConnection(arena);
        }
    }

    #endregion UNITY_EVENTS

    /// <summary>
    /// Remove this component
    /// </summary>
    [ContextMenu("Remove Component")]
    void RemoveComponent()
    {
    }

    #endregion BEHAVIOUR_EVENTS
}
