// Plain stand-in for the Highlighting System: the component that outlines an object (constant or
// flashing). Nothing is drawn here, so turning the outline on or off changes nothing visible.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        public void ConstantOn(Color color)
        {
        }

        public void FlashingOn(Color color1, Color color2, float freq)
        {
        }

        public void Off()
        {
        }
    }
}
