// Plain stand-in for Fabric (the audio engine): the components of the audio hierarchy (a group
// keeps its volume and mute settings) and the pool of audio voices, which is empty since nothing
// plays.
using UnityEngine;

namespace Fabric
{
    public class Component : MonoBehaviour
    {
        public string Name { get { return name; } }
    }

    public class GroupComponent : Component
    {
        public float Volume { get; set; } = 1f;
        public bool Mute { get; set; }

        // Nothing is playing, so there is nothing to stop.
        public void Stop(bool stopInstances, bool forceStop, bool ignoreFade)
        {
        }
    }

    public class AudioSourcePool
    {
        static readonly AudioSourcePool s_instance = new AudioSourcePool();

        public static AudioSourcePool Instance { get { return s_instance; } }

        public class AudioVoice
        {
            public AudioSource _audioSource;
            public Component _component;
        }

        public void GetInfo(ref int inUse, ref int free)
        {
            inUse = 0;
            free = 0;
        }

        public int Size()
        {
            return 0;
        }

        public AudioVoice[] GetAllocatedAudioVoices()
        {
            return new AudioVoice[0];
        }
    }
}
