/*
 * Plays, stops or hides a particle system on this object or on a child. It also saves whether the
 * system should be looping. ActivateParticle maps each particle type to play or stop calls and
 * sets the activated flag. GetState encodes that flag as -1 when never set, 0 for off and 1 for
 * looping. LoadState turns 1 back into an active object playing in a loop, and 0 into an inactive
 * object.
 */
using UnityEngine;

/**
 * Action object that activates or deactivates a particle system.
 */
public class ActionParticleObject : ActionBaseObject {

    private bool? activated;

    private ParticleSystem particleSystem;
    /// <summary>
    /// Finds the system on first read, so callers can use it before any activation.
    /// </summary>
    public ParticleSystem ParticleSystem {
        get {
            if (!particleSystem) {
                FindParticleSystem();
            }
            return particleSystem;
        }
    }

    /**
     * Activate and play single or looping particle systems.
     */
    public void ActivateParticle(ActionParticle.ParticleType particleType) {
        FindParticleSystem();

        if (particleSystem) {
            // A one-shot (Once) saves as inactive, so a reload does not replay it; only looping
            // playback is restored.
            if (particleType == ActionParticle.ParticleType.Once) {
                // Activate and only play once.
                gameObject.SetActive(true);

                particleSystem.loop = false;
                particleSystem.Play();

                activated = false;
            } else if (particleType == ActionParticle.ParticleType.Continuous) {
                // Activate and play in a loop.
                gameObject.SetActive(true);

                particleSystem.loop = true;
                particleSystem.Play();

                activated = true;
            } else if (particleType == ActionParticle.ParticleType.Stop) {
                particleSystem.Stop();
                activated = false;
            } else if (particleType == ActionParticle.ParticleType.Off) {
                gameObject.SetActive(false);
                particleSystem.Stop();
                activated = false;
            } else if (particleType == ActionParticle.ParticleType.Toggle) {
                // Toggle follows the system's live playing flag rather than the saved one, and
                // switching on always loops.
                if (particleSystem.isPlaying) {
                    particleSystem.Stop();
                    activated = false;
                } else {
                    gameObject.SetActive(true);

                    particleSystem.loop = true;
                    particleSystem.Play();

                    activated = true;
                }
            }
        }

        SaveState();
    }

    /// <summary>
    /// Checks this object before its children, and keeps a system that was already found.
    /// </summary>
    private void FindParticleSystem() {
        if (!particleSystem) {
            particleSystem = GetComponent<ParticleSystem>();
        }
        if (!particleSystem) {
            particleSystem = GetComponentInChildren<ParticleSystem>();
        }
    }

    /**
     * Returns seconds of particle system duration.
     */
    public float GetDuration() {
        // Reads the cached field without searching, so it returns 0 until ActivateParticle,
        // LoadState or the property has found a system.
        if (particleSystem) {
            return particleSystem.duration;
        }

        return 0;
    }

    /**
     * Load particle system state.
     */
    public override void LoadState() {
        int state = GetSavedState();

        if (state != -1) {
            activated = state == 0 ? false : true;

            // A saved 0 also hides the object, even when only Stop was used and the object was
            // left active.
            gameObject.SetActive((bool)activated);

            FindParticleSystem();
            if ((bool)activated && particleSystem) {
                particleSystem.loop = true;
                particleSystem.Play();
            }
        }
    }

    protected override int GetState() {
        if (activated != null) {
            return activated == false ? 0 : 1;
        }

        return -1;
    }
}
