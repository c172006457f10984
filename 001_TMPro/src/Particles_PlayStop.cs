/*
 * If Start finds a ParticleSystem on this object, waits _delay seconds, then plays it when only
 * _play is set or stops it when only _stop is set, and otherwise does nothing.
 */
using UnityEngine;
using System.Collections;

public class Particles_PlayStop : MonoBehaviour
{
    private ParticleSystem _particleSystem;

    public float _delay;
    public bool _play, _stop;

    void Start()
    {
        _particleSystem = GetComponent<ParticleSystem>();
        if (_particleSystem != null)
        {
            StartCoroutine(StopPlay());
        }
    }

    IEnumerator StopPlay()
    {
        // Delay
        if (_delay > 0)
        {
            // A delay of zero or less skips the wait and acts in the first frame.
            yield return new WaitForSeconds(_delay);
        }

        if (_particleSystem != null && _play == true && _stop == false)
        {
            _particleSystem.Play();
        }
        else if (_particleSystem != null && _play == false && _stop == true)
        {
            _particleSystem.Stop();
        }
    }
}
