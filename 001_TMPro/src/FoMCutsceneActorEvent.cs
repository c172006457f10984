/*
 * Base for sequencer events aimed at one actor: on firing it resolves actorNode from the cutscene
 * by actorID if unset, then calls FireActorEvent only when a node exists.
 */
using UnityEngine;
using WellFired;

public abstract class FoMCutsceneActorEvent : FoMCutsceneEvent
{
    public int actorID;
    public CutsceneActorNode actorNode;

    protected override void FireFoMEvent()
    {
        UpdateActor();
        if (actorNode)
        {
            FireActorEvent();
        }
    }

    protected abstract void FireActorEvent();

    public void UpdateActor()
    {
        // The lookup runs only while the node is unset; once assigned, it is kept even if actorID
        // changes.
        if (!actorNode)
            actorNode = cutscene.GetActorNode(actorID);
    }
}
