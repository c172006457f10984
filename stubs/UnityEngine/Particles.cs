// Plain stand-in for the Unity engine: particles and audio (ParticleSystem with the modules
// the scripts use, the legacy ParticleEmitter, AudioSource, AudioClip). Nothing is emitted or
// heard; each keeps what is set, and a playing system counts as playing until it is stopped
// or, when it does not loop, until its duration has passed.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public sealed class ParticleSystem : Component
    {
        bool m_playing, m_paused, m_emitting = true;
        float m_started;

        public float duration = 5f;
        public bool loop = true;
        public bool enableEmission { get { return m_emitting; } set { m_emitting = value; } }

        public bool isPlaying { get { return m_playing && !m_paused && (loop || Time.time - m_started < duration); } }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (!system.isPlaying) system.m_started = Time.time;
                system.m_playing = true; system.m_paused = false;
            }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem system in Systems(withChildren)) { system.m_playing = false; system.m_paused = false; }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem system in Systems(withChildren)) if (system.m_playing) system.m_paused = true; }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

        public struct EmissionModule
        {
            readonly ParticleSystem m_system;
            internal EmissionModule(ParticleSystem system) { m_system = system; }
            public bool enabled { get { return m_system.m_emitting; } set { m_system.m_emitting = value; } }
        }
    }

    // The legacy particle emitter (removed from later Unity versions).
    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;

        // Nothing plays here, so there is nothing to pause.
        public void Pause() { }
    }
}
