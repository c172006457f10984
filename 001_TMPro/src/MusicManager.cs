/*
 * Tracks three music slots (main, battle and ambient) as AudioEvent assets and drives them through
 * AudioManager's play, pause, resume and stop calls. PlayMainMenu, PlayLevel and the battle and
 * engage callbacks move a small state machine between Menu, Level and Battle. The m_customLevel
 * and m_customBattle flags keep level defaults from replacing music chosen by PlayCustomMusic or
 * PlayCustomBattle. On levels with m_blendBattleMusic, battle music is not a separate track:
 * Update eases a crossfade parameter on the main track toward the engage level, and BattleStarted
 * pushes it to 1. The battle and engage callbacks expect PlayLevel to have stored level info
 * first.
 */
using UnityEngine;

public class MusicManager : BaseGameManager
{
    enum State
    {
        Non,
        Menu,
        Level,
        Battle,
    }

    State state = State.Non;

    public Fabric.GroupComponent musicRoot;

    bool m_customLevel;
    bool m_customBattle;

    AudioEvent currentMainID;
    AudioEvent currentBattleID;
    AudioEvent currentAmbientID;

    public enum SwitchType
    {
        Explore,
        Battle,
    }

    /// <summary>
    /// Last posted blend value and main track, so UpdateBlendValue posts only when one of them
    /// changes.
    /// </summary>
    float m_previousBlendValue=0f;
    AudioEvent m_previousMainID=null;

    public AudioManager audioManager;

    LevelInfo m_currentLevelInfo;

    float m_currentBlendValue = 0f;

    #region blendData

    Fabric.Event m_timelineEvent;
    Fabric.ParameterData m_timelineParameter;

    void InitTimelineData()
    {
        m_timelineEvent = new Fabric.Event();
        m_timelineEvent.EventAction = Fabric.EventAction.SetParameter;

        //These two will be modified later, but are constant all the time
        m_timelineParameter = new Fabric.ParameterData();
        // The parameter is named by the string's hash code; this one event and parameter object
        // are reused for every crossfade post.
        m_timelineParameter._parameter = "Music_Crossfade".GetHashCode();
        m_timelineEvent._parameter = m_timelineParameter;
    }

    /// <summary>
    /// e.g. two calls with 0.3 on the same track post once; the caches update even with no main
    /// track, so a newly started track gets its first value posted.
    /// </summary>
    void UpdateBlendValue(float value)
    {
        if (currentMainID != null)
        {
            //Only update the event if it has changed
            if (m_previousBlendValue != value || m_previousMainID != currentMainID)
            {

                m_timelineEvent._eventName = currentMainID.Name;
                m_timelineEvent._eventID = currentMainID.AudioID;

                m_timelineParameter._value = value;
                m_timelineEvent._parameter = m_timelineParameter;

                Fabric.EventManager.Instance.PostEvent(m_timelineEvent);
            }
        }

        if (m_previousMainID != currentMainID)
        {
            m_previousMainID = currentMainID;
        }
        if (m_previousBlendValue != value)
        {
            m_previousBlendValue = value;
        }
    }
    #endregion

    /// <summary>
    /// Sends the enum name, Explore or Battle, as the switch value on the current main track.
    /// </summary>
    void SwitchTo(SwitchType type)
    {
        if (currentMainID != null)
        {
            Fabric.Event audioEvent = new Fabric.Event();
            audioEvent._eventName = currentMainID.Name;
            audioEvent._eventID = currentMainID.AudioID;
            audioEvent.EventAction = Fabric.EventAction.SetSwitch;

            audioEvent._parameter = type.ToString();
            Fabric.EventManager.Instance.PostEvent(audioEvent);
        }
        else
        {
            Debug.LogError("Can't SwitchTo() when there is no current music");
        }
    }

    public override void StartManager()
    {
        base.StartManager();
        // Builds the reusable crossfade event that UpdateBlendValue posts.
        InitTimelineData();
    }

    public void SetMusicVolume(float volume)
    {
        musicRoot.Volume = Mathf.Clamp(volume, AudioManager.m_minVolume, 1);
    }

    public void SetMusicMute(bool mute)
    {
        musicRoot.Mute = mute;
    }

    public void PlayMainMenu()
    {
        // Repeat calls while already in the menu do nothing, so the menu track is not restarted.
        if (state != State.Menu)
        {
            state = State.Menu;

            StopAmbient();
            StopMain();
            StopBattle();

            PlayMain(DatabaseLoader.GlobalAudioSettings.defaultMenuMusic);
        }
    }

    /// <summary>
    /// True exactly when PlayLevel would stop a playing main track to replace it with a different
    /// level default.
    /// </summary>
    public bool ShouldWaitForMusicFadeOut(LevelInfo info)
    {
        if (m_customLevel == false)
        {
            var music = DatabaseLoader.AudioEvents.GetAsset(info.defaultMusicID);
            if (music != null)
            {
                if (currentMainID != null)
                {
                    if (!Validate(currentMainID, music))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void PlayLevel(LevelInfo info)
    {
        m_currentLevelInfo = info;

        if (m_customLevel == false)
        {
            //If we are not using custom music i.e level text triggers
            //We update the music based on the level

            var music = DatabaseLoader.AudioEvents.GetAsset(info.defaultMusicID);
            if (music != null)
            {
                if (currentMainID != null)
                {
                    // Validate compares database IDs, so the same track carried across levels
                    // keeps playing without a restart.
                    if (!Validate(currentMainID, music))
                    {
                        Stop(currentMainID);
                        PlayMain(music);
                    }
                }
                else
                {
                    PlayMain(music);
                }
            }
            else
            {
                // The stopped track is cleared from currentMainID.
                StopMain();
            }
        }

        // Ambience follows the same keep-or-replace rule but ignores m_customLevel.
        var ambient = DatabaseLoader.AudioEvents.GetAsset(info.defaultAmbientID);
        if (ambient != null)
        {
            if (currentAmbientID != null)
            {
                if (!Validate(currentAmbientID, ambient))
                {
                    Stop(currentAmbientID);
                    PlayAmbient(ambient);
                }
            }
            else
            {
                PlayAmbient(ambient);
            }
        }
        else
        {
            StopAmbient();
        }


        state = State.Level;
    }

    public void PlayCurrentLevel()
    {
        m_customLevel = false;

        // Falls back to the level manager's current level when no level info is stored yet or
        // Reset cleared it.
        if (m_currentLevelInfo)
        {
            PlayLevel(m_currentLevelInfo);
        }
        else
        {
            PlayLevel(GameManager.LevelManager.currentLevel.info.DatabaseLevel);
        }
    }

    public void PlayCustomBattle(int m_customBattleID)
    {
        m_customBattle = true;

        // Main is paused rather than stopped so BattleEnded can resume it.
        Pause(currentMainID);
        PlayBattle(m_customBattleID);

        state = State.Battle;
    }

    public void PlayCustomMusic(int m_customMusicID)
    {
        m_customLevel = true;
        var music = DatabaseLoader.AudioEvents.GetAsset(m_customMusicID);
        // A missing asset fails Validate, so the current track is stopped and currentMainID
        // becomes null with nothing played.
        if (!Validate(currentMainID, music))
        {
            Stop(currentMainID);
            PlayMain(music);
        }
    }

    public void StopMusic()
    {
        // Setting m_customLevel keeps later PlayLevel calls from restarting the level's default
        // music.
        m_customLevel = true;
        Stop(currentMainID);
        currentMainID = null;
    }

    bool PlayMain(int id)
    {
        var audioEvent = DatabaseLoader.AudioEvents.GetAsset(id);

        return audioEvent != null && PlayMain(audioEvent);
    }

    bool PlayMain(AudioEvent audioEvent)
    {
        currentMainID = audioEvent;

        if (audioEvent != null)
        {
            Play(audioEvent);
            return true;
        }
        return false;
    }

    bool PlayAmbient(AudioEvent audioEvent)
    {
        currentAmbientID = audioEvent;

        if (audioEvent != null)
        {
            // CleanAmbient stops the whole ambience group before the new ambience plays.
            CleanAmbient();
            Play(audioEvent);
            return true;
        }
        return false;
    }


    bool Validate(AudioEvent a1, AudioEvent a2)
    {
        return a1 != null && a2 != null && a1.ID == a2.ID;
    }


    public void BattleStarted()
    {
        if (state != State.Battle)
        {
            if (!m_customBattle)
            {
                // On blending levels the crossfade jumps to 1 at once; Update stops easing while
                // state is Battle.
                if (m_currentLevelInfo.m_blendBattleMusic && !m_customLevel)
                {
                    UpdateBlendValue(1);
                }
                else
                {
                    Pause(currentMainID);
                    PlayBattle(m_currentLevelInfo.defaultBattleID);
                }
            }

            state = State.Battle;
        }
    }

    public void BattleEnded()
    {
        //We want an exceptions for when in combat we blend
        //So we do not stop the music
        if (!m_currentLevelInfo.m_blendBattleMusic || m_customBattle || m_customLevel)
        {
            Continue(currentMainID);
            Stop(currentBattleID);

            m_customBattle = false;
        }

        // On blending levels only the state changes; Update then resumes easing from
        // m_currentBlendValue, which BattleStarted left untouched.
        state = State.Level;
    }

    public void EngageBegun()
    {
        if (state != State.Battle)
        {
            // Only non-blending levels switch to the battle track on engage; blending levels
            // follow the engage level through Update.
            if (!m_customBattle && !m_currentLevelInfo.m_blendBattleMusic)
            {
                Pause(currentMainID);
                PlayBattle(m_currentLevelInfo.defaultBattleID);

                state = State.Battle;
            }
        }
    }

    public void EngageCanceled()
    {
        if (state == State.Battle)
        {
            if (!m_customBattle)
            {
                if (!m_currentLevelInfo.m_blendBattleMusic)
                {
                    // The main track is restarted with a play event, whereas BattleEnded resumes
                    // it.
                    Play(currentMainID);
                    Stop(currentBattleID);

                    state = State.Level;
                }
            }
        }
    }

    void Pause(AudioEvent id)
    {
        if (id != null)
        {
            audioManager.PauseMusic(id);
        }
    }

    void Continue(AudioEvent id)
    {
        if (id != null)
        {
            audioManager.UnPauseMusic(id);
        }
    }

    void PlayBattle(AudioEvent audioEvent)
    {
        if (audioEvent != null)
        {
            // Any previous battle track is stopped before the new one plays.
            Stop(currentBattleID);

            if (audioEvent != null)
            {
                Play(audioEvent);
            }

            currentBattleID = audioEvent;

        }
    }

    void PlayBattle(int id)
    {
        var audioEvent = DatabaseLoader.AudioEvents.GetAsset(id);
        if (audioEvent != null)
        {
            PlayBattle(audioEvent);
        }
    }

    public void StopBattle()
    {
        Stop(currentBattleID);
        currentBattleID = null;
    }

    public void StopMain()
    {
        Stop(currentMainID);
        currentMainID = null;
    }

    public void StopAmbient()
    {
        Stop(currentAmbientID);
        currentAmbientID = null;
    }

    bool Play(AudioEvent audioEvent)
    {
        // The result means AudioManager scheduled the play, which happens at end of frame.
        return audioEvent != null && audioManager.PlayMusic(audioEvent);
    }

    void Stop(AudioEvent audioEvent)
    {
        if (audioEvent != null)
        {
            audioManager.StopAudio(audioEvent,null);
        }
    }

    /// <summary>
    /// Mutes the music group only; tracks keep their play state.
    /// </summary>
    public void PauseMusic()
    {
        musicRoot.Mute = true;
    }

    public void ResumeMusic()
    {
        musicRoot.Mute = false;
    }

    void StopLevel()
    {
        StopMain();
        StopBattle();
    }

    void Update()
    {
        if (m_currentLevelInfo != null &&
            m_currentLevelInfo.m_blendBattleMusic && 
            state == State.Level &&
            !m_customLevel && 
            !m_customBattle)
        {
            var lerpSpeed = DatabaseLoader.GlobalAudioSettings.m_exploreBattleBlendSpeed;

            // e.g. with Time.deltaTime * lerpSpeed = 0.1 and engage level 1, the value goes 0 →
            // 0.1 → 0.19 → 0.271, closing 10% of the gap each frame; Mathf.Lerp clamps t, so a
            // factor of 1 or more jumps straight to the target.
            m_currentBlendValue = Mathf.Lerp(m_currentBlendValue, GameManager.EngageManager.GetHighestNormalizedEngageTime(), Time.deltaTime * lerpSpeed);

            UpdateBlendValue(m_currentBlendValue);
        }
    }

    void CleanAmbient()
    {
        audioManager.CleanAmbient();
    }

    public override void Reset()
    {
        base.Reset();

        // Reset stops the main and battle tracks but not ambience, and clears both custom flags
        // and the stored level.
        state = State.Non;

        StopLevel();
        m_customBattle = false;
        m_customLevel = false;
        m_currentLevelInfo = null;
    }

}
