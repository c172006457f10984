/*
 * Marks a scene position where a CutsceneActor is spawned. The visual is chosen by node type: a
 * fixed database actor, the party member in a given slot, or the player's current visual. Spawn is
 * guarded by m_hasSpawned, and DeSpawn destroys the actor and clears the flag so the node can
 * spawn again. StartEdit and EndEdit manage a separate preview model. Update pushes amoveSpeed to
 * the spawned actor's animator every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class CutsceneActorNode : ActorNode {

    public enum NodeType
    {
        CutsceneActor,
        PartyMember,
        CurrentPlayer
    }

    public int actorID;

    public bool autoSpawnAtStart = true;

    [SerializeField]
    CutsceneActor spawnedActor;
    [SerializeField]
    VisualCharacter m_editActor;

    /// <summary>
    /// This is the party slot index, used only for PartyMember nodes.
    /// </summary>
    public int m_slot=-1;

    public float amoveSpeed;
    bool m_hasSpawned = false;
    public bool m_disableShadow = false;
    public NodeType m_nodeType=NodeType.CutsceneActor;

    public CutsceneActor currentActor
    {
        get { return spawnedActor; }
    }

    public DatabaseActor DatabaseActor
    {
        // This is looked up from DatabaseLoader on every access, not cached.
        get { return DatabaseLoader.CutsceneActors.GetAsset(actorID); }
    }

    public int GetVisualActorId(int slot)
    {
        if (m_nodeType == NodeType.PartyMember)
        {
            List<GameCharacter> orderedParty = GameManager.PartyManager.GetOrderedMainParty();
            // If the slot is out of range or the character is missing, the method falls through
            // and returns 0.
            if (slot >= 0 && slot < orderedParty.Count)
            {
                GameCharacter gameCharacter = orderedParty[slot];
                if (gameCharacter != null && gameCharacter.character != null)
                {
                  return  gameCharacter.character.visualActor;
                }
            }
        }
        else if (m_nodeType == NodeType.CutsceneActor)
        {
            // The asset is recorded with the MemoryManager before its visual ID is used.
            GameManager.MemoryManager.RecordObject(DatabaseActor);
            return DatabaseActor.visualActor;
        }
        else if (m_nodeType == NodeType.CurrentPlayer)
        {
            return GameManager.PlayerManager.m_currentVisualCharacter.ID;
        }
        return 0;
    }

    public void Spawn(bool startOfCutscene=false)
    {
        // At the start of a cutscene, nodes with autoSpawnAtStart off are skipped. A later
        // Spawn(false) still spawns them.
        if (startOfCutscene && !autoSpawnAtStart)
        {
            return;
        }
        if (!m_hasSpawned)
        {
            if (spawnedActor)
            {
                // An actor left from an earlier spawn, for example a serialized one, is removed
                // before a new one is made.
                DeSpawn();
            }

            int visualId = GetVisualActorId(m_slot);

            // A PartyMember whose visual ID is not in the VisualCharacters database is not
            // spawned. m_hasSpawned still becomes true, and the callbacks below still run with the
            // current spawnedActor.
            if (!(m_nodeType == NodeType.PartyMember && !DatabaseLoader.VisualCharacters.ContainsID(visualId)))
            {
                bool showShadow = true;
                spawnedActor = CharacterSpawnSystem.SpawnGenericActor<CutsceneActor>(visualId, transform.position, transform.rotation, DatabaseCharacter.VisualType.Actor, showShadow);
                spawnedActor.transform.parent = transform;

                if (m_nodeType != NodeType.PartyMember)
                {
                    // Other node types are named after the database actor, while party members
                    // take their character's name.
                    spawnedActor.name = DatabaseActor.Name;
                }
                else
                {
                    spawnedActor.name = spawnedActor.VisualCharacter.Character.Name;
                }
            }
            ActorSpawned(spawnedActor);
            CharacterSpawnSystem.CutsceneActorSpawned(spawnedActor);
            m_hasSpawned = true;
        }
    }

    public void StartEdit()
    {
        m_editActor = CharacterSpawnSystem.SpawnVisualActor(DatabaseActor.visualActor, transform.position, transform.rotation, DatabaseCharacter.VisualType.Actor);
        m_editActor.transform.parent = transform;
    }

    public void EndEdit()
    {
        if (m_editActor)
        {
            // DestroyImmediate is used because Destroy is not allowed outside play mode, where
            // editing happens.
            DestroyImmediate(m_editActor.gameObject);
        }
    }


    public override void DeSpawn()
    {
        base.DeSpawn();
        if (spawnedActor)
        {
            CharacterSpawnSystem.CutsceneActorDeSpawned(spawnedActor);
            Destroy(spawnedActor.gameObject);
        }
        // These are reset even when no actor existed, so Spawn can run again.
        spawnedActor = null;
        m_hasSpawned = false;
    }

    public void Update()
    {
        // Both are checked because the node may not have spawned yet, or its actor may have been
        // destroyed.
        if (currentActor != null && currentActor.VisualCharacter != null)
        {
            currentActor.VisualCharacter.CharacterAnimators.
                SetMoveSpeed(amoveSpeed);
        }
    }


}
