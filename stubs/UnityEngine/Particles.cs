// Plain stand-in for the Unity engine: particles and audio (ParticleSystem with the modules
// the scripts use, the legacy ParticleEmitter, AudioSource, AudioClip). Nothing is emitted or
// heard; each keeps what is set, and a playing system or source counts as playing until it is
// stopped or, when it does not loop, until its duration or clip length has passed.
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
        public bool playOnAwake = true;
        public bool enableEmission { get { return m_emitting; } set { m_emitting = value; } }
        public int particleCount { get { return 0; } }
        public float time { get { return isPlaying ? (loop ? Mathf.Repeat(Time.time - m_started, duration) : Time.time - m_started) : 0f; } }

        public bool isPlaying { get { return m_playing && !m_paused && (loop || Time.time - m_started < duration); } }
        public bool isStopped { get { return !isPlaying && !m_paused; } }
        public bool isPaused { get { return m_paused; } }
        public bool isEmitting { get { return isPlaying && m_emitting; } }

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public MainModule main { get { return new MainModule(this); } }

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
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public void Simulate(float t) { }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

        public struct EmissionModule
        {
            readonly ParticleSystem m_system;
            internal EmissionModule(ParticleSystem system) { m_system = system; }
            public bool enabled { get { return m_system.m_emitting; } set { m_system.m_emitting = value; } }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_system;
            internal MainModule(ParticleSystem system) { m_system = system; }
            public float duration { get { return m_system.duration; } set { m_system.duration = value; } }
            public bool loop { get { return m_system.loop; } set { m_system.loop = value; } }
            public bool playOnAwake { get { return m_system.playOnAwake; } set { m_system.playOnAwake = value; } }
        }
    }

    // The legacy particle emitter (removed from later Unity versions).
    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public float minEmission = 50f;
        public float maxEmission = 50f;
        public void ClearParticles() { }
    }

    public sealed class AudioClip : Object
    {
        // The stand-in's own: Unity reads these from the audio data.
        public float length { get; set; }
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 2;
        public int samples { get { return (int)(length * frequency); } }
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_playing, m_paused;
        float m_started;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float time { get { return m_playing ? (Time.time - m_started) * pitch : 0f; } set { m_started = Time.time - value / (pitch == 0f ? 1f : pitch); } }
        public bool isPlaying { get { return m_playing && !m_paused && clip != null && (loop || time < clip.length); } }

        public void Play() { m_playing = true; m_paused = false; m_started = Time.time; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { EngineLoop.After(delay, () => { if (this) Play(); }); }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_playing = false; m_paused = false; }
        public void Pause() { if (m_playing) m_paused = true; }
        public void UnPause() { m_paused = false; }
    }
}
