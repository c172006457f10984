/*
 * Base for a charging light with an on/off state that plays a sound on each switch to on and on
 * Activate. Subclasses supply the visuals through On, SetOn and Off.
 */
using UnityEngine;

public abstract class BaseCrystalChargingIndicator : MonoBehaviour
{
    enum State { On, Off }

    State m_state = State.Off;

    public AudioActivator m_turnOnAudio = new AudioActivator();
    public AudioActivator m_setOnAudio = new AudioActivator();
    public AudioActivator m_activateAudio = new AudioActivator();

    public void TurnOn(bool immediate)
    {
        // Repeated TurnOn calls while on do nothing, so refreshing a bar of lights does not replay
        // sounds.
        if (m_state == State.Off)
        {
            m_state = State.On;

            // Immediate switches, as used when restoring saved charges, play the set-on sound and
            // call SetOn, which defaults to On.
            if (immediate)
            {
                m_setOnAudio.Activate(null, 1f, 0f);
                SetOn();
            }
            else
            {
                m_turnOnAudio.Activate(null, 1f, 0f);
                On();
            }
        }
    }

    protected virtual void On()
    {

    }

    protected virtual void SetOn()
    {
        On();
    }

    public void TurnOff()
    {
        // Only an indicator that is on turns off, and no sound is played.
        if (m_state == State.On)
        {
            m_state = State.Off;
            Off();
        }
    }

    protected virtual void Off()
    {

    }

    public virtual void Activate()
    {
        m_activateAudio.Activate(null, 1f, 0f);
    }
}
