/*
 * Creates characters by pairing an actor component with a visual model. The actor comes from a
 * prefab or from a new GameObject, and the visual is instantiated from the database prefab for a
 * visual ID and type. SpawnInternalActor builds the visual, parents it under the actor's socket
 * and calls InitVisual. Visual IDs first pass through GetRealVisualID, which can swap in a party
 * member's visual. A capsule placeholder stands in when no prefab is found or when debug capsule
 * mode is on. Cutscene spawn and despawn notices are forwarded to a PlumpetCharacterManager found
 * in the scene.
 */
using UnityEngine;

public class CharacterSpawnSystem : MonoBehaviour
{
    public static T SpawnActor<T>( T actorPrefab, int visualID, DatabaseCharacter.VisualType type = DatabaseCharacter.VisualType.Main ) where T : BaseActor
    {
        // Spawns at the world origin with no rotation.
        return SpawnActor<T>( actorPrefab, visualID, Vector3.zero, Quaternion.identity, type );
    }

    public static T SpawnActor<T>( T actorPrefab, int visualID, Vector3 position, Quaternion rotation, DatabaseCharacter.VisualType type = DatabaseCharacter.VisualType.Main ) where T : BaseActor
    {
        T temp = GameObject.Instantiate( actorPrefab, position, rotation );

        return SpawnInternalActor<T>( temp, visualID, type );
    }

    /// <summary>
    /// The SpawnActor overloads and the first SpawnGenericActor overload leave shadowActive at its
    /// default of true. A visual is attached only when one was created.
    /// </summary>
    static T SpawnInternalActor<T>( T actor, int visualID, DatabaseCharacter.VisualType type = DatabaseCharacter.VisualType.Main, bool shadowActive = true ) where T : BaseActor
    {
        var visualCharacter = SpawnVisualCharacter( visualID, type, shadowActive );

        if ( visualCharacter != null )
        {
            SetVisualParent<T>( actor, visualCharacter );
        }

        return actor;
    }

    static T SetVisualParent<T>( T actor, VisualCharacter visualCharacter ) where T : BaseActor
    {
        // The visual is parented under the actor's VisualCharacterSocket before InitVisual is
        // called with it.
        FoMUtility.SetParent( visualCharacter.transform, actor.VisualCharacterSocket, false );
        actor.InitVisual( visualCharacter );
        return actor;
    }

    static VisualCharacter SpawnVisualCharacter( int visualID, DatabaseCharacter.VisualType type = DatabaseCharacter.VisualType.Main, bool shadowActive = true )
    {
        var visual = SpawnVisualActor( visualID, type );
        // This lookup goes through GetRealVisualID, like the prefab lookup, so both refer to the
        // same entry.
        var character = DatabaseLoader.VisualCharacters.GetAsset( GetRealVisualID( visualID ) );
        if ( visual )
        {
            // InitCreation receives the database entry and the shadow flag before Init runs.
            visual.InitCreation( character, shadowActive );
            visual.Init();

            return visual;
        }

        return null;
    }

    public static T SpawnGenericActor<T>( int visualID, DatabaseCharacter.VisualType type = DatabaseCharacter.VisualType.Main ) where T : BaseActor
    {
        // The actor is created without a visual here; the requested type is attached below.
        T temp = new GameObject( typeof( T ).ToString() ).AddComponent<T>();

        return SpawnInternalActor<T>( temp, visualID, type );
    }

    public static T SpawnGenericActor<T>( int visualID, Vector3 position, Quaternion rotation, DatabaseCharacter.VisualType type = DatabaseCharacter.VisualType.Main, bool shadowActive = true ) where T : BaseActor
    {
        // Unlike the other SpawnGenericActor overload, this one places the new actor and passes
        // shadowActive through.
        T temp = new GameObject( typeof( T ).ToString() ).AddComponent<T>();
        temp.transform.position = position;
        temp.transform.rotation = rotation;

        return SpawnInternalActor( temp, visualID, type, shadowActive );
    }

    public static VisualCharacter SpawnVisualActor( int visualID, Vector3 position, Quaternion rotation, DatabaseCharacter.VisualType type = DatabaseCharacter.VisualType.Main )
    {
        VisualCharacter temp = SpawnVisualActor( visualID, type );
        if ( temp )
        {
            temp.transform.position = position;
            temp.transform.rotation = rotation;

            return temp;
        }

        return null;
    }

    public static VisualCharacter SpawnVisualActor( int visualID, DatabaseCharacter.VisualType type = DatabaseCharacter.VisualType.Main )
    {
        // Debug capsule mode skips the database entirely.
        if ( DebugManager.m_capsulesOnly )
        {
            return CreateDefaultVisualCharacter();
        }

        var visualPrefab = GetVisualCharacterPrefab( visualID, type );
        if ( visualPrefab )
        {
            VisualCharacter temp = GameObject.Instantiate( visualPrefab );

            return temp;
        }


        // When there is no prefab for the ID and type, the capsule is returned as well, so callers
        // get a placeholder rather than nothing.
        return CreateDefaultVisualCharacter();
    }

    private static VisualCharacter GetVisualCharacterPrefab( int characterID, DatabaseCharacter.VisualType type = DatabaseCharacter.VisualType.Main )
    {
        var realID = GetRealVisualID( characterID );

        // An empty ID after remapping means no database lookup and a null prefab.
        if ( FoMGUID.IsEmpty( realID ) == false )
        {
            var visualData = DatabaseLoader.VisualCharacters.GetAsset( realID );
            if ( visualData )
            {
                return visualData.GetVisualCharacterPrefab( type );
            }
        }

        return null;
    }

    public static int GetRealVisualID( int visualID )
    {
        // Without a GameManager instance, the ID is returned unchanged. Otherwise, the first party
        // member whose character's visualActor matches visualID supplies its own GetVisualActorID
        // instead.
        if ( GameManager.Instance )
        {
            var party = GameManager.PartyManager.GetEntireParty();
            for ( int i = 0; i < party.Count; i++ )
            {
                if ( FoMGUID.IsID( party[ i ].character.visualActor, visualID ) )
                {
                    return party[ i ].GetVisualActorID();
                }
            }
        }

        return visualID;
    }

    static VisualCharacter CreateDefaultVisualCharacter()
    {
        // The root carries the Animator and the VisualCharacter. The capsule primitive is a child
        // raised by 1 unit, so its base sits near the root.
        GameObject capsule = new GameObject( "CreatedVisual" );
        capsule.AddComponent<Animator>();
        VisualCharacter visual = capsule.AddComponent<VisualCharacter>();
        GameObject prim = GameObject.CreatePrimitive( PrimitiveType.Capsule );
        prim.transform.parent = capsule.transform;
        prim.transform.localPosition = new Vector3( 0, 1.0f, 0 );

        return visual;
    }

    public static WeaponView SpawnWeapon( DatabaseSocketWeapon weapon )
    {
        // Returns null when no weapon prefab is set.
        if ( weapon.m_weaponPrefab.Prefab != null )
        {
            WeaponView view = GameObject.Instantiate( weapon.m_weaponPrefab.Prefab ) as WeaponView;
            return view;
        }

        return null;
    }

    public static void CutsceneActorSpawned( CutsceneActor spawnedActor )
    {
        // The manager is looked up in the scene on each call; if none exists, the notice is
        // dropped.
        var pcm = GameObject.FindObjectOfType<PlumpetCharacterManager>();

        if ( pcm )
        {
            pcm.CutsceneActorSpawned( spawnedActor );
        }
    }

    public static void CutsceneActorDeSpawned( CutsceneActor spawnedActor )
    {
        var pcm = GameObject.FindObjectOfType<PlumpetCharacterManager>();

        if ( pcm )
        {
            pcm.CutsceneActorDeSpawned( spawnedActor );
        }
    }
}
