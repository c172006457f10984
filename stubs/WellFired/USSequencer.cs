// Plain stand-in for WellFired uSequencer: a timeline that advances with the frames. Play starts
// it (from the beginning if it had ended), each Update (sent by EngineLoop) moves RunningTime on
// by Time.deltaTime, and every USEventBase below the sequencer (active ones, in FireTime order)
// gets FireEvent once its FireTime has passed and ProcessEvent(time since firing) while it lasts.
// At Duration the timeline stops and PlaybackFinished is called once.
// SkipTimelineTo jumps to a time at once: the events it passes over are skipped, not fired, and
// a jump to Duration finishes the timeline there and then.
using System.Linq;
using UnityEngine;

namespace WellFired
{
    public class USSequencer : MonoBehaviour
    {
        public delegate void PlaybackDelegate(USSequencer sequencer);

        public PlaybackDelegate PlaybackFinished;

        [SerializeField]
        private float duration = 10f;

        private float m_runningTime;
        private bool m_playing;
        private bool m_finished;

        public float Duration { get { return duration; } set { duration = value; } }
        public float RunningTime { get { return m_runningTime; } }

        public void Play()
        {
            if (m_finished) Stop();
            m_playing = true;
        }

        public void Pause()
        {
            m_playing = false;
        }

        public void Stop()
        {
            m_playing = false;
            m_finished = false;
            m_runningTime = 0f;
            foreach (USEventBase e in GetComponentsInChildren<USEventBase>(true)) e.m_fired = false;
        }

        public void SkipTimelineTo(float time)
        {
            MoveTo(time, false);
        }

        void Update()
        {
            if (m_playing) MoveTo(m_runningTime + Time.deltaTime, true);
        }

        void MoveTo(float time, bool fire)
        {
            if (m_finished) return;
            m_runningTime = Mathf.Clamp(time, 0f, duration);
            foreach (USEventBase e in GetComponentsInChildren<USEventBase>().OrderBy(e => e.FireTime))
            {
                if (e.m_fired || e.FireTime > m_runningTime)
                {
                    if (fire && e.m_fired && m_runningTime <= e.FireTime + e.Duration) e.ProcessEvent(m_runningTime - e.FireTime);
                    continue;
                }
                e.m_fired = true;
                if (!fire) continue;
                e.FireEvent();
                if (m_runningTime <= e.FireTime + e.Duration) e.ProcessEvent(m_runningTime - e.FireTime);
            }
            if (m_runningTime >= duration)
            {
                m_playing = false;
                m_finished = true;
                if (PlaybackFinished != null) PlaybackFinished(this);
            }
        }
    }

    public abstract class USEventBase : MonoBehaviour
    {
        internal bool m_fired;

        [SerializeField]
        private float firetime;
        // Negative for an event that happens at one instant and has no duration.
        [SerializeField]
        private float duration = -1f;

        public float FireTime { get { return firetime; } set { firetime = value; } }
        public float Duration { get { return duration; } set { duration = value; } }

        public abstract void FireEvent();

        public abstract void ProcessEvent(float runningTime);
    }

    // Watches the timeline's objects in the editor; it does nothing at run time.
    public class USTimelineObserver : MonoBehaviour
    {
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class USequencerFriendlyNameAttribute : System.Attribute
    {
        public USequencerFriendlyNameAttribute(string friendlyName) { this.friendlyName = friendlyName; }
        public string friendlyName { get; private set; }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class USequencerEventAttribute : System.Attribute
    {
        public USequencerEventAttribute(string eventPath) { this.eventPath = eventPath; }
        public string eventPath { get; private set; }
    }
}
