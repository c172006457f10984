/*
 * Turns an EaseType into an easing function. Each function takes start, end and a progress value,
 * reaches start at 0 and end at 1, and bends the path between them according to its type.
 */
using UnityEngine;

/// <summary>
/// Easing for movement along a FoMPath: each ease maps a 0..1 value between a start and an end.
/// </summary>
public static class FoMPathAnimator
{
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeInSine,
        easeOutSine,
        easeInOutSine
    }

    public delegate float EasingFunction(float start, float end, float value);

    public static EasingFunction GetEasingFunction(EaseType easeType)
    {
        switch (easeType)
        {
            case EaseType.easeInQuad: return EaseInQuad;
            case EaseType.easeOutQuad: return EaseOutQuad;
            case EaseType.easeInOutQuad: return EaseInOutQuad;
            case EaseType.easeInCubic: return EaseInCubic;
            case EaseType.easeOutCubic: return EaseOutCubic;
            case EaseType.easeInOutCubic: return EaseInOutCubic;
            case EaseType.easeInSine: return EaseInSine;
            case EaseType.easeOutSine: return EaseOutSine;
            case EaseType.easeInOutSine: return EaseInOutSine;
            // The linear type and any value not listed above both fall back to Linear. Mathf.Lerp
            // clamps value to 0..1; the other eases do not clamp, so they go past the ends for
            // values outside that range.
            default: return Linear;
        }
    }

    static float Linear(float start, float end, float value)
    {
        return Mathf.Lerp(start, end, value);
    }

    static float EaseInQuad(float start, float end, float value)
    {
        return start + (end - start) * value * value;
    }

    static float EaseOutQuad(float start, float end, float value)
    {
        // At value 0.5, -(0.5)(0.5 - 2) = 0.75, so the result is three quarters of the way to end.
        return start - (end - start) * value * (value - 2f);
    }

    static float EaseInOutQuad(float start, float end, float value)
    {
        // Doubling value makes the first half a quad ease-in over half the distance. After
        // value--, the second half mirrors it, and both halves meet at start + 0.5 * (end -
        // start).
        value *= 2f;
        if (value < 1f)
        {
            return start + (end - start) * 0.5f * value * value;
        }
        value--;
        return start - (end - start) * 0.5f * (value * (value - 2f) - 1f);
    }

    static float EaseInCubic(float start, float end, float value)
    {
        return start + (end - start) * value * value * value;
    }

    static float EaseOutCubic(float start, float end, float value)
    {
        // Shifting value to -1..0 makes cube + 1 run from 0 to 1; at 0.5 it gives 0.875.
        value--;
        return start + (end - start) * (value * value * value + 1f);
    }

    static float EaseInOutCubic(float start, float end, float value)
    {
        value *= 2f;
        if (value < 1f)
        {
            return start + (end - start) * 0.5f * value * value * value;
        }
        // Shifting the second half to -1..0 makes cube + 2 run from 1 to 2, so the halved result
        // covers 0.5..1.
        value -= 2f;
        return start + (end - start) * 0.5f * (value * value * value + 2f);
    }

    static float EaseInSine(float start, float end, float value)
    {
        return start + (end - start) * (1f - Mathf.Cos(value * Mathf.PI * 0.5f));
    }

    static float EaseOutSine(float start, float end, float value)
    {
        return start + (end - start) * Mathf.Sin(value * Mathf.PI * 0.5f);
    }

    static float EaseInOutSine(float start, float end, float value)
    {
        return start + (end - start) * 0.5f * (1f - Mathf.Cos(Mathf.PI * value));
    }
}
