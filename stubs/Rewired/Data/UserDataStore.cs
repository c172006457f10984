// Plain stand-in for Rewired (input devices): the base of a store that saves and loads the
// players' input settings. ReInput.userDataStore is the one in the scene, if any. Nothing calls
// Save or Load here; a store does it itself.
using UnityEngine;

namespace Rewired.Data
{
    public abstract class UserDataStore : MonoBehaviour
    {
        public virtual void Save()
        {
        }

        public virtual void Load()
        {
        }
    }
}
