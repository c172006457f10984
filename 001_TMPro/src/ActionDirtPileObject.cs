/*
 * Only the first activation does anything: it fades the dirt pile out over two seconds and reports
 * completion once the fade ends. Later activations are refused.
 */
using UnityEngine;

public class ActionDirtPileObject : ActionBaseObject
{
    private bool m_opened = false;

    protected override void ActivateChild()
    {
        if (!m_opened)
        {
            m_opened = true;

            FadeOutObject fader = gameObject.AddComponent<FadeOutObject>();
            fader.Init(2f, () => FadeDirtFinished());
        }
    }

    void FadeDirtFinished()
    {
        Completed();
    }

    public override bool CanActivate()
    {
        return !m_opened;
    }
}
