/*
 * Property attribute holding min and max floats, stored exactly as given.
 */
using UnityEngine;

public class MinMaxSliderAttribute : PropertyAttribute
{
    public readonly float min;
    public readonly float max;

    public MinMaxSliderAttribute(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}
