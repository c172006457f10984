using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WellFired;

/// <summary>
/// Scripted scene that spawns its actor nodes, plays a uSequencer timeline and reports Completed
/// when it ends or is skipped.
/// </summary>
public class FoMCutscene : ActionBaseObject
{
    public enum State
    {
        Non,
        Editing,
        Playing,
        Paused,
    }

    [SerializeField]
    State state = State.Non;
    public State CurrentState { get { return state; } }

    public USSequencer sequence;
    public List<CutsceneActorNode> actorNodes;
    public Transform nodesParent;
    public Transform camerasParent;
    public int cameraID;

    /// <summary>
    /// Counts nested dialog pauses; the timeline resumes only when every pause has been matched by
    /// a resume.
    /// </summary>
    int m_pauseRequests = 0;
    public bool m_skippable = false;
    public bool m_skipNext = false;
    /// <summary>
    /// Static so a skip chosen in one cutscene carries into the next cutscene that begins, which
    /// then jumps straight to its end.
    /// </summary>
    static bool m_skip = false;

    protected override void AwakeChild()
    {
        base.AwakeChild();

        // A scene saved while in edit mode is taken out of it so the actor nodes leave their edit
        // state before play.
        if (state == State.Editing)
            EndEdit();
    }

    protected override void ActivateChild()
    {
        // A timeline observer left under the scene is destroyed together with its parent object
        // before playback starts.
        USTimelineObserver observer = GetComponentInChildren<USTimelineObserver>();
        if (observer)
            DestroyImmediate(observer.transform.parent.gameObject);

        if (state == State.Editing)
            EndEdit();
        // The node list is rebuilt from the hierarchy so nodes added or removed since the last
        // save are included.
        UpdateActors();
        BeginCutscene();
    }

    public void UpdateActors()
    {
        // The local array shadows the field; the field is replaced with a fresh list, so an empty
        // hierarchy yields an empty list rather than null.
        var actorNodes = GetComponentsInChildren<CutsceneActorNode>();
        this.actorNodes = new List<CutsceneActorNode>();
        for (int i = 0; i < actorNodes.Length; ++i)
            this.actorNodes.Add(actorNodes[i]);
    }

    public override bool CanActivate()
    {
        return true;
    }

    public static FoMCutscene FindCutsceneParent(Transform obj)
    {
        return obj.GetComponentInParent<FoMCutscene>();
    }

    /// <summary>
    /// Returns the actor IDs in node order; nodes sharing an ID appear once each.
    /// </summary>
    public int[] GetPossibleActors()
    {
        int[] actors = new int[actorNodes.Count];
        for (int i = 0; i < actorNodes.Count; ++i)
            actors[i] = actorNodes[i].actorID;

        return actors;
    }

    /// <summary>
    /// The first matching node wins when IDs repeat; null when none match.
    /// </summary>
    public CutsceneActorNode GetActorNode(int actorID)
    {
        for (int i = 0; i < actorNodes.Count; ++i)
        {
            if (FoMGUID.IsID(actorNodes[i].actorID, actorID))
                return actorNodes[i];
        }
        return null;
    }

    public CutsceneActor GetIDActor(int id)
    {
        for (int i = 0; i < actorNodes.Count; ++i)
        {
            if (FoMGUID.IsID(actorNodes[i].actorID, id))
                return actorNodes[i].currentActor;
        }
        return null;
    }

    public CutsceneActor GetActor(int characterID)
    {
        for (int i = 0; i < actorNodes.Count; ++i)
        {
            // Nodes with no spawned actor are skipped, so their database actor is never read.
            if (actorNodes[i].Actor
            && FoMGUID.IsID(actorNodes[i].DatabaseActor.VisualActor.ID, characterID))
                return actorNodes[i].currentActor;
        }

        return null;
    }

    public CutsceneActor GetActorWithLocalizationID(int localizationID)
    {
        for (int i = 0; i < actorNodes.Count; ++i)
        {
            if (actorNodes[i].Actor)
            {
                // The node's database localization ID is checked first, then the spawned
                // character's.
                if (FoMGUID.IsID(localizationID, actorNodes[i].DatabaseActor.m_localizationID))
                    return actorNodes[i].currentActor;
                if (FoMGUID.IsID(localizationID, actorNodes[i].currentActor.VisualCharacter.Character.m_localizationID))
                    return actorNodes[i].currentActor;
            }
        }

        return null;
    }

    public void StartEdit()
    {
        for (int i = 0; i < actorNodes.Count; ++i)
        {
            actorNodes[i].StartEdit();
        }
        state = State.Editing;
    }

    public bool EndEdit()
    {
        // Returns false and leaves the nodes untouched when the scene is already in State.Non.
        if (state != State.Non)
        {
            for (int i = 0; i < actorNodes.Count; ++i)
            {
                actorNodes[i].EndEdit();
            }
            state = State.Non;

            return true;
        }

        return false;
    }

    public void SpawnActors(bool startOfCutscene = false)
    {
        for (int i = 0; i < actorNodes.Count; ++i)
        {
            actorNodes[i].Spawn(startOfCutscene);
        }
    }

    public void DespawnActors()
    {
        for (int i = 0; i < actorNodes.Count; ++i)
        {
            actorNodes[i].DeSpawn();
        }
    }

    void BeginCutscene()
    {
        // Only a scene in State.Non begins, so a second activation while it is playing, paused or
        // being edited does nothing.
        if (state == State.Non)
        {
            if (m_skippable)
            {
                GameManager.InputManager.PushInputHandler(HandleSkipInput, InputManager.Mode.Menu);
            }

            GameManager.ActorManager.ActivateCutscene(this);
            SpawnActors(true);
            // Camera activation and play wait two frames after spawning, presumably so the newly
            // spawned actors are set up first.
            StartCoroutine(LateBeginCutscene());
        }
    }

    IEnumerator LateBeginCutscene()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        GameManager.CameraManager.ActivateCamera(cameraID, true);
        GameManager.GUIManager.InitCutscene();
        // Stop before Play so the timeline restarts from the beginning even if it was already
        // running.
        sequence.Stop();
        sequence.PlaybackFinished = SequenceFinished;
        sequence.Play();
        state = State.Playing;

        // A skip carried over from the previous scene ends this one at once, without a fade.
        if (m_skip)
        {
            m_skip = false;
            FadeOutComplete();
        }
    }

    void HandleSkipInput()
    {
        if (FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down, false))
        {
            DoSkip();
        }
    }

    void DoSkip()
    {
        // Skipping is ignored in the last second of the timeline; the handler is popped so a
        // single press can trigger it only once.
        if (sequence.Duration - sequence.RunningTime > 1f)
        {
            GameManager.InputManager.PopHandler(HandleSkipInput);
            GameManager.CameraEffectsManager.Fade.FadeOutScreen(FadeOutComplete);

            if (m_skipNext)
            {
                m_skip = true;
            }
        }
    }

    void FadeOutComplete()
    {
        GameManager.ActionManager.CancelActiveActions();
        // Jumping to Duration lets the sequencer finish normally, so SequenceFinished still runs
        // its cleanup.
        sequence.SkipTimelineTo(sequence.Duration);
    }

    void SequenceFinished(USSequencer sequencer)
    {
        if (m_skippable)
        {
            GameManager.InputManager.PopHandler(HandleSkipInput);
        }
        SequenceComplete();
    }

    void SequenceComplete()
    {
        GameManager.ActorManager.CutsceneFinished();
        GameManager.GUIManager.EndCutscene();

        // The state is reset before despawning and Completed, so code reacting to completion sees
        // the scene as idle.
        state = State.Non;
        DespawnActors();

        Completed();
    }

    public void DialogPause()
    {
        ++m_pauseRequests;

        if (state == State.Playing)
        {
            sequence.Pause();
            state = State.Paused;
        }
    }

    public void DialogResume()
    {
        // Every resume must match an earlier pause; the count can drop below zero if resume is
        // called more often than pause.
        --m_pauseRequests;

        if (state == State.Paused
        && m_pauseRequests == 0)
        {
            sequence.Play();
            state = State.Playing;
        }
    }

    public CutsceneActorNode AddActorNode()
    {
        // Refreshing before and after creation keeps the list current both ways, so the returned
        // node is already included.
        UpdateActors();
        CutsceneActorNode node = FoMUtility.CreateParentedGameObjectWithComponent<CutsceneActorNode>("Actor Node", nodesParent);
        UpdateActors();

        return node;
    }

    public override void Terminate()
    {
        base.Terminate();
        sequence.Stop();
        // Stopping coroutines here prevents a pending LateBeginCutscene from restarting play after
        // termination.
        this.StopAllCoroutines();
        DespawnActors();
    }
}
