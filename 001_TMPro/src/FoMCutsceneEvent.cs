/*
 * Base for these sequencer events: it finds its parent cutscene on enable if none is set.
 * FireEvent calls FireFoMEvent only while playing with a GameManager instance; otherwise it calls
 * FireEditorEvent, which does nothing unless overridden.
 */
using WellFired;

[UnityEngine.ExecuteInEditMode]
public abstract class FoMCutsceneEvent : USEventBase
{
    public FoMCutscene cutscene;

    void OnEnable()
    {
        if (!cutscene)
        {
            cutscene = FoMCutscene.FindCutsceneParent(transform);
        }
    }

    public override void FireEvent()
    {
        if (UnityEngine.Application.isPlaying && GameManager.Instance)
        {
            FireFoMEvent();
        }
        else
        {
            FireEditorEvent();
        }
    }

    protected abstract void FireFoMEvent();

    protected virtual void FireEditorEvent()
    {

    }
}
