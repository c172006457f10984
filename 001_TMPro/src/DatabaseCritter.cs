/*
 * Describes the asset record for a critter. It holds IDs for a visual character and a player
 * character, plus prefab, sound, defeat-spawn and catch-reward data. LoadChild and UnLoadChild run
 * the base step first, then load or unload each of these parts in the same order, skipping a
 * character whose lookup yields nothing.
 */
using UnityEngine;

public class DatabaseCritter : BaseAsset {
    public int           visualActor;
    public int           characterID;

    public CritterPrefab resourcePrefab = new CritterPrefab();
    public AudioActivator m_aggroSound = new AudioActivator();
    public AudioActivator m_wanderSound = new AudioActivator();
    public GameObjectPrefab m_spawnOnDefeat = new GameObjectPrefab();
    public LootDropData m_catchCritterReward = new LootDropData();

    /// <summary>
    /// Looks the asset up through DatabaseLoader on every access.
    /// </summary>
    public DatabaseCharacter VisualActor {
        get { return DatabaseLoader.VisualCharacters.GetAsset(visualActor); }
    }
    public BaseCharacter Character {
        get { return DatabaseLoader.PlayerCharacters.GetAsset(characterID); }
    }
    protected override void LoadChild() {
        base.LoadChild();

        resourcePrefab.Load();
        if (VisualActor) {
            VisualActor.Load();
        }
        if (Character) {
            Character.Load();
        }
        m_aggroSound.Load();
        m_wanderSound.Load();
        m_spawnOnDefeat.Load();
        m_catchCritterReward.Load();
    }

    protected override void UnLoadChild() {
        base.UnLoadChild();

        resourcePrefab.UnLoad();
        if (VisualActor) {
            VisualActor.UnLoad();
        }
        if (Character) {
            Character.UnLoad();
        }
        m_aggroSound.UnLoad();
        m_wanderSound.UnLoad();
        m_spawnOnDefeat.UnLoad();
        m_catchCritterReward.UnLoad();
    }
}
