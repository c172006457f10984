using UnityEngine;

public abstract class RailPathReader : MonoBehaviour 
{
    public FoMPathAnimator.EaseType easeType = FoMPathAnimator.EaseType.linear;
    protected FoMPathAnimator.EasingFunction easeFunction;

    /// <summary>
    /// Must run before GetPosition, which calls easeFunction.
    /// </summary>
    public void Init()
    {
        easeFunction = FoMPathAnimator.GetEasingFunction(easeType);
        InitChild();
    }

    public abstract void InitChild();

    // RETURNS POSITION AND ROTATION INSTEAD OF POSITION AND LOOK POSITION
    public abstract void GetPosition(out Vector3 position, out Vector3 rotation, Vector3 target);
}
