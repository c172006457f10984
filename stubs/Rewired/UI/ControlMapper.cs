// Plain stand-in for Rewired (input devices): ControlMapper, Rewired's screen for remapping
// controls. Open shows it (isFocused); Close hides it and raises ScreenClosedEvent. It
// draws nothing.
using System;
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        public event Action ScreenClosedEvent;

        private bool isOpen;

        public bool isFocused { get { return isOpen; } }

        public void Open()
        {
            isOpen = true;
        }

        public void Close(bool save)
        {
            if (!isOpen) return;
            isOpen = false;
            if (ScreenClosedEvent != null) ScreenClosedEvent();
        }
    }
}
