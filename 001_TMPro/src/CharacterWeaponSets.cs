/*
 * Stores the animation controllers, idle and transition clips and audio for each weapon type a
 * character can use. It also keeps, per weapon set, lists of which battle and idle animations
 * exist. After construction and after deserialization those lists are brought back in line with
 * their enum types, keeping entries for values still defined, adding missing ones and dropping
 * stale ones. Sets are found by weapon type, added only once per type, and have their audio loaded
 * and unloaded together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class CharacterWeaponSets 
{
    [Serializable]
    public class WeaponSet
    {
        /// <summary>
        /// Not serialized, so it resets on every load. AddNew sets it when a duplicate type is
        /// requested.
        /// </summary>
        [NonSerialized]
        public bool open;

        [SerializeField]
        private BaseWeapon.WeaponType weaponType;
        public BaseWeapon.WeaponType WeaponType
        {
            get
            {
                return weaponType;
            }
        }
        public RuntimeAnimatorController controller;


        public AnimationClip m_idleNormal;
        public AnimationClip m_idleWeak;
        public AnimationClip m_transitionTo;
        public AnimationClip m_transitionFrom;

        public CharacterAudio.StanceAudio weaponAudio = new CharacterAudio.StanceAudio();

        public WeaponSetInfo info = new WeaponSetInfo();

        public WeaponSet(BaseWeapon.WeaponType weaponType)
        {
            this.weaponType = weaponType;
            weaponAudio = new CharacterAudio.StanceAudio();
        }

        /// <summary>
        /// Unity's object bool check means a missing weak clip falls back to the normal idle. Any
        /// other idle type also returns normal.
        /// </summary>
        public AnimationClip GetIdle(AnimationManager.AnimationIdleType currentIdle)
        {
            switch (currentIdle)
            {
                case AnimationManager.AnimationIdleType.Normal:
                    return m_idleNormal;
                case AnimationManager.AnimationIdleType.Weak:
                    if (m_idleWeak)
                    {
                        return m_idleWeak;
                    }
                    return m_idleNormal;
            }
            return m_idleNormal;
        }
    }

    /// <summary>
    /// Keeps two lists of AnimationInfo keyed by enum value, and Init re-syncs them after every
    /// construction and deserialization.
    /// </summary>
    [Serializable]
    public class WeaponSetInfo : ISerializationCallbackReceiver
    {
        [NonSerialized]
        public bool m_open;

        public List<AnimationInfo> actionAnimations;
        public List<AnimationInfo> idleAnimations;

        public WeaponSetInfo()
        {
            Init();
        }

        /// <summary>
        /// Running Init here repairs lists saved before enum values were added or removed, while
        /// keeping each surviving entry's exist flag.
        /// </summary>
        public void OnAfterDeserialize()
        {
            Init();
        }

        public void OnBeforeSerialize()
        {
            
        }

        void Init()
        {
            InitList<AnimationManager.BattleAnimation>(ref actionAnimations);
            InitList<AnimationManager.AnimationIdleType>(ref idleAnimations);
        }

        /// <summary>
        /// Linear search by the enum's int value. It returns false both when the entry is missing
        /// and when it is flagged as absent.
        /// </summary>
        public bool BattleAnimationExist(AnimationManager.BattleAnimation battleAnimation)
        {
            for (int i = 0; i < actionAnimations.Count; i++)
            {
                if( (int)battleAnimation == actionAnimations[i].type)
                {
                    return actionAnimations[i].exist;
                }
            }

            return false;
        }

        public bool IdleAnimationExist(AnimationManager.AnimationIdleType idleAnimation)
        {
            for (int i = 0; i < idleAnimations.Count; i++)
            {
                if ((int)idleAnimation == idleAnimations[i].type)
                {   
                    return idleAnimations[i].exist;
                }
            }

            return false;
        }
    }

    [Serializable]
   public class AnimationInfo
    {
        public int type;
        public bool exist;
        public AnimationInfo(int type)
        {
            this.type = type;
        }
    }

    [NonSerialized]
    public bool open;

    public RuntimeAnimatorController m_transitionNetwork;

    public List<WeaponSet> sets = new List<WeaponSet>();

    public WeaponSet GetWeaponSet(BaseWeapon.WeaponType weaponType)
    {
        for (int i = 0; i < sets.Count; i++)
        {
            if (sets[i].WeaponType == weaponType)
            {
                return sets[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns false and marks the existing set open when the type is already present, so at most
    /// one set exists per weapon type.
    /// </summary>
    public bool AddNew(BaseWeapon.WeaponType newWeaponSet)
    {
        for (int i = 0; i < sets.Count; i++)
        {
            if (newWeaponSet == sets[i].WeaponType)
            {
                sets[i].open = true; 
                return false;
            }
        }

        sets.Add(new WeaponSet(newWeaponSet));
        return true;
    }

    /// <summary>
    /// Out-of-range indices, including negative ones, return false and change nothing.
    /// </summary>
    public bool Remove(int index)
    {
        if (index >=0 && index < sets.Count)
        {
            sets.RemoveAt(index);
            return true;
        }

        return false;
    }

    public void Load()
    {
        for (int i = 0; i < sets.Count; i++)
        {
            sets[i].weaponAudio.Load();
        }
    }

    public void UnLoad()
    {
        for (int i = 0; i < sets.Count; i++)
        {
            sets[i].weaponAudio.UnLoad();
        }
    }

    /// <summary>
    /// First adds an entry for each enum value that is missing, then removes entries with no
    /// matching value. With values {0,1,2} and a list holding types 1 and 5, it adds 0 and 2 and
    /// then removes 5, leaving 1, 0, 2. The (int)(object) unboxing only works for enums whose
    /// underlying type is int.
    /// </summary>
    public static void InitList<T>(ref List<AnimationInfo> list)
    {
        if (list == null)
        {
            list = new List<AnimationInfo>();
        }

        var enumArray = (T[])Enum.GetValues(typeof(T));
        for (int i = 0; i < enumArray.Length; i++)
        {
            bool doesExist = false;
            for (int j = 0; j < list.Count; j++)
            {
                if (list[j].type == (int)(object)enumArray[i])
                {
                    doesExist = true;
                    break;
                }
            }

            if (!doesExist)
            {
                list.Add(new AnimationInfo((int)((object)enumArray[i])));
            }
        }

        for (int j = 0; j < list.Count; j++)
        {
            bool doesExist = false;
            for (int i = 0; i < enumArray.Length; i++)
            {
                if ((int)((object)enumArray[i]) == list[j].type)
                {
                    doesExist = true;
                    break;
                }
            }

            if (!doesExist)
            {
                list.RemoveAt(j);
                // Steps back so the element shifted into slot j is not skipped.
                j--;
            }
        }
    }

    /// <summary>
    /// Throws NotSupportedException when the int matches no defined value of T, rather than
    /// returning an undefined enum.
    /// </summary>
    public static T GetEnum<T>(int enumAsInt)
    {
        Type enumType = typeof(T);
        Enum result = (Enum)Enum.ToObject(enumType, enumAsInt);
        if (!Enum.IsDefined(enumType, result))
        {
            throw new NotSupportedException("Unable to convert value from database to the type: " + enumType.ToString());
        }

        return (T)(object)result;
    }

}
