/*
 * Rotates this object on the chosen axes by the curve value times _multiplier, added to its base
 * local angles, with one pass taking _duration seconds.
 */
using UnityEngine;

public class Object_Rotate : MonoBehaviour
{

    public bool _loop;
    public float _delay;
    public bool _rotateX, _rotateY, _rotateZ;
    public float _duration = 1.0F;
    public float _multiplier = 360;

    public AnimationCurve _curveX = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public AnimationCurve _curveY = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public AnimationCurve _curveZ = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    private float _time;
    private Vector3 _rot;

    void Start()
    {
        _rot = gameObject.transform.localEulerAngles;
    }

    void Update()
    {
        _time += Time.deltaTime / _duration;

        if (_time < 0.0f)
            return;

        if (_time > 1.0f)
        {
            _time = 0.0f;
            // Rebasing on the current angles makes loops add up, so a linear curve with multiplier
            // 360 adds a full turn each pass.
            _rot = transform.localEulerAngles;
            if (!_loop)
                enabled = false;
        }

        Vector3 rotation = new Vector3(0.0f, 0.0f, 0.0f);
        rotation.x = _rotateX == false ? 0.0f : _curveX.Evaluate(_time) * _multiplier;
        rotation.y = _rotateY == false ? 0.0f : _curveY.Evaluate(_time) * _multiplier;
        rotation.z = _rotateZ == false ? 0.0f : _curveZ.Evaluate(_time) * _multiplier;

        transform.localEulerAngles = _rot + rotation;
    }

    void OnEnable()
    {
        // _time is normalized, so 0 to 1 is one pass; with _delay 0.5 and _duration 2 it starts at
        // -0.25 and reaches 0 after 0.5 seconds.
        _time = -_delay / _duration;
    }
}
