using UnityEngine;

/// <summary>
/// Tweens a single intensity value between 0 and 1; the value is only stored here, so whatever
/// reads it must poll currentValue.
/// </summary>
public class BattleEffectsManager : MonoBehaviour
{
    public float lightIntensityStart;
    public float lightIntensityEnd = 0.0f;

    public Color skyColorStart;
    public Color skyColorEnd;

    private float currentValue = 1.0f;

    public float lightTime;

    private void Awake()
    {
        currentValue = 1.0f;
    }

    public void LightOn()
    {
        // Duration is lightTime times the remaining distance to 1; at currentValue 0.5 and
        // lightTime 2 that gives 1 second. currentValue of exactly 1 gives zero duration.
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                iTween.TweenArgument.From, currentValue,
                iTween.TweenArgument.To, 1.0f,
                iTween.TweenArgument.Time, (lightTime * (1.0f - currentValue)),
                iTween.TweenArgument.OnUpdate, "SetIntensity"
            )
        );
    }

    public void LightOff()
    {
        // Duration is lightTime times currentValue; at currentValue 0.25 and lightTime 2 that
        // gives 0.5 seconds. currentValue of 0 gives zero duration.
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                iTween.TweenArgument.From, currentValue,
                iTween.TweenArgument.To, 0.0f,
                iTween.TweenArgument.Time, (lightTime * (currentValue)),
                iTween.TweenArgument.OnUpdate, "SetIntensity"
            )
        );
    }

    void SetIntensity(float intensity)
    {
        currentValue = intensity;
    }

    public void Reset()
    {
        // Stops every running tween on this object before resetting, so no pending SetIntensity
        // callback overwrites the new value.
        iTween[] components = GetComponents<iTween>();

        for (int i = 0; i < components.Length; ++i)
        {
            components[i].enabled = false;

            Object.Destroy(components[i]);
        }

        // Reset leaves the value at 0, unlike Awake, which starts it at 1.
        currentValue = 0.0f;
    }
}
