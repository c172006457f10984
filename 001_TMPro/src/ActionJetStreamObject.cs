/*
 * Runs a timed jet cycle. After TurnOn, a random start delay runs, and then the steam, sound and
 * lethal volume switch between on and off phases. Each phase lasts a fresh random span drawn from
 * its range. Update advances one timer, and NextState chooses the next phase. Every phase change
 * saves the state number, and LoadState re-enters the saved phase with a new random duration.
 */
using UnityEngine;

/**
 * Activates jetstreams.
 */
public class ActionJetStreamObject : ActionBaseObject {
    [SerializeField]
    private DeathVolume m_deathVolume;

    [SerializeField]
    private ParticleSystem m_steam;

    /**
     * Audio that gets activated with gas.
     */
    public AudioActivator m_onAudio = new AudioActivator();

    [SerializeField]
    [MinMaxRange(0, 100)]
    private MinMaxRange m_initialDelay = new MinMaxRange(0,0);
    [SerializeField]
    [MinMaxRange(0, 100)]
    private MinMaxRange m_onTime = new MinMaxRange(3.0f, 3.0f);
    [SerializeField]
    [MinMaxRange(0, 100)]
    private MinMaxRange m_offTime = new MinMaxRange(3.0f, 3.0f);

    /// <summary>
    /// Saved as its int value through GetState, so reordering the members changes what older saves
    /// load as.
    /// </summary>
    enum State {
        InActive,
        Starting,
        On,
        Off
    }
    private State m_state;
    private float m_currentTimer;
    private float m_currentTime;

    /**
     * Turn off jet gas.
     */
    protected override void InitChild() {
        base.InitChild();
        m_deathVolume.Deactivate();
        m_steam.Stop(true);
    }

    /**
     * Turn on jet gas and reset timers.
     */
    public override void TurnOn() {
        SetStartingState();
    }

    /// <summary>
    /// Each phase counts from zero towards its own duration. For example, if a range yields 4.2,
    /// Update switches phase once 4.2 seconds have built up.
    /// </summary>
    private void SetTime(float time) {
        m_currentTime = time;
        m_currentTimer = 0;
    }

    private void Update() {
        // InActive is the only state that halts the count, so the jet stays idle until TurnOn.
        if (m_state != State.InActive) {
            m_currentTimer += Time.deltaTime;
            if(m_currentTimer >= m_currentTime) {
                NextState();
            }
        }
    }

    private void NextState() {
        switch (m_state) {
            case State.Starting:
                SetOnState();
                break;
            case State.On:
                SetOffState();
                break;
            case State.Off:
                SetOnState();
                break;
        }
    }

    private void SetStartingState() {
        m_state = State.Starting;
        SetTime(m_initialDelay.RandomValue);

        SaveState();
    }

    private void SetOffState() {
        m_state = State.Off;

        m_steam.Stop(true);

        m_deathVolume.Deactivate();
        SetTime(m_offTime.RandomValue);

        SaveState();
    }

    private void SetOnState() {
        m_state = State.On;

        m_steam.Play(true);
        m_onAudio.Activate(gameObject);
        m_deathVolume.Activate();


        SetTime(m_onTime.RandomValue);

        SaveState();
    }

    /**
     * Gas jets are turned off.
     */
    public override void TurnOff() {
        // SetOffState stops the steam and the volume and saves Off. The state is then forced to
        // InActive and saved again, so Update stops counting.
        SetOffState();
        m_state = State.InActive;
        SaveState();
    }

    protected override int GetState() {
        return (int)m_state;
    }

    public override void LoadState() {
        int state = GetSavedState();

        // A saved InActive matches no case and only sets the field, so Update leaves the jet idle.
        // A negative value changes nothing.
        if(state >= 0) {
            m_state = (State)state;
            switch(m_state) {
                case State.Starting:
                    SetStartingState();
                    break;

                case State.On:
                    SetOnState();
                    break;

                case State.Off:
                    SetOffState();
                    break;
            }
        }
    }
}
