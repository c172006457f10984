/*
 * Destroys its GameObject once the ParticleSystem's duration has passed after Start.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleAutodestruct : MonoBehaviour 
{
    // Use this for initialization
    void Start () 
	{
        Destroy(gameObject, GetComponent<ParticleSystem>().duration);

    }
	
}
