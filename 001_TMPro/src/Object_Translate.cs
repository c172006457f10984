/*
 * Moves this object along the chosen axes by the curve value times _multiplier, added to its base
 * local position, with one pass taking _duration seconds.
 */
using UnityEngine;

public class Object_Translate : MonoBehaviour
{

    public bool _loop;
    public float _delay;
    public bool _translateX, _translateY, _translateZ;
    public float _duration = 1.0F;
    public float _multiplier = 1;

    public AnimationCurve _curveX = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public AnimationCurve _curveY = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public AnimationCurve _curveZ = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    private float _time;
    private Vector3 _pos;

    void Start()
    {
        _pos = gameObject.transform.localPosition;
    }

    void Update()
    {
        _time += Time.deltaTime / _duration;

        if (_time < 0.0f)
            return;

        if (_time > 1.0f)
        {
            _time = 0.0f;
            // Rebasing on the current position makes loops add up, so a linear curve with
            // multiplier 1 moves one more unit each pass.
            _pos = transform.localPosition;
            if (!_loop)
                enabled = false;
        }

        Vector3 position = new Vector3(0.0f, 0.0f, 0.0f);
        position.x = _translateX == false ? 0.0f : _curveX.Evaluate(_time) * _multiplier;
        position.y = _translateY == false ? 0.0f : _curveY.Evaluate(_time) * _multiplier;
        position.z = _translateZ == false ? 0.0f : _curveZ.Evaluate(_time) * _multiplier;

        transform.localPosition = _pos + position;
    }

    void OnEnable()
    {
        // _time is normalized, so 0 to 1 is one pass; with _delay 0.5 and _duration 2 it starts at
        // -0.25 and reaches 0 after 0.5 seconds.
        _time = -_delay / _duration;
    }
}
