/*
 * Adjusts music and sound effect volume and mute, and reports on the audio source pool with a
 * voice count label and a scrolling list of allocated voices. Each control reads the current value
 * and writes the widget's result straight back on every GUI pass.
 */
using UnityEngine;

public class DebugMenuAudio : DebugScrollMenu
{
    // Max voices out of how many we have created
    int m_maxPoolVoices = 0;

    public override Rect GetSize()
    {
        return new Rect(50, 50, 400, 800);
    } 

    public override void OnGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Music Volume");
        GameManager.MusicManager.SetMusicVolume(GUILayout.HorizontalSlider(GameManager.MusicManager.musicRoot.Volume, 0.0f, 1.0f));        
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Music Mute");
        GameManager.MusicManager.SetMusicMute(GUILayout.Toggle(GameManager.MusicManager.musicRoot.Mute, string.Empty));
        GUILayout.EndHorizontal();

        GUILayout.Space(10);

        GUILayout.BeginHorizontal();
        GUILayout.Label("SFX Volume");
        GameManager.AudioManager.sfx.Volume = GUILayout.HorizontalSlider(GameManager.AudioManager.sfx.Volume, 0.0f, 1.0f);        
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("SFX Mute");
        GameManager.AudioManager.sfx.Mute = GUILayout.Toggle(GameManager.AudioManager.sfx.Mute, string.Empty);
        GUILayout.EndHorizontal();        

        GUILayout.Space(15);

        int inUse = 0, free = 0;
        Fabric.AudioSourcePool.Instance.GetInfo(ref inUse, ref free);

        // Keeps the highest in-use count seen while this menu object lives; it is never lowered.
        if (inUse > m_maxPoolVoices)
        {
            m_maxPoolVoices = inUse;
        }

        // The total is inUse plus Size(). For example, 3 voices in use, a Size() of 29 and a peak
        // of 3 print Pool: 3/32 (Max Voices: 3).
        GUILayout.Label(string.Format("Pool: {0}/{1} (Max Voices: {2})",inUse,inUse + Fabric.AudioSourcePool.Instance.Size(),m_maxPoolVoices));

        // Creates a menu with the sound manager sound info
        OnScrollGUI();
    }

    protected override void OnScrollGUIContent()
    {
        Fabric.AudioSourcePool.AudioVoice[] voices = Fabric.AudioSourcePool.Instance.GetAllocatedAudioVoices();
        for(int i =0; i < voices.Length; i ++)
        {
            // A voice with no clip prints NON where the clip name would go, still followed by its
            // component's name.
            if (voices[i]._audioSource.clip != null)
            {
                GUILayout.Label("Voice " + i + ": " + voices[i]._audioSource.clip.name + " : " + voices[i]._component.Name);
            }
            else
            {
                GUILayout.Label("Voice " + i + ": NON : " + voices[i]._component.Name);
            }            
        }
    }
}
