/*
 * Starts and stops this object's AudioActivator according to configurable start and end
 * conditions. Playback can start at Init, when the player enters or leaves the trigger collider,
 * or through an explicit Trigger call. It can end when the player enters or leaves, or after a
 * fixed length of time. The state Idle, Playing or Played is saved as a single int. Played is set
 * only by a timed finish with oneShot, and it blocks any further Play.
 */
using UnityEngine;
using System.Collections;

public class ActionAudioObject : ActionBaseObject {

    public enum StartType
    {
        Start,
        Player_Enter,
        Player_Exit,
        Triggered,
    }

    public enum EndType
    {
        Non = 3,
        Player_Enter,
        Player_Exit,
        Triggered,
        Timed,
    }

    private enum State
    {
        Idle,
        Playing,
        Played
    }

    public StartType startType;
    public EndType endType = EndType.Non;

    State state = State.Idle;

    public AudioActivator audioActivator=new AudioActivator();

    public int audioID;

    public bool oneShot;
    public float length = 1.0f;

    float timer = 0;

    protected override void InitChild()
    {
        // On Init, a Start-type source plays from Idle, and a Triggered source restored as Playing
        // is started again.
        if (state == State.Idle && startType == StartType.Start)
        {
            Play();
        }
        else if (state == State.Playing && startType == StartType.Triggered)
        {
            Play();
        }
    }

    public override void Deactivate()
    {
        Stop();
    }

    public override void LoadState()
    {
        int loadedState = GetSavedState();
        // -1 means no saved state exists, so the default Idle is kept.
        if (loadedState != -1)
        {
            state = (State)GetSavedState();
        }
    }
    void OnTriggerEnter(Collider c)
    {
        if (FoMUtility.IsPlayer(c.gameObject))
        {
            if (startType == StartType.Player_Enter)
            {
                Play();
            }
            else if (endType == EndType.Player_Enter)
            {
                Stop();
            }

        }
    }
    void OnTriggerExit(Collider c)
    {
        if (FoMUtility.IsPlayer(c.gameObject))
        {
            if (startType == StartType.Player_Exit)
            {
                Play();
            }
            else if (endType == EndType.Player_Exit)
            {
                Stop();
            }
        }
    }

    void Update()
    {
        if (state == State.Playing && endType == EndType.Timed )
        {
            // timer holds the value of Time.time from DoPlay. For example, a start at 10.0 with a
            // length of 1.0 finishes on the first frame where Time.time is 11.0 or more.
            if (timer + length <= Time.time)
            {
                Finished();
            }
        }
    }

    void Finished()
    {
        Stop();
        if (oneShot)
        {
            // Stop has already saved Idle, so this second save replaces it with Played.
            state = State.Played;
            SaveState();
        }
    }

    public void Trigger(bool force = false)
    {
        // force plays regardless of startType, but Play still refuses once the state is Played.
        if (startType == StartType.Triggered || force)
        {
            Play();
        }
    }

    void Play()
    {
        if (state != State.Played)
        {
            DoPlay();
        }
    }
    /// <summary>
    /// Waits the given number of seconds, then calls DoPlay directly, which skips the Played check
    /// in Play.
    /// </summary>
    IEnumerator DelayPlay(float time)
    {
        yield return new WaitForSeconds(time);
        DoPlay();
    }
    void DoPlay()
    {
        state = State.Playing;
        timer = Time.time;
        SaveState();

        audioActivator.Activate(gameObject);
    }

    void Stop()
    {
        // Stop does nothing unless the state is Playing, so the save and the audio stop happen
        // once per playback.
        if (state == State.Playing)
        {
            state = State.Idle;
            SaveState();

            audioActivator.Stop(gameObject);
        }
    }

    protected override int GetState()
    {
        return (int)state;
    }

    protected override bool GetEnabled()
    {
        return true;
    }
}
