using System;
using UnityEngine;

/// <summary>
/// Fades a CanvasGroup's alpha to 1 (FadeIn) or 0 (FadeOut) over the given seconds, starting from
/// its current alpha, and then calls the completion handler. A new fade on the same group replaces
/// the running one, whose handler is then never called.
/// </summary>
public static class CanvasGroupExtensions
{
    public static void FadeIn(this CanvasGroup canvasGroup, float time, Action completeHandler = null)
    {
        Fade(canvasGroup, 1.0f, time, completeHandler);
    }

    public static void FadeOut(this CanvasGroup canvasGroup, float time, Action completeHandler = null)
    {
        Fade(canvasGroup, 0.0f, time, completeHandler);
    }

    private static void Fade(CanvasGroup canvasGroup, float alpha, float time, Action completeHandler)
    {
        CanvasGroupFader fader = canvasGroup.GetComponent<CanvasGroupFader>();
        if (fader == null)
        {
            fader = canvasGroup.gameObject.AddComponent<CanvasGroupFader>();
        }
        fader.Fade(canvasGroup, alpha, time, completeHandler);
    }
}
