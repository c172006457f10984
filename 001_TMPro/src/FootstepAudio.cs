/*
 * Plays ground-surface sounds when an animation event calls OnFoot with a foot index. It queries
 * the ground under that foot, gets its tags and, for each tag, plays the owning character's
 * override sound or else the global one. Awake resolves the character, from the inspector or the
 * nearest parent, and the GameObject the sounds play on.
 */
using Fabric;
using UnityEngine;

public class FootstepAudio : MonoBehaviour
{
    public Transform[] feet;
    public VisualCharacter m_visualCharacter;
    GameObject m_gameObject;

    void Awake()
    {
        if (!m_visualCharacter)
        {
            m_visualCharacter = FindParentCharacter();
        }

        // Sounds play on the character's GameObject when there is one, otherwise on this one.
        if (m_visualCharacter)
        {
            m_gameObject = m_visualCharacter.gameObject;
        }
        else
        {
            m_gameObject = gameObject;
        }
    }

    VisualCharacter FindParentCharacter()
    {
        return transform.GetComponentInParent<VisualCharacter>();
    }

    /// <summary>
    /// An index outside feet is ignored.
    /// </summary>
    public void OnFoot(int index)
    {
        if (index >= 0 && index < feet.Length)
        {
            OnFootstep(feet[index]);
        }
    }

    void OnFootstep(Transform foot)
    {
        RaycastHit hit = Ground.GetGroundHit(foot.position, 0.1f, 0.5f);
        string[] tags = Ground.GetGroundTags(hit);
        OnFootstepSound(tags, foot);
    }

    void OnFootstepSound(string[] tags, Transform target)
    {
        for (int i = 0; i < tags.Length; i++)
        {
            PlayFootstepAudio(tags[i], target);
        }
    }

    /// <summary>
    /// A character-specific ground sound takes priority; the global table is only a fallback and is
    /// also used when there is no character.
    /// </summary>
    void PlayFootstepAudio(string tag, Transform target)
    {
        AudioActivator audio;
        if (m_visualCharacter != null)
        {
            audio = m_visualCharacter.Character.m_audioInfo.GetGroundAudio(tag);
            if (audio != null)
            {
                audio.Activate(m_gameObject, 1f, 0f);
                return;
            }
        }

        audio = DatabaseLoader.GlobalAudioSettings.GetGroundAudio(tag);
        if (audio != null)
        {
            audio.Activate(m_gameObject, 1f, 0f);
        }
    }
}
