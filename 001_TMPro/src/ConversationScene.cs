/*
 * Stages a conversation in a chain of fade callbacks, each fade lasting 0.5 seconds. On activation
 * it collects its child actor nodes, fades out, switches to its camera, spawns the actors, fades
 * in, and then registers itself with ActorManager so that actor lookups find them.
 * ConversationFinished reverses this: it unregisters, fades out, despawns the actors, restores the
 * saved camera and the player, calls Completed, and fades back in.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConversationScene : ActionBaseObject {
    public Transform nodesParent;
    public int conversationID;
    public List<CutsceneActorNode> actorNodes;
    public int cameraID;

    protected override void ActivateChild()
    {
        // The list is rebuilt from the child components on every activation, replacing whatever
        // was assigned before.
        actorNodes = new List<CutsceneActorNode>();
        var nodes = GetComponentsInChildren<CutsceneActorNode>();
        for (int i = 0; i < nodes.Length; i++)
        {
            actorNodes.Add(nodes[i]);
        }

        GameManager.CameraEffectsManager.Fade.FadeOutScreen(0.5f, FadeOutActivateDone);

        GameManager.GUIManager.InitCutscene();
    }

    public override bool CanActivate()
    {
        return true;
    }

    void FadeOutActivateDone()
    {
        GameManager.CameraManager.ActivateCamera(cameraID, true);

        for (int i = 0; i < actorNodes.Count; i++)
        {
            // Passing false means a node's autoSpawnAtStart setting does not suppress its spawn.
            actorNodes[i].Spawn(false);
        }
        GameManager.CameraEffectsManager.Fade.FadeInScreen(0.5f, FadeInActivateDone);
    }

    void FadeInActivateDone()
    {
        // Registration waits for the fade-in, so lookups made earlier do not find this scene's
        // actors.
        GameManager.ActorManager.ActivateConversationScene(this);
    }

    void ConversationFinished()
    {
        GameManager.ActorManager.ConversationSceneFinished();
        GameManager.CameraEffectsManager.Fade.FadeOutScreen(0.5f, FadeOutFinishedDone);
    }

    void FadeOutFinishedDone()
    {
        for (int i = 0; i < actorNodes.Count; i++)
        {
            actorNodes[i].DeSpawn();
        }
        GameManager.CameraManager.ActivateSavedCamera();
        GameManager.PlayerManager.ShowPlayer();

        // Completion is signalled while the screen is still faded out, before the fade-in begins.
        Completed();

        GameManager.CameraEffectsManager.Fade.FadeInScreen(0.5f, FadeInFinishedDone);
        GameManager.GUIManager.EndCutscene();
    }

    void FadeInFinishedDone()
    {
    }

    public CutsceneActorNode AddActorNode()
    {
        return FoMUtility.CreateParentedGameObjectWithComponent<CutsceneActorNode>("Actor Node", nodesParent);
    }

    public CutsceneActor GetActor(int characterID)
    {
        for (int i = 0; i < actorNodes.Count; i++)
        {
            if (actorNodes[i].Actor &&
                FoMGUID.IsID(actorNodes[i].DatabaseActor.ID, characterID))
            {
                return actorNodes[i].currentActor;
            }
        }
        return null;
    }

    public CutsceneActor GetActorWithLocalizationID(int localizationID)
    {
        for (int i = 0; i < actorNodes.Count; i++)
        {
            if (actorNodes[i].Actor)
            {
                // The database actor's localization ID is tried first, then the spawned
                // character's own.
                if (FoMGUID.IsID(localizationID, actorNodes[i].DatabaseActor.m_localizationID))
                {
                    return actorNodes[i].currentActor;
                }
                if (FoMGUID.IsID(localizationID, actorNodes[i].currentActor.VisualCharacter.Character.m_localizationID))
                {
                    return actorNodes[i].currentActor;
                }
            }
        }
        return null;
    }

    public override void Terminate()
    {
        base.Terminate();
        // Terminate despawns the actors immediately, with no fades and no camera or player
        // restore.
        for (int i = 0; i < actorNodes.Count; i++)
        {
            actorNodes[i].DeSpawn();
        }
    }
}
