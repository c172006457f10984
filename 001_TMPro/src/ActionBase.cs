/*
 * Runs a tree of scriptable actions. Each action performs its own effect, optionally after a delay
 * and a requirement check, and drives a list of sub-actions that fire either when it starts or
 * when it ends. Control flows from ActivateAction through InitStart to StartAction, or to
 * DelayAction and then DelayedUpdate, and on into the subclass Activate, which finishes by calling
 * EndAction. The caller's completion handler fires only after the action itself and every
 * sub-action have reported back, tracked by a shared counter and a flag. Pause and audio settings
 * are applied at start, and unpause and end audio at end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class ActionBase : ScriptableObject, ActionManager.IActivateAction
{
  /// <summary>
  /// Only read when m_pauseAction is Pause_Game.
  /// </summary>
  public PauseManager.PauseLevel m_pauseLevel = PauseManager.PauseLevel.Solid;
  /// <summary>
  /// Object triggers an ActionAudioObject at start; Set plays audioActivator at start and
  /// m_endAudio at end, so end audio plays only for Set.
  /// </summary>
  public ActionBase.AudioTarget audioTarget = ActionBase.AudioTarget.Set;
  /// <summary>
  /// Used to look up the audio object through the action manager only when m_audioObject is not
  /// assigned.
  /// </summary>
  public int audioObjectID = -1;
  public AudioActivator audioActivator = new AudioActivator();
  public AudioActivator m_endAudio = new AudioActivator();
  public ActionRequirement m_requirement = new ActionRequirement();
  /// <summary>
  /// Each sub-action reports back once, so m_subActions.Count is the number of SubActionCompleted
  /// calls awaited before completion.
  /// </summary>
  [NonSerialized]
  public List<ActionBase> m_subActions = new List<ActionBase>();
  public string actionLabel;
  [NonSerialized]
  public bool foldout;
  public ActionBase.PauseAction m_pauseAction;
  public ActionBase.ActivationType activationType;
  public ActionAudioObject m_audioObject;
  /// <summary>
  /// When set, audio goes to GetInheritedObject() instead of audioParent; the base version returns
  /// null, so only overriding subclasses supply an object.
  /// </summary>
  public bool inheritObject;
  public GameObject audioParent;
  /// <summary>
  /// Delay in seconds before starting; zero or negative starts at once.
  /// </summary>
  public float startTime;
  private float timer;
  public bool m_useRequirements;
  public ActionBase parent;
  [NonSerialized]
  public List<ActionBase> subSequence;
  /// <summary>
  /// Sub-actions that reported back in the current run; reset in StartAction and after the
  /// completion handler fires.
  /// </summary>
  private int m_subActionsCompleted;
  private bool m_actionCompleted;
  /// <summary>
  /// Assigned on every ActivateAction call before the activation-type check, so even a skipped call
  /// replaces the stored handler.
  /// </summary>
  private event ActionManager.ActionCompleted m_onActionCompletedEvent;
  /// <summary>
  /// Makes Terminate run InternalTerminate at most once per run; cleared in StartAction.
  /// </summary>
  private bool m_terminated;

  /// <summary>
  /// Strips the first six characters of the type name, e.g. ActionCombat labelled "Boss" gives
  /// "Combat : Boss".
  /// </summary>
  public string ActionName
  {
    get
    {
      string actionName = this.GetType().ToString().Remove(0, 6);
      if (!string.IsNullOrEmpty(this.actionLabel))
        actionName = actionName + " : " + this.actionLabel;
      return actionName;
    }
  }

  private void OnEnable()
  {
    this.InitCreation();
  }

  public void InitCreation()
  {
    this.Enable();
  }

  protected virtual void Enable()
  {
  }

  protected abstract void Activate();

  public void ActivateAction(ActionManager.ActionCompleted actionCompletedHandler = null)
  {
    this.ActivateAction(actionCompletedHandler, ActionBase.ActivationType.Start);
  }

  /// <summary>
  /// Proceeds only when the requested phase matches activationType; a failed requirement cancels
  /// instead of starting, and cancelling still reports completion.
  /// </summary>
  private void ActivateAction(ActionManager.ActionCompleted actionCompletedHandler, ActionBase.ActivationType type)
  {
    this.m_onActionCompletedEvent = actionCompletedHandler;
    if (this.activationType != type)
      return;
    if (this.m_useRequirements)
    {
      if (this.m_requirement.IsRequirementMet())
      {
        this.InitStart();
      }
      else
      {
        this.Cancel();
        return;
      }
    }
    else
      this.InitStart();
  }

  /// <summary>
  /// Start-type sub-actions are counted as done without running, End-type ones run as if the parent
  /// had ended, then the action marks itself complete so the handler can still fire.
  /// </summary>
  private void Cancel()
  {
    this.m_subActions.ForEach(subAction =>
    {
      if (subAction.activationType == ActionBase.ActivationType.Start)
        this.SubActionCompleted();
      else
        subAction.ActivateAction(new ActionManager.ActionCompleted(this.SubActionCompleted), ActionBase.ActivationType.End);
    });
    this.ActionComplete();
  }

  private void InitStart()
  {
    if ((double) this.startTime <= 0.0)
      this.StartAction();
    else
      this.DelayAction();
  }

  /// <summary>
  /// Counters are reset before Activate because a subclass may call EndAction synchronously inside
  /// it, and the push comes first so that EndAction's pop follows it. Start-type sub-actions are
  /// launched last; End-type ones skip this call because their phase does not match.
  /// </summary>
  private void StartAction()
  {
    this.m_subActionsCompleted = 0;
    this.m_actionCompleted = false;
    this.m_terminated = false;
    GameManager.ActionManager.PushActiveAction(this);
    this.ActivateBaseAction();
    this.Activate();
    this.m_subActions.ForEach(subAction => subAction.ActivateAction(new ActionManager.ActionCompleted(this.SubActionCompleted)));
  }

  private void ActivateBaseAction()
  {
    this.ActivatePauseAction();
    this.ActivateAudioAction();
  }

  private void ActivatePauseAction()
  {
    if (this.m_pauseAction != ActionBase.PauseAction.Pause_Game)
      return;
    GameManager.PauseManager.RegisterPause(this.m_pauseLevel, GameManager.ActionManager);
  }

  private void ActivateUnPauseAction()
  {
    if (this.m_pauseAction != ActionBase.PauseAction.Unpause_Game)
      return;
    GameManager.PauseManager.RegisterUnPause(GameManager.ActionManager);
  }

  private void ActivateAudioAction()
  {
    if (this.audioTarget == ActionBase.AudioTarget.Object)
    {
      ActionAudioObject actionObject = this.GetActionObject<ActionAudioObject>(this.m_audioObject, this.audioObjectID);
      if (!((UnityEngine.Object) actionObject != (UnityEngine.Object) null))
        return;
      actionObject.Trigger(false);
    }
    else
    {
      if (this.audioTarget != ActionBase.AudioTarget.Set)
        return;
      this.audioActivator.Activate(this.GetParent(), 1f, 0.0f);
    }
  }

  /// <summary>
  /// Prefers the serialized reference; Unity's null comparison also treats a destroyed object as
  /// missing and falls back to lookup by id.
  /// </summary>
  protected T GetActionObject<T>(T obj, int id) where T : ActionBaseObject
  {
    if ((UnityEngine.Object) obj == (UnityEngine.Object) null)
      obj = AssetUtility.Managers.GetActionManager().GetActionObject<T>(id);
    return obj;
  }

  /// <summary>
  /// Called by subclasses when their effect is done: pops the active action, launches End-type
  /// sub-actions, applies any unpause and end audio, then marks the action itself complete.
  /// </summary>
  protected void EndAction()
  {
    GameManager.ActionManager.PopActiveAction(this);
    this.m_subActions.ForEach(subAction => subAction.ActivateAction(new ActionManager.ActionCompleted(this.SubActionCompleted), ActionBase.ActivationType.End));
    this.ActivateUnPauseAction();
    this.ActivateEndAudio();
    this.ActionComplete();
  }

  private void SubActionCompleted()
  {
    ++this.m_subActionsCompleted;
    this.ActionFinished();
  }

  private void ActionComplete()
  {
    this.m_actionCompleted = true;
    this.ActionFinished();
  }

  /// <summary>
  /// Fires only when the action and all sub-actions are done, in any order; e.g. with two
  /// sub-actions it needs two SubActionCompleted calls plus ActionComplete. Counters then reset for
  /// the next run.
  /// </summary>
  private void ActionFinished()
  {
    if (this.m_subActionsCompleted != this.m_subActions.Count || !this.m_actionCompleted)
      return;
    if (this.m_onActionCompletedEvent != null)
      this.m_onActionCompletedEvent();
    this.m_subActionsCompleted = 0;
    this.m_actionCompleted = false;
  }

  private void ActivateEndAudio()
  {
    if (this.audioTarget != ActionBase.AudioTarget.Set)
      return;
    this.m_endAudio.Activate(this.GetParent(), 1f, 0.0f);
  }

  private GameObject GetParent()
  {
    if (!this.inheritObject)
      return this.audioParent;
    return this.GetInheritedObject();
  }

  private void DelayAction()
  {
    this.timer = Time.time;
    GameManager.ActionManager.PushDelayedAction(this);
  }

  /// <summary>
  /// Example: startTime 1.5 queued at Time.time 10 keeps returning until Time.time reaches 11.5,
  /// then leaves the delayed queue and starts.
  /// </summary>
  public void DelayedUpdate()
  {
    if ((double) this.timer + (double) this.startTime > (double) Time.time)
      return;
    GameManager.ActionManager.PopDelayedAction(this);
    this.StartAction();
  }

  public virtual void Update()
  {
  }

  /// <summary>
  /// Destroys sub-actions depth-first before destroying this asset.
  /// </summary>
  public void DestroyAction()
  {
    using (List<ActionBase>.Enumerator enumerator = this.m_subActions.GetEnumerator())
    {
      while (enumerator.MoveNext())
        enumerator.Current.DestroyAction();
    }
    UnityEngine.Object.DestroyImmediate(this);
  }

  public virtual bool CanInherit()
  {
    return false;
  }

  public virtual GameObject GetInheritedObject()
  {
    return null;
  }

  public virtual void CancelAction()
  {
  }

  /// <summary>
  /// Repeat calls within the same run are ignored.
  /// </summary>
  public void Terminate()
  {
    if (this.m_terminated)
      return;
    this.m_terminated = true;
    this.InternalTerminate();
  }

  protected virtual void InternalTerminate()
  {
  }

  public enum PauseAction
  {
    Non,
    Pause_Game,
    Unpause_Game,
  }

  public enum AudioTarget
  {
    Object,
    Set,
  }

  public enum ActivationType
  {
    Start,
    End,
  }
}
