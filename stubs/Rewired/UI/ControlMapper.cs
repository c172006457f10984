// Plain stand-in for Rewired (input devices): ControlMapper, Rewired's screen for remapping
// controls. Open shows it (isOpen, isFocused); Close hides it and raises ScreenClosedEvent. It
// draws nothing.
using System;
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        public event Action ScreenClosedEvent;

        public bool isOpen { get; private set; }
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
