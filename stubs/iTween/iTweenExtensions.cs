// Stand-in for iTween, in the project's modified form: iTweenExtensions, short calls on a
// GameObject that start an iTween tween (iTween's default easing) with a delay or an OnComplete
// message sent to the tweened object.
using UnityEngine;

public static class iTweenExtensions
{
    public static void ScaleTo(this GameObject target, Vector3 scale, float time, float delay)
    {
        iTween.ScaleTo(target, iTween.Hash(iTween.TweenArgument.Scale, scale, iTween.TweenArgument.Time, time, iTween.TweenArgument.Delay, delay));
    }

    public static void ScaleTo(this GameObject target, Vector3 scale, float time, string onComplete)
    {
        iTween.ScaleTo(target, iTween.Hash(iTween.TweenArgument.Scale, scale, iTween.TweenArgument.Time, time, iTween.TweenArgument.OnComplete, onComplete));
    }

    public static void RotateTo(this GameObject target, Vector3 rotation, float time, float delay)
    {
        iTween.RotateTo(target, iTween.Hash(iTween.TweenArgument.Rotation, rotation, iTween.TweenArgument.Time, time, iTween.TweenArgument.Delay, delay));
    }
}
