/*
 * Holds one editor preview camera's type, Camera and Animation, and can pose the animation at its
 * clip's first frame.
 */
using UnityEngine;

public class BattleEditorCamera : MonoBehaviour 
{
    [HideInInspector]
    public BattleCameraManager.Type cameraType;
    [HideInInspector]
    public Camera camera;
    [HideInInspector]
    public Animation animation;

    public void SetAtStart()
    {
        // Enabled at full weight with time zero, then sampled, so the first-frame pose applies
        // without playing.
        AnimationState state = animation[animation.clip.name];
        state.enabled = true;
        state.weight = 1.0f;
        state.normalizedTime = 0.0f;
        animation.Sample();
    }
}
