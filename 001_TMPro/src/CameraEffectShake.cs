/*
 * Jitters the effect socket's local position by a random offset that shrinks to zero over one
 * short play, then restores the saved position.
 */
using UnityEngine;

public class CameraEffectShake : CameraEffectBase
{
    private Vector3 originalCamPos;
    public float shake_intensity;   
    private float currentIntensity;

    private Transform target;
    
    public void PlayEffect(float time, float intensity, CameraEffectsManager.EffectClimax climaxHandler, CameraEffectsManager.EffectFinished finishedHandler)
    {
        // A shake already running ignores the call, keeping its intensity and handlers; target is
        // set before PlayEffect because EffectOn saves its position.
        if (state == State.Off)
        {
            //Grab the constant effect socket
            target = GameManager.CameraManager.EffectSocket;
            
            //Set Variables
            currentIntensity = intensity;

            //Play
            PlayEffect(time, true, climaxHandler, finishedHandler);
        }
    }

    protected override void UpdateEffect()
    {
        // Skipped while paused, so a zero time scale leaves the socket where it is.
        if (Time.timeScale > 0)
        {
            float decay = 1 - value;
            float x = Random.value * 2 - 1;
            float y = Random.value * 2 - 1;

            // For intensity 0.5 at value 0.4, each axis offset lies within ±0.3.
            x *= currentIntensity * decay;
            y *= currentIntensity * decay;

            // x and y are replaced by the offset rather than added to the saved position; only z
            // is kept.
            target.localPosition = new Vector3(x, y, originalCamPos.z);
        }
    }

    protected override void EffectOn()
    {
        originalCamPos = target.localPosition;
    }

    protected override void EffectOff()
    {
        target.localPosition = originalCamPos;
    }
}
