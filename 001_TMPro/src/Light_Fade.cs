using UnityEngine;

/// <summary>
/// Flashes a light: each time this component is enabled the light jumps to its full intensity and
/// fades to dark over _fadeTime, after which the component disables itself until the next flash.
/// </summary>
[RequireComponent(typeof(Light))]
public class Light_Fade : MonoBehaviour
{
    public float _fadeTime = 1.0f;

    private Light _light;
    private float _maxIntensity;
    private float _time;

    void Awake()
    {
        _light = GetComponent<Light>();
        _maxIntensity = _light.intensity;
        _light.intensity = 0.0f;
    }

    void OnEnable()
    {
        _time = 0.0f;
        if (_light)
        {
            _light.intensity = _maxIntensity;
        }
    }

    void Update()
    {
        _time += Time.deltaTime;

        float t = _fadeTime > 0.0f ? Mathf.Clamp01(_time / _fadeTime) : 1.0f;
        _light.intensity = Mathf.Lerp(_maxIntensity, 0.0f, t);

        if (t >= 1.0f)
        {
            enabled = false;
        }
    }
}
