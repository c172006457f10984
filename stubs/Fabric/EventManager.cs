// Plain stand-in for Fabric (the audio engine): EventManager takes posted events and accepts them;
// nothing is played. EventManager.Instance is the one in the scene, if any.
using UnityEngine;

namespace Fabric
{
    public class EventManager : MonoBehaviour
    {
        static EventManager s_instance;

        public static EventManager Instance
        {
            get
            {
                if (s_instance == null) s_instance = FindObjectOfType<EventManager>();
                return s_instance;
            }
        }

        // Accepts the event; there is no sound to play, stop, load or set.
        public bool PostEvent(Event audioEvent, bool sentToPool = false)
        {
            return audioEvent != null;
        }
    }
}
