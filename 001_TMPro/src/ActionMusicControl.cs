/*
 * Editor-configured script action that runs one music command on the music manager, chosen by
 * m_musicAction. It then calls EndAction in the same call, so the step never waits for the music.
 */
using UnityEngine;

[ActionAttribute(Action="Audio/Music", Type = ActionAttribute.ActionType.Script)] 
public class ActionMusicControl : ActionBase
{
    public enum MusicAction
    {
        Play_Music,
        Stop_Music,
        Play_Level,
        Play_Battle
    }

    public MusicAction m_musicAction = MusicAction.Play_Music;
    /// <summary>
    /// Read only by Play_Music and Play_Battle; Stop_Music and Play_Level ignore it.
    /// </summary>
    public int m_musicEvent = 0;


    protected override void Activate()
    {
        switch (m_musicAction)
        {
            case MusicAction.Play_Music:
                GameManager.MusicManager.PlayCustomMusic(m_musicEvent);
                break;
            
            case MusicAction.Stop_Music:
                GameManager.MusicManager.StopMusic();
                break;
            
            case MusicAction.Play_Level:
                GameManager.MusicManager.PlayCurrentLevel();
                break;
            
            case MusicAction.Play_Battle:
                GameManager.MusicManager.PlayCustomBattle(m_musicEvent);
                break;
        }

        EndAction();
    }
}
