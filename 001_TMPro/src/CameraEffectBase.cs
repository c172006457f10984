/*
 * Drives a timed camera effect whose progress value runs from 0 to 1 and, unless the play is
 * short, back to 0. Subclasses turn that value into visuals in UpdateEffect and switch their
 * component in EffectOn and EffectOff. A PlayEffect overload stores the handlers, duration and
 * start time, sets the state and calls EffectOn. Update then advances value each frame, raising
 * the climax handler on reaching 1 and the finished handler on completing. Ending goes through
 * EndEffect, which tells GameManager.CameraEffectsManager to release its count before EffectOff;
 * SetEffectOn instead holds an effect in the untimed On state until SetEffectOff.
 */
using UnityEngine;

public abstract class CameraEffectBase : MonoBehaviour
{   
    //Delegates
    private CameraEffectsManager.EffectClimax onEffectClimaxEvent = null;
    private CameraEffectsManager.EffectFinished onEffectFinishedEvent = null;

    //Variables
    public float defaultTime;
    /// <summary>
    /// Length in seconds of one phase; a non-short play spends it once going forward and again
    /// coming back.
    /// </summary>
    protected float time;
    /// <summary>
    /// Time.time at which the current phase began; it is restarted when the back phase begins.
    /// </summary>
    private float timer;
    /// <summary>
    /// Progress read by UpdateEffect; it is not clamped, so the last frame of a phase can land
    /// slightly past 0 or 1.
    /// </summary>
    protected float value;
    protected bool m_manualEnd = false;
    /// <summary>
    /// When false, Update ignores the timeline and just calls UpdateEffect every frame, whatever
    /// the state.
    /// </summary>
    protected bool m_isTimed = true;

    protected State state = State.Off;
    protected enum State
    {
        Off,
        Forward,
        Back,
        Short,
        On,
    }

    public bool IsOn
    {
        get
        {
            return state != State.Off;
        }
    }

    //Abstract
    protected abstract void UpdateEffect();
    protected abstract void EffectOn();
    protected abstract void EffectOff();

    //Effect
    public void SetEffectOn()
    {
        state = State.On;
        EffectOn();
    }

    public void SetEffectOff()
    {
        EndEffect();
    }

    public void PlayEffect(float time, CameraEffectsManager.EffectFinished finishedHandler)
    {
        PlayEffect(time, false, null, finishedHandler);
    }

    protected void PlayEffectBack(float time, CameraEffectsManager.EffectFinished finishedHandler)
    {
        PlayEffect(time, finishedHandler);
        // PlayEffect has already run EffectOn and set the timer, so switching to Back makes value
        // start at 1 and fall to 0, ending without a climax.
        state = State.Back;
    }

    protected void PlayEffect(CameraEffectsManager.EffectClimax climaxHandler, CameraEffectsManager.EffectFinished finishedHandler)
    {
        PlayEffect(defaultTime, false, climaxHandler, finishedHandler);
    }

    protected void PlayEffect(bool shortEffect, CameraEffectsManager.EffectClimax climaxHandler, CameraEffectsManager.EffectFinished finishedHandler)
    {
        PlayEffect(defaultTime, shortEffect, climaxHandler, finishedHandler);
    }

    protected void PlayEffect(float time, CameraEffectsManager.EffectClimax climaxHandler, CameraEffectsManager.EffectFinished finishedHandler)
    {
        PlayEffect(time, false, climaxHandler, finishedHandler);
    }

    protected void PlayEffect(float time, bool shortEffect, CameraEffectsManager.EffectClimax climaxHandler, CameraEffectsManager.EffectFinished finishedHandler)
    {
        onEffectClimaxEvent = climaxHandler;
        // Handlers from any earlier play are replaced, not chained.
        onEffectFinishedEvent = finishedHandler;

        this.time = time;
        timer = Time.time;

        state = shortEffect ? State.Short : State.Forward;
        EffectOn();
    }

    //Update
    void Update()
    {
        if(m_isTimed)
        {
            switch (state)
            {
                case State.Forward:
                case State.Short:
                    UpdateForward();
                    break;

                case State.Back:
                    UpdateBack();
                    break;
            }
        }
        else
        {
            UpdateEffect();
        }
    }

    //Evaluate Effect
    private void UpdateBack()
    {
        // For time 2 and 0.5 s elapsed, value is 1 - 0.25 = 0.75.
        value = 1 - (Time.time - timer) / time;
        UpdateEffect();

        //reset
        if (value <= 0)
        {
            FinishEffect();
        }
    }

    private void UpdateForward()
    {
        value = (Time.time - timer) / time;
        UpdateEffect();

        if (value >= 1)
        {
            ClimaxEffect();
        }
    }

    //Effect Events
    private void ClimaxEffect()
    {
        if (onEffectClimaxEvent != null)
        {
            onEffectClimaxEvent();
        }

        // The climax fires first for every play; a short play then finishes, and others restart
        // the timer so the back phase lasts as long as the forward one.
        if (state == State.Short)
        {
            FinishEffect();
        }
        else
        {
            state = State.Back;
            timer = Time.time;
        }
    }

    private void FinishEffect()
    {
        if (onEffectFinishedEvent != null)
        {
            onEffectFinishedEvent();
        }

        //The manual end flag tells the effect that it needs to hang around, even after the effect is done in 2 directions, until someone tells it to end
        if (!m_manualEnd)
        {
            // EndEffect both releases the manager's count and calls EffectOff; the manual branch
            // skips both, so the visual stays up until SetEffectOff.
            EndEffect();
        }
        else
        {

            state = State.Off;
        }
    }

    private void EndEffect()
    {
        state = State.Off;

        GameManager.CameraEffectsManager.FinishEffect();

        EffectOff();
    }
}
