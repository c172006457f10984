/*
 * Sequencer event that controls game cameras: in play it switches to the camera with cameraID,
 * starts tracking a target, or stops tracking, all through the camera manager. In the editor only
 * Switch has an effect, making the matching level camera the active editor camera.
 */
using WellFired;

[USequencerFriendlyName("Camera Event")]
[USequencerEvent("FoM/Camera Action")]
public class FoMCutsceneCameraEvent : FoMCutsceneEvent
{
    public enum Action
    {
        Switch,
        StartTrack,
        StopTrack,
    }

    public enum TargetType
    {
        Actor,
        Transform,
    }

    public Action m_action;

    public int cameraID;
    public TargetType m_targetType;
    public CutsceneActorNode m_actorNode;
    public UnityEngine.Transform m_targetTransform;

    protected override void FireFoMEvent()
    {
        switch (m_action)
        {
            case Action.Switch:
                DoSwitch();
                break;
            case Action.StartTrack:
                DoSetTarget();
                break;
            case Action.StopTrack:
                DoStopTrack();
                break;
        }
    }

    void DoStopTrack()
    {
        GameManager.CameraManager.StopTrack();
    }

    /// <summary>
    /// An Actor target tracks the head socket of the node's actor and is skipped when that actor is
    /// null; a Transform target is passed as it is, and m_actorNode must be set for the Actor case.
    /// </summary>
    void DoSetTarget()
    {
        switch (m_targetType)
        {
            case TargetType.Actor:
                if (m_actorNode.Actor != null)
                {
                    GameManager.CameraManager.SetTarget(cameraID, m_actorNode.Actor.VisualCharacter.HeadSocket);
                }
                break;
            case TargetType.Transform:
                GameManager.CameraManager.SetTarget(cameraID, m_targetTransform);
                break;
        }
    }

    void DoSwitch()
    {
        GameManager.CameraManager.ActivateCamera(cameraID, false);
    }

    protected override void FireEditorEvent()
    {
        if (m_action == Action.Switch)
        {
            // The editor path reaches the cameras through AssetUtility's level camera manager,
            // because the base class calls this when not playing or when no GameManager instance
            // exists.
            LevelCameraManager camerasManager = AssetUtility.Managers.GetCamerasManager();
            camerasManager.SetActiveEditorCamera(cameraID);
        }
    }

    public override void ProcessEvent(float runningTime)
    {
    }
}
