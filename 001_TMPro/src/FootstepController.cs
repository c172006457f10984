/*
 * Handles animation-event footsteps for each configured foot: it tags the ground under the foot
 * and checks for liquid within 1 unit. In liquid, only the liquid tags play sound and no decal is
 * left; on dry ground each tag plays sound and spawns a pooled footprint lying on the surface.
 * Start resolves the owning character, falling back to this transform as the reference for
 * footprint orientation.
 */
using DarkTonic.PoolBoss;
using UnityEngine;
using System;

public class FootstepController : MonoBehaviour
{
    [SerializeField]
    FootInfo[] m_feetInfo;
    Transform m_playerTarget;

    public VisualCharacter m_visualCharacter;

    void Start()
    {
        if (!m_visualCharacter)
        {
            m_visualCharacter = FindParentCharacter();
        }

        if (m_visualCharacter)
        {
            m_playerTarget = m_visualCharacter.transform;
        }
        else
        {
            m_playerTarget = transform;
        }
    }

    VisualCharacter FindParentCharacter()
    {
        Transform parent = transform;
        VisualCharacter character = null;
        // Checks up to six ancestors (i from 0 to 5) and stops early at the root.
        for(int i = 0; !character && i <= 5; i++)
        {
            parent = parent.parent;
            if(!parent)
            {
                break;
            }
            character = parent.GetComponent<VisualCharacter>();
        }

        if(character)
        {
            return character;
        }

        return null;
    }

    /// <summary>
    /// An index outside m_feetInfo is ignored.
    /// </summary>
    public void OnFoot(int index)
    {
        if (index >= 0 && index < m_feetInfo.Length)
        {
            m_feetInfo[index].Activate(m_playerTarget, m_visualCharacter);
        }
    }

    [Serializable]
    class FootInfo
    {
        [SerializeField]
        Transform m_foot;
        [SerializeField]
        FootstepDictionary m_footstepInfos;

        public void Activate(Transform playerTarget, VisualCharacter character)
        {
            RaycastHit hit = Ground.GetGroundHit(m_foot.position, 0.1f, 0.5f);
            string[] tags = Ground.GetGroundTags(hit);

            RaycastHit liquidHit = Ground.GetLiquidHit(m_foot.position, 1f);

            float footstepStrength = 1f;

            // In the liquid branch the ground tags are ignored and the liquid sound plays at full
            // strength.
            if (liquidHit.transform != null)
            {
                string[] liquidTags = Ground.GetGroundTags(liquidHit);

                if(liquidTags.Length > 0)
                {
                    float dif = Vector3.Distance(m_foot.position, liquidHit.point);

                    footstepStrength = 1 - Mathf.Clamp01(dif / 1f);
                    
                    ActivateFootstepAudio(liquidTags, character, 1f);
                }
            }
            else
            {
                ActivateFootstepAudio(tags, character, footstepStrength);
                ActivateFootsteps(tags, hit, playerTarget);
            }
        }

        void ActivateFootsteps(string[] tags, RaycastHit hit, Transform playerTarget)
        {
            for (int i = 0; i < tags.Length; i++)
            {
                ActivateFootstep(tags[i], hit, playerTarget);
            }
        }

        void ActivateFootstepAudio(string[] tags, VisualCharacter character, float strength = 1f)
        {
            for (int i = 0; i < tags.Length; i++)
            {
                PlayFootstepAudio(tags[i], character, strength);
            }
        }

        void PlayFootstepAudio(string tag, VisualCharacter character, float strength = 1f)
        {
            AudioActivator audio;
            if (character != null)
            {
                audio = character.Character.m_audioInfo.GetGroundAudio(tag);
                if (audio != null)
                {
                    audio.Activate(character.gameObject, strength, 0f);
                    return;
                }
            }

            audio = DatabaseLoader.GlobalAudioSettings.GetGroundAudio(tag);
            if (audio != null)
            {
                // With no character, a fallback sound plays on the foot's GameObject.
                audio.Activate(character != null ? character.gameObject : m_foot.gameObject, strength, 0f);
            }
        }

        void ActivateFootstep(string tag, RaycastHit hit, Transform playerTarget)
        {
            FootstepInfo info;
            // A tag with no entry or no prefab leaves no footprint.
            if (m_footstepInfos.TryGetValue(tag, out info) && info.footstep)
            {
                info.Init();
                SpawnFootstep(info.footstep, hit, playerTarget);
            }
        }

        void SpawnFootstep(Footstep footstepPrefab, RaycastHit hit, Transform playerTarget)
        {
            Vector3 forward = playerTarget.forward;
            forward.y = 0;
            // Up is the surface normal, and forward is Cross(right, normal), which runs along the
            // surface in the character's facing direction, so footprints lie flat even on slopes.
            Quaternion rot = Quaternion.LookRotation(Vector3.Cross(playerTarget.right, hit.normal), hit.normal);
            Footstep spawn = Instantiator.Instantiate<Footstep>(footstepPrefab.transform, hit.point, rot, true);
        }
    }

    [Serializable]
    class FootstepInfo
    {
        [SerializeField]
        Footstep m_footstepPrefab;

        bool m_init;

        public Footstep footstep
        {
            get
            {
                return m_footstepPrefab;
            }
        }

        /// <summary>
        /// Registers the prefab with a PoolBoss pool in the "FootSteps" category on first use only.
        /// </summary>
        public void Init()
        {
            if (!m_init)
            {
                m_init = true;
                PoolBoss.CreateNewPoolItem(m_footstepPrefab.transform, 1, true, 20, false, "FootSteps", true);
            }
        }
    }

    /// <summary>
    /// Concrete subclass so Unity, which cannot serialize an open generic type, can serialize the
    /// tag-to-footprint map in the inspector.
    /// </summary>
    [Serializable]
    class FootstepDictionary : SerializableDictionary<string, FootstepInfo>
    {
    }
}
