/*
 * Plays sounds tied to character animation. Battle-clip sounds come from the StanceAudio of
 * whichever weapon set is passed in. That StanceAudio keeps one ActionAudio per BattleAnimation
 * value and stays in line with the enum after each deserialization. Gesture sounds come from the
 * ActorAudio table given to Init. Both kinds play on this component's GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterAudio : MonoBehaviour
{
    private ActorAudio m_actorAudio;

    [Serializable]
    public class StanceAudio : ISerializationCallbackReceiver
    {
        /// <summary>
        /// Pairs one battle animation with its sound. The action is fixed at construction and only
        /// exposed through a getter, so Validate can rely on it.
        /// </summary>
        [Serializable]
        public class ActionAudio
        {
            [SerializeField]
            private AnimationManager.BattleAnimation action;

            public AudioActivator audio = new AudioActivator();

            public AnimationManager.BattleAnimation Action
            {
                get
                {
                    return action;
                }
            }

            public ActionAudio(AnimationManager.BattleAnimation action)
            {
                this.action = action;
            }
        }

        /// <summary>
        /// NonSerialized, so the flag is lost on save and reload and a deserialized instance starts
        /// with it false.
        /// </summary>
        [NonSerialized]
        public bool open;

        public List<ActionAudio> audios = new List<ActionAudio>();

        /// <summary>
        /// Validating in the constructor gives a new instance an entry for every BattleAnimation
        /// value straight away.
        /// </summary>
        public StanceAudio()
        {
            Validate();
        }

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            Validate();
        }

        /// <summary>
        /// First adds an entry for each enum value that has none, then removes entries whose action
        /// is no longer an enum value, such as one left over after an enum member was removed.
        /// Existing duplicates are kept.
        /// </summary>
        private void Validate()
        {
            AnimationManager.BattleAnimation[] animations = (AnimationManager.BattleAnimation[])Enum.GetValues(typeof(AnimationManager.BattleAnimation));
            for (int i = 0; i < animations.Length; i++)
            {
                bool hasEntry = false;
                for (int j = 0; j < audios.Count; j++)
                {
                    if (animations[i] == audios[j].Action)
                    {
                        hasEntry = true;
                        break;
                    }
                }
                if (!hasEntry)
                {
                    audios.Add(new ActionAudio(animations[i]));
                }
            }
            for (int k = 0; k < audios.Count; k++)
            {
                bool isValid = false;
                for (int l = 0; l < animations.Length; l++)
                {
                    if (audios[k].Action == animations[l])
                    {
                        isValid = true;
                        break;
                    }
                }
                if (!isValid)
                {
                    audios.RemoveAt(k);
                    // RemoveAt shifts the later entries down by one, so the index steps back to
                    // check the entry now at k.
                    k--;
                }
            }
        }

        /// <summary>
        /// Only the first entry for the clip is used. The loop stops there even when that entry has
        /// no audio, so a second entry for the same clip is never played.
        /// </summary>
        public void Play(AnimationManager.BattleAnimation clip, GameObject parent)
        {
            if (audios != null)
            {
                for (int i = 0; i < audios.Count; i++)
                {
                    if (audios[i].Action == clip)
                    {
                        if (audios[i].audio != null)
                        {
                            audios[i].audio.Activate(parent, 1f);
                        }
                        break;
                    }
                }
            }
        }

        public void Load()
        {
            for (int i = 0; i < audios.Count; i++)
            {
                audios[i].audio.Load();
            }
        }

        public void UnLoad()
        {
            for (int i = 0; i < audios.Count; i++)
            {
                audios[i].audio.UnLoad();
            }
        }
    }

    [Serializable]
    public class ActorAudio : EnumDictionary<CutsceneActor.Gestures, AudioActivator>
    {
        public void Play(CutsceneActor.Gestures gesture, GameObject parent)
        {
            this[gesture].Activate(parent, 1f);
        }
    }

    public void Init(ActorAudio actorAudio)
    {
        m_actorAudio = actorAudio;
    }

    /// <summary>
    /// Plays nothing when the weapon set or its weaponAudio is null, so callers do not need to
    /// check either one.
    /// </summary>
    public void PlayAudio(AnimationManager.BattleAnimation clip, CharacterWeaponSets.WeaponSet weaponSet)
    {
        if (weaponSet != null && weaponSet.weaponAudio != null)
        {
            weaponSet.weaponAudio.Play(clip, base.gameObject);
        }
    }

    /// <summary>
    /// Needs Init to have supplied the actor audio table; the gesture is looked up through the
    /// EnumDictionary indexer.
    /// </summary>
    public void PlayAudio(CutsceneActor.Gestures gesture)
    {
        m_actorAudio.Play(gesture, base.gameObject);
    }
}
