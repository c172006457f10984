/*
 * Over and over, after a random wait between _minDelay and _maxDelay seconds, enables every
 * Light_Fade and plays every ParticleSystem on this object and its active children.
 */
using UnityEngine;

public class Light_Particle_Trigger : MonoBehaviour {

    public float _minDelay, _maxDelay;

    private float _next;

    // Use this for initialization
    void Start () {
        _next = generate_next();
    }

    private float generate_next()
    {
        // Random.value is between 0 and 1, so with delays of 2 and 6 a value of 0.25 gives 3
        // seconds.
        return Random.value * (_maxDelay - _minDelay) + _minDelay;
    }
	
	// Update is called once per frame
	void Update () {
        _next -= Time.deltaTime;

        if (_next < 0.0f)
        {
            _next = generate_next();
            foreach (Light_Fade light in GetComponentsInChildren<Light_Fade>())
            {
                light.enabled = true;
            }

            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.Play();
            }
        }
	}
}
