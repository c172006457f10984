using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays stance and gesture sounds on this GameObject for the owning character.
/// </summary>
public class CharacterAudio : MonoBehaviour
{
    private ActorAudio m_actorAudio;

    /// <summary>
    /// Keeps exactly one entry per BattleAnimation value, rebuilt after deserialization so that
    /// enum values added or removed later stay in sync with the saved list.
    /// </summary>
    [Serializable]
    public class StanceAudio : ISerializationCallbackReceiver
    {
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

        [NonSerialized]
        public bool open;

        public List<ActionAudio> audios = new List<ActionAudio>();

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

        private void Validate()
        {
            AnimationManager.BattleAnimation[] array = (AnimationManager.BattleAnimation[])Enum.GetValues(typeof(AnimationManager.BattleAnimation));
            for (int i = 0; i < array.Length; i++)
            {
                bool flag = false;
                for (int j = 0; j < audios.Count; j++)
                {
                    if (array[i] == audios[j].Action)
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    audios.Add(new ActionAudio(array[i]));
                }
            }
            // Entries whose action is no longer an enum value are removed; k is stepped back so
            // the element that shifts into place is not skipped.
            for (int k = 0; k < audios.Count; k++)
            {
                bool flag2 = false;
                for (int l = 0; l < array.Length; l++)
                {
                    if (audios[k].Action == array[l])
                    {
                        flag2 = true;
                        break;
                    }
                }
                if (!flag2)
                {
                    audios.RemoveAt(k);
                    k--;
                }
            }
        }

        /// <summary>
        /// Only the first matching entry plays; a null list or audio is ignored.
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
        /// <summary>
        /// Assumes Init has been called; the gesture key's activator is used without a null check.
        /// </summary>
        public void Play(CutsceneActor.Gestures gesture, GameObject parent)
        {
            this[gesture].Activate(parent, 1f);
        }
    }

    public void Init(ActorAudio actorAudio)
    {
        m_actorAudio = actorAudio;
    }

    public void PlayAudio(AnimationManager.BattleAnimation clip, CharacterWeaponSets.WeaponSet weaponSet)
    {
        // A missing weapon set or weapon audio is silent.
        if (weaponSet != null && weaponSet.weaponAudio != null)
        {
            weaponSet.weaponAudio.Play(clip, base.gameObject);
        }
    }

    public void PlayAudio(CutsceneActor.Gestures gesture)
    {
        m_actorAudio.Play(gesture, base.gameObject);
    }
}
