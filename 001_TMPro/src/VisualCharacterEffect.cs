/*
 * Switches a hand-picked set of particle systems, legacy particle emitters and GameObjects on or
 * off together. Deactivate is the exact mirror of Activate. Each array is iterated directly, so
 * all three must be assigned.
 */
using UnityEngine;

public class VisualCharacterEffect : MonoBehaviour {

    public ParticleSystem[] particleSystems;
    public ParticleEmitter[] particleEmitters;
    public GameObject[] toggleObjects;

    public VisualCharacterEffect() { }

    /// <summary>
    /// Play(true) also starts child particle systems, and Stop(true) in Deactivate stops them too.
    /// </summary>
    public void Activate() {
        for(int i = 0; i < particleSystems.Length; ++i) {
            particleSystems[i].Play(true);
        }

        for(int i = 0; i < particleEmitters.Length; ++i) {
            particleEmitters[i].emit = true;
        }

        for(int i = 0; i < toggleObjects.Length; ++i) {
            toggleObjects[i].SetActive(true);
        }
    }

    public void Deactivate() {
        for(int i = 0; i < particleSystems.Length; ++i) {
            particleSystems[i].Stop(true);
        }

        for(int i = 0; i < particleEmitters.Length; ++i) {
            particleEmitters[i].emit = false;
        }

        for(int i = 0; i < toggleObjects.Length; ++i) {
            toggleObjects[i].SetActive(false);
        }
    }
}
