/*
 * Holds per-character ground audio as a list of tag-to-AudioActivator pairs and returns the
 * activator for a surface tag by scanning those pairs in order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class CharacterAudioInfo
{
    [NonSerialized, HideInInspector]
    public bool m_groundOpen = false;
    [NonSerialized, HideInInspector]
    public bool m_liquidOpen = false;
    public List<GroundAudioTag> m_groundAudio = new List<GroundAudioTag>();

    public AudioActivator GetGroundAudio(string tag )
    {
        // Linear scan where the first entry whose tag matches wins; null means no entry matched.
        for ( int i = 0; i < m_groundAudio.Count; i++ )
        {
            if( m_groundAudio[i].IsTag( tag ) )
            {
                return m_groundAudio[ i ].m_audio;
            }
        }

        return null;
    }
}

[Serializable]
public class GroundAudioTag
{
    public string m_tag;
    public AudioActivator m_audio = new AudioActivator();

    public bool IsTag( string tag )
    {
        return m_tag.Equals( tag, StringComparison.CurrentCultureIgnoreCase );
    }
}
