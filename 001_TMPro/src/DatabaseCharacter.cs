/*
 * Describes one character as a loadable database asset: its animator controller, visual prefabs
 * per VisualType, controller prefab, audio, weapon sets, emote data and UI data. LoadChild and
 * UnLoadChild pass the load or unload down to the actor audio entries, weapon sets, visual prefabs
 * and controller prefab, after the base asset. Nested types hold the cutscene animation
 * availability lists and the per-type prefab table, which falls back to Main.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DatabaseCharacter : BaseAsset
{
    [Serializable]
    public class ActorInfo : ISerializationCallbackReceiver
    {
        public List<CharacterWeaponSets.AnimationInfo> m_gestureAnimations;
        public List<CharacterWeaponSets.AnimationInfo> m_idleAnimations;

        /// <summary>
        /// Init runs here and again after deserialisation, so both animation lists are passed
        /// through InitList for their enum types whether the object was constructed or loaded.
        /// </summary>
        public ActorInfo()
        {
            Init();
        }

        public void OnAfterDeserialize()
        {
            Init();
        }

        public void OnBeforeSerialize() { }

        /// <summary>
        /// The first entry whose type has the same integer value as the gesture decides the result;
        /// an absent gesture reports false.
        /// </summary>
        public bool AnimationExist( CutsceneActor.Gestures animation )
        {
            for ( int i = 0; i < m_gestureAnimations.Count; i++ )
            {
                if ( (int)animation == (int)( m_gestureAnimations[ i ].type ) )
                {
                    return m_gestureAnimations[ i ].exist;
                }
            }

            return false;
        }

        /// <summary>
        /// Same lookup over the idle list, again comparing by integer value.
        /// </summary>
        public bool AnimationExist( CutsceneActor.Idles animation )
        {
            for ( int i = 0; i < m_idleAnimations.Count; i++ )
            {
                if ( (int)animation == (int)m_idleAnimations[ i ].type )
                {
                    return m_idleAnimations[ i ].exist;
                }
            }

            return false;
        }

        void Init()
        {
            CharacterWeaponSets.InitList<CutsceneActor.Gestures>( ref m_gestureAnimations );
            CharacterWeaponSets.InitList<CutsceneActor.Idles>( ref m_idleAnimations );
        }
    }

    [Serializable]
    public class VisualPrefabs : EnumDictionary<VisualType, VisualCharacterPrefab>
    {
        public VisualCharacter GetVisualCharacterPrefab( VisualType type )
        {
            var prefab = this[ type ].Prefab;

            // Any non-Main type without a prefab falls back to Main's prefab; for example, a
            // Critter with no prefab yields the Main prefab. A missing Main prefab is returned as
            // is.
            if ( !prefab && type != VisualType.Main )
            {
                prefab = this[ VisualType.Main ].Prefab;
            }

            return prefab;
        }

        public void Load()
        {
            // Iterates every entry in the table, not just one requested type.
            foreach ( var visual in this )
            {
                visual.Value.Load();
            }
        }

        public void UnLoad()
        {
            foreach ( var visual in this )
            {
                visual.Value.UnLoad();
            }
        }
    }

    [Serializable]
    public class EmoteInfo
    {
        public Material m_faceMaterial;
        public EmoteSystem.EmoteTexturesDictionary m_emoteTextures = new EmoteSystem.EmoteTexturesDictionary();
        /// <summary>
        /// Defaults to texture-based emoting.
        /// </summary>
        public EmoteSystem.Emoting m_emoting = EmoteSystem.Emoting.Texture;
    }

    public enum VisualType
    {
        Main,
        Controller,
        Critter,
        Actor,
        Battle,
        NPC
    }

    public RuntimeAnimatorController actorController;
    public VisualPrefabs m_visuals = new VisualPrefabs();
    public PlayerPrefab controller = new PlayerPrefab();
    public bool m_hasCrystal;
    public bool m_large;
    public PlayerAbilityManager.PlayerAbilityType m_playerAbility;
    public ActorInfo actorInfo = new ActorInfo();
    public CharacterAudio.ActorAudio actorAudio = new CharacterAudio.ActorAudio();
    public CharacterWeaponSets weaponSets = new CharacterWeaponSets();
    public DynamicShadowProjector.ShadowTextureRenderer m_shadowRendererOverride;
    public CharacterAudioInfo m_audioInfo = new CharacterAudioInfo();
    public Sprite m_characterIconOverride;
    public Sprite m_characterPartyIconOverride;
    public EmoteInfo m_emoteInfo = new EmoteInfo();
    public UtilityLocalizationData.CharacterInfoLines m_infoLines = new UtilityLocalizationData.CharacterInfoLines();
    public Color m_nameColour = Color.white;
    public Vector3 m_dialogBubbleOffset = Vector3.zero;
    public AudioActivator m_audioOnAbilityStart = new AudioActivator();
    public AudioActivator m_audioOnAbilityEnd = new AudioActivator();
    public bool m_useShadowRenderer = true;

    public VisualCharacter GetVisualCharacterPrefab( VisualType type )
    {
        return m_visuals.GetVisualCharacterPrefab( type );
    }

    protected override void LoadChild()
    {
        // The base asset loads first, then the actor audio, weapon sets, visuals and controller;
        // UnLoadChild follows the same order.
        base.LoadChild();

        foreach ( var gestureAudio in actorAudio.Values )
        {
            gestureAudio.Load();
        }

        weaponSets.Load();
        m_visuals.Load();
        controller.Load();
    }

    protected override void UnLoadChild()
    {
        base.UnLoadChild();

        foreach ( var gestureAudio in actorAudio.Values )
        {
            gestureAudio.UnLoad();
        }

        weaponSets.UnLoad();
        m_visuals.UnLoad();
        controller.UnLoad();
    }
}
