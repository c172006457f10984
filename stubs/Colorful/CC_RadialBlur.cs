// Plain stand-in for Colorful FX (global namespace): the radial blur camera effect. It keeps its
// amount and draws nothing.
using UnityEngine;

public class CC_RadialBlur : MonoBehaviour
{
    public float amount;
}
