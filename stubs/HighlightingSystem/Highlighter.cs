// Plain stand-in for the Highlighting System: the component that outlines an object. It keeps the
// highlight that was asked for (off, constant or flashing, with its colours) and draws nothing.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        enum Mode { Off, Constant, Flashing }

        Mode mode;
        Color color1, color2;
        float frequency;

        public void ConstantOn(Color color)
        {
            mode = Mode.Constant;
            color1 = color2 = color;
        }

        public void FlashingOn(Color color1, Color color2, float freq)
        {
            mode = Mode.Flashing;
            this.color1 = color1;
            this.color2 = color2;
            frequency = freq;
        }

        public void Off()
        {
            mode = Mode.Off;
        }
    }
}
