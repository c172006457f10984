/*
 * Routes game audio through Fabric. Callers pass a database ID, which is turned into an AudioEvent
 * asset whose name and audio ID are copied into a Fabric.Event. That event is posted through
 * PostAudioEvent, or for music and stops through a coroutine that posts at end of frame. Every
 * frame LateUpdate places the listener between the current camera and whatever it should focus on,
 * or parks it far off-world when there is no camera. SFX and ambience volumes live on two Fabric
 * group components and music volume on the MusicManager; these three values are saved and
 * restored.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : BaseGameManager
{
    public enum AudioType
    {
        SFX,
        Music,
        Ambience,
        All
    }

    public MusicManager musicManager;
    public Fabric.GroupComponent sfx;
    public Fabric.GroupComponent m_ambiences;

    public Transform listener;
    public bool m_dynamicListener = false;

    //How much the height of the listener should differ from the target
    public float m_listenerHeightOffset = 1f;
    //How often the listener position should be updated
    float m_validateTime = 5f;

    /// <summary>
    /// Lower bound for every volume clamp, so a volume set to 0 is stored as this tiny positive
    /// value rather than zero.
    /// </summary>
    public const float m_minVolume = 0.000000001f;

    //The place to put the audio listener when the game is not loaded
    static readonly Vector3 m_listenerOffWorldPosition = new Vector3(10000, 10000, 10000);

    float m_validateTimer = 0f;

    /// <summary>
    /// The listener object is switched on here and parked off-world in LateInit until
    /// UpdateListenerPosition finds a camera.
    /// </summary>
    public override void PreInit()
    {
        base.PreInit();
        listener.gameObject.SetActive(true);
    }

    public override void InitLoadSettings()
    {
        base.InitLoadSettings();
        // Saved volumes are applied only when settings data exists; otherwise the groups keep
        // their current volumes.
        if (GameManager.SaveGame.HasSettingsData)
        {
            InitLoad(GameManager.SaveGame.SettingsContent.AudioSave);
        }
    }

    public override void LateInit()
    {
        base.LateInit();
        //Move away listener since it may be activated in the scene and does not know it need to be in place
        listener.position = m_listenerOffWorldPosition;
    }

    public override void InitStart()
    {
        base.InitStart();
    }

    public void InitLoad(AudioSave save)
    {
        // A save without content leaves all three volumes unchanged.
        if (save.HasContent)
        {
            SetSFXVolume(save.SFXVolume);
            SetAmbienceVolume(save.AmbienceVolume);
            musicManager.SetMusicVolume(save.MusicVolume);
        }
    }

    void LateUpdate()
    {
        UpdateListenerPosition();
    }

    /// <summary>
    /// During battle the focus is the arena, otherwise the player's target, with the camera's own
    /// transform as a fallback; the listener sits on the line from the camera socket to that focus
    /// at the fraction m_listenerDistance and takes the socket's rotation.
    /// </summary>
    void UpdateListenerPosition()
    {
        var cam = GameManager.CameraManager.CurrentCamera;
        if (cam)
        {
            var camTransform = cam.Socket;
            Transform focus = null;

            if(GameManager.BattleManager.IsBattleActive())
            {
                //Try to follow the arena that is in focus
                if (GameManager.LevelManager.GetArena())
                {
                    focus = GameManager.LevelManager.GetArena().transform;
                }
            }
            else
            {
                //Outside battle, try the player's target
                focus = GameManager.PlayerManager.GetTarget();
            }

            //But if we cant find anything to focus on, just focus on the camera
            if (!focus)
            {
                focus = cam.transform;
            }

            if (focus && camTransform)
            {
                //Get the offset to the target
                var horDist = focus.position - camTransform.position;

                // The offset keeps its vertical part; e.g. socket (0,10,0), focus (0,0,10) and
                // m_listenerDistance 0.5 give offset (0,-10,10) and listener (0,5,5). With the
                // camera fallback, the offset is only the distance from the socket to the camera's
                // transform.
                var listenerPos = camTransform.position + horDist * DatabaseLoader.GlobalAudioSettings.m_listenerDistance;
                listener.position = listenerPos;
                listener.rotation = camTransform.rotation;
            }
        }
        else
        {
            listener.position = m_listenerOffWorldPosition;
        }
    }

    /// <summary>
    /// The asset must not be null; MusicManager's Pause and Continue check this before calling.
    /// </summary>
    public bool PauseMusic(AudioEvent databaseAudio)
    {
        Fabric.Event pauseEvent = new Fabric.Event();
        pauseEvent._eventName = databaseAudio.Name;
        pauseEvent._eventID = databaseAudio.AudioID;

        pauseEvent.EventAction = Fabric.EventAction.PauseSound;
        return PostAudioEvent(pauseEvent, null, true);
    }
    public bool UnPauseMusic(AudioEvent databaseAudio)
    {
        Fabric.Event pauseEvent = new Fabric.Event();
        pauseEvent._eventName = databaseAudio.Name;
        pauseEvent._eventID = databaseAudio.AudioID;

        pauseEvent.EventAction = Fabric.EventAction.ResumeSound;
        return PostAudioEvent(pauseEvent, null, true);
    }

    public bool PlayMusic(AudioEvent databaseAudio)
    {
        if (databaseAudio != null)
        {
            Fabric.Event musicEvent = new Fabric.Event();
            musicEvent._eventName = databaseAudio.Name;
            musicEvent._eventID = databaseAudio.AudioID;
            musicEvent.EventAction = Fabric.EventAction.PlaySound;

            // Posting waits for end of frame, so true only means the event was scheduled, not that
            // Fabric accepted it.
            StartCoroutine(DoPlayMusic(musicEvent));
            return true;
        }
        else
        {
            Debug.LogError("Tried to play music, but databaseAudio was null!");
            return false;
        }
    }

    IEnumerator DoPlayMusic(Fabric.Event audioEvent)
    {
        yield return new WaitForEndOfFrame();
        PostAudioEvent(audioEvent, null);
    }

    /// <summary>
    /// Takes a database ID and loads by the asset's audio ID; unknown IDs do nothing.
    /// </summary>
    public void LoadAudioEvent(int eventID)
    {
        var audioEvent = DatabaseLoader.AudioEvents.GetAsset(eventID);
        if (audioEvent != null)
        {
            LoadAudio(audioEvent.AudioID);
        }
    }

    /// <summary>
    /// Loads or unloads the Fabric banks for an audio ID; the post is skipped silently when no
    /// EventManager instance exists.
    /// </summary>
    void LoadAudio(int id)
    {
        Fabric.Event loadEvent = new Fabric.Event();
        loadEvent._eventID = id;
        loadEvent.EventAction = Fabric.EventAction.LoadMultiBank;

        if (Fabric.EventManager.Instance != null)
        {
            Fabric.EventManager.Instance.PostEvent(loadEvent, false);
        }
    }

    public void UnLoadAudioEvent(int eventID)
    {
        var audioEvent = DatabaseLoader.AudioEvents.GetAsset(eventID);
        if (audioEvent != null)
        {
            UnLoadAudio(audioEvent.AudioID);
        }
    }

    void UnLoadAudio(int id)
    {
        Fabric.Event unloadEvent = new Fabric.Event();
        unloadEvent._eventID = id;
        unloadEvent.EventAction = Fabric.EventAction.UnloadMultiBank;

        if (Fabric.EventManager.Instance != null)
        {
            Fabric.EventManager.Instance.PostEvent(unloadEvent, false);
        }
    }

    /// <summary>
    /// Plays the audio with given ID using the listener as source
    /// </summary>
    public bool PlayAudio(int id)
    {
        return PlayAudio(id, listener.gameObject);
    }

    /// <summary>
    /// Plays the audio with given ID using parent as source
    /// </summary>
    public bool PlayAudio(int id, GameObject parent)
    {
        // The ID is a database ID; the overload below resolves it to the asset's audio ID before
        // posting.
        Fabric.Event audioEvent = new Fabric.Event();
        audioEvent._eventID = id;
        return PlayAudio(audioEvent, parent);
    }

    /// <summary>
    /// Plays the audio with given databaseAudio using the listener as source
    /// </summary>
    public bool PlayAudio(Fabric.Event audioEvent)
    {
        return PlayAudio(audioEvent, listener.gameObject);
    }

    /// <summary>
    /// Plays the audio with given databaseAudio using parent as source
    /// </summary>
    public bool PlayAudio(Fabric.Event audioEvent, GameObject parent)
    {
        // Returns false without posting for an empty ID, -1, or an ID missing from the database.
        // On success the event's database ID is overwritten with the asset's audio ID, so passing
        // the same Fabric.Event again looks up its audio ID, not the original database ID.
        if (FoMGUID.IsEmpty(audioEvent._eventID) == false && audioEvent._eventID != -1)
        {
            AudioEvent databaseAudio = DatabaseLoader.AudioEvents.GetAsset(audioEvent._eventID);
            if (databaseAudio != null)
            {
                audioEvent._eventName = databaseAudio.Name;
                audioEvent._eventID = databaseAudio.AudioID;
                return PostAudioEvent(audioEvent, parent);
            }
        }
        return false;
    }

    /// <summary>
    /// These post the event exactly as given, with no database lookup.
    /// </summary>
    public void PlayAudioEvent(Fabric.Event audioEvent, GameObject parent)
    {
        PostAudioEvent(audioEvent, parent);
    }
    public void PlayAudioEvent(Fabric.Event audioEvent)
    {
        PostAudioEvent(audioEvent, listener.gameObject);
    }

    /// <summary>
    /// Helper function to play audio from given audio ID
    /// Usually the default audio event when loading a level
    /// </summary>
    public bool PostEvent(int audioID)
    {
        // Posted with no parent and no name, by audio ID only.
        var asset = DatabaseLoader.AudioEvents.GetAsset(audioID);
        if (asset != null)
        {
            Fabric.Event audioEvent = new Fabric.Event();
            audioEvent._eventID = asset.AudioID;
            return PostAudioEvent(audioEvent, null);
        }

        return false;
    }

    /// <summary>
    /// Tries to post an event to Fabric
    /// Returns whether the event was posted
    /// </summary>
    bool PostAudioEvent(Fabric.Event audioEvent, GameObject parent, bool queueOnFail = true)
    {
        // The result is whatever Fabric's PostEvent returns; pooling is turned off for these
        // posts.
        audioEvent.parentGameObject = parent;

        if (Fabric.EventManager.Instance.PostEvent(audioEvent, sentToPool: false))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void StopAudio(int id, GameObject parent)
    {
        AudioEvent asset = DatabaseLoader.AudioEvents.GetAsset(id);

        if (asset != null)
        {
            StopAudio(asset, parent);
        }
    }

    public void StopAudio(AudioEvent databaseAudio, GameObject parent)
    {
        if (databaseAudio != null)
        {
            Fabric.Event audioEvent = new Fabric.Event();
            audioEvent._eventName = databaseAudio.Name;
            audioEvent._eventID = databaseAudio.AudioID;

            audioEvent.EventAction = Fabric.EventAction.StopSound;
            StartCoroutine(DoStopAudio(audioEvent, parent));
        }
    }

    /// <summary>
    /// Runs at end of frame like DoPlayMusic; the second PostEvent argument is the pooling flag
    /// named sentToPool in PostAudioEvent, and it is true only when a parent was given.
    /// </summary>
    IEnumerator DoStopAudio(Fabric.Event audioEvent, GameObject parent)
    {
        yield return new WaitForEndOfFrame();
        audioEvent.EventAction = Fabric.EventAction.StopSound;

        Fabric.EventManager.Instance.PostEvent(audioEvent, parent != null);
    }

    public void DoAudioAction(int id, Fabric.EventAction eventAction)
    {
        // Without a parent, the action is attached to this manager's own GameObject, not to the
        // listener as PlayAudio does.
        DoAudioAction(id, eventAction, gameObject);
    }

    public void DoAudioAction(int id, Fabric.EventAction eventAction, GameObject parent)
    {
        AudioEvent asset = DatabaseLoader.AudioEvents.GetAsset(id);

        if (asset != null)
        {
            Fabric.Event audioEvent = new Fabric.Event();
            // The asset's audio ID is posted, not the database ID.
            audioEvent._eventID = asset.AudioID;
            audioEvent.EventAction = eventAction;

            PostAudioEvent(audioEvent, parent);
        }
    }
    
    public void SetSFXVolume(float volume)
    {
        sfx.Volume = Mathf.Clamp(volume, m_minVolume, 1);
    }
    public void SetAmbienceVolume(float volume)
    {
        m_ambiences.Volume = Mathf.Clamp(volume, m_minVolume, 1);
    }

    /// <summary>
    /// Pausing mutes the SFX and ambience groups and hands music to MusicManager, which also only
    /// mutes; sounds keep playing silently until Resume unmutes them.
    /// </summary>
    public void PauseAudio()
    {
        sfx.Mute = true;
        m_ambiences.Mute = true;
        musicManager.PauseMusic();
    }

    public void Resume()
    {
        sfx.Mute = false;
        m_ambiences.Mute = false;
        musicManager.ResumeMusic();
    }

    /// <summary>
    /// Volumes are read back from the groups, so values set through the setters already carry the
    /// m_minVolume floor.
    /// </summary>
    public AudioSave Save()
    {
        return new AudioSave(
            musicManager.musicRoot.Volume,
            sfx.Volume,
            m_ambiences.Volume);
    }

    /// <summary>
    /// Reset stops only the SFX group; ambience and music are left to their own clean-up calls.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        sfx.Stop(true, true, true);
    }

    public void CleanPool()
    {
        sfx.Stop(true, true, false);
    }

    public void CleanAmbient()
    {
        m_ambiences.Stop(true, true, false);
    }
}
