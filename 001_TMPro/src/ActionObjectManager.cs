/*
 * Keeps track of the trigger volumes the player is currently inside and, every frame, picks the
 * nearest eligible one for interaction. EnteredActivationTrigger and ExitedActivationTrigger
 * maintain the candidate list. Each Update filters it by active state, enabled flag, interact
 * distance and view angle into interactable triggers and triggers that require the player, then
 * takes the nearest of each, raising an event whenever either choice changes.
 * TriggerActivationRequest fires currentTrigger at once, or stores it until
 * TriggerSelectedActionObject when the trigger reports an interaction. While paused, interacting,
 * with no candidates or with no player target, both choices are cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionObjectManager : BaseGameManager
{
    public delegate void TriggerUpdated(IActivateTrigger trigger);
    public event TriggerUpdated m_onTriggerUpdated;
    public event TriggerUpdated m_onTriggerPlayerInteractableUpdated;

    /// <summary>
    /// Created in InitStart, so Update, EnteredActivationTrigger and Reset rely on InitStart having
    /// run.
    /// </summary>
    private List<IActivateTrigger> currentActivationTriggers;
    private IActivateTrigger currentTrigger;
    private IActivateTrigger currentTriggerPlayerInteractable;

    /// <summary>
    /// Measured in degrees from the player's forward direction and applied only to directional
    /// triggers.
    /// </summary>
    public float fieldOfViewAngle = 75f;
    public Color highlightColor = Color.yellow;
    private Rect debugWindow = new Rect(Screen.width - 450, Screen.height - 200, 200, 400);
    private List<IActivateTrigger> m_inFieldOfView = new List<IActivateTrigger>();
    private List<IActivateTrigger> m_inFieldOfViewPlayerInteractable = new List<IActivateTrigger>();

    /// <summary>
    /// Holds the trigger whose Interact call returned true until TriggerSelectedActionObject fires
    /// it.
    /// </summary>
    private IActivateTrigger m_currentInteractingTrigger = null;

    public IActivateTrigger ActiveTrigger
    {
        get
        {
            return currentTrigger;
        }
    }

    public IActivateTrigger ActiveTriggerPlayerInteractable
    {
        get
        {
            return currentTriggerPlayerInteractable;
        }
    }

    public override void InitStart()
    {
        base.InitStart();
        currentActivationTriggers = new List<IActivateTrigger>();
    }

    void Update()
    {
        UpdateCurrentActionObject();
    }

    void UpdateCurrentActionObject()
    {
        // Any of these conditions failing, or a missing target, falls through to the code below,
        // which clears both current triggers.
        if (!GameManager.Instance.IsPaused && !GameManager.PlayerManager.IsInteracting && currentActivationTriggers.Count > 0)
        {
            //validate list first..
            ValidateList(currentActivationTriggers);

            //get player object.
            Transform target = GameManager.PlayerManager.GetTarget();

            if (target)
            {
                // Both distance and angle are measured from the head interact position, while the
                // facing direction comes from the target transform.
                Vector3 playerInteractablePosition = GameManager.PlayerManager.GetHeadInteractPosition();

                //first update the field of view
                UpdateTriggersInFieldOfView(target.forward, playerInteractablePosition);

                //update closest current trigger..
                UpdateClosestCurrentTrigger(playerInteractablePosition);

                // Player-interactable triggers are tracked separately and raise their own event.
                UpdateClosestPlayerInteractableTrigger(playerInteractablePosition);

                //get closest object based on this...
                IActivateTrigger closestObject = GetClosestObject(playerInteractablePosition, m_inFieldOfView);

                //if it's different than the current one...
                if (currentTrigger != closestObject)
                {
                    currentTrigger = closestObject;
                    //broadcast the new closest item..
                    UpdateCurrentTrigger();
                }

                // Returning here skips the clearing code below, which would otherwise null out the
                // triggers just chosen.
                return;
            }
        }
        
        if (currentTrigger != null)
        {
            currentTrigger = null;
            UpdateCurrentTrigger();
        }

        if (currentTriggerPlayerInteractable != null)
        {
            currentTriggerPlayerInteractable = null;
            UpdatePlayerInteractableTrigger();
        }
    }

    void UpdateClosestCurrentTrigger(Vector3 interactPosition)
    {
        IActivateTrigger closestObject = GetClosestObject(interactPosition, m_inFieldOfView);

        //if it's different than the current one...
        if (currentTrigger != closestObject)
        {
            currentTrigger = closestObject;

            //broadcast the new closest item..
            UpdateCurrentTrigger();
        }
    }

    void UpdateClosestPlayerInteractableTrigger(Vector3 interactPosition)
    {
        IActivateTrigger closestObject = GetClosestObject(interactPosition, m_inFieldOfViewPlayerInteractable);

        //if it's different than the current one...
        if (currentTriggerPlayerInteractable != closestObject)
        {
            currentTriggerPlayerInteractable = closestObject;

            //broadcast the new closest item..
            UpdatePlayerInteractableTrigger();
        }
    }

    public void UpdateCurrentTrigger()
    {
        //broadcast to whomever is listening..
        if (m_onTriggerUpdated != null)
        {
            m_onTriggerUpdated(currentTrigger);
        }
    }

    void UpdatePlayerInteractableTrigger()
    {
        //broadcast to whomever is listening..
        if (m_onTriggerPlayerInteractableUpdated != null)
        {
            m_onTriggerPlayerInteractableUpdated(currentTriggerPlayerInteractable);
        }
    }

    /// <summary>
    /// Decrementing i after RemoveAt makes the next pass check the item that moved into the freed
    /// index.
    /// </summary>
    void ValidateList(List<IActivateTrigger> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            //if the item is null or its transform is null remove it from the list becuase it's dead..
            if (list[i] == null || list[i].Transform == null)
            {
                list.RemoveAt(i);
                i--;
            }
        }
    }

    List<IActivateTrigger> GetInteractableTriggers(List<IActivateTrigger> triggers)
    {
        List<IActivateTrigger> interactables = new List<IActivateTrigger>();

        for (int i = 0; i < triggers.Count; i++)
        {
            if (triggers[i].Interactable())
            {
                interactables.Add(triggers[i]);
            }
        }

        return interactables;
    }

    /// <summary>
    /// A linear scan keeps the first of equally distant triggers because the comparison is strict:
    /// at distances 4, 2 and 2 the second trigger wins. The winner is then dropped if the harvest
    /// manager reports it is not closer than the spud tile.
    /// </summary>
    IActivateTrigger GetClosestObject(Vector3 position, List<IActivateTrigger> triggers)
    {
        IActivateTrigger closestObject = null;

        if (triggers.Count > 1)
        {
            IActivateTrigger temp = triggers[0];
            float temp_distance = Vector3.Distance(position, temp.Transform.position);

            for (int i = 1; i < triggers.Count; i++)
            {
                float distance = Vector3.Distance(position, triggers[i].Transform.position);
                if (distance < temp_distance)
                {
                    temp_distance = distance;
                    temp = triggers[i];
                }
            }

            closestObject = temp;
        }
        else if (triggers.Count == 1)
        {
            closestObject = triggers[0];
        }

        //now check if tile spudslot is closer...
        if(closestObject != null)
        {
            if (!GameManager.HarvestManager.IsCloserThanSpudTile(position, closestObject.Transform))
            {
                closestObject = null;
            }
        }

        return closestObject;
    }

    //check to see if action object is in the firld of the view.
    void UpdateTriggersInFieldOfView(Vector3 forward, Vector3 position)
    {
        //clear all in field lists...
        m_inFieldOfView.Clear();
        m_inFieldOfViewPlayerInteractable.Clear();
        
        // Null entries are removed from the candidate list in place, with i stepped back so that
        // no entry is skipped.
        for (int i = 0; i < currentActivationTriggers.Count; i++)
        {
            IActivateTrigger trigger = currentActivationTriggers[i];

            if (trigger != null)
            {
                // The conditions are checked left to right, so distance and angle are computed
                // only for active, enabled triggers.
                if ((trigger.Transform.gameObject.activeSelf && trigger.Transform.gameObject.activeInHierarchy) &&
                    (trigger.Enabled) &&
                    (IsWithinInteractDistance(position, trigger)) &&
                    (IsInFieldOfView(position, forward, trigger)))
                {
                    // Add to appropriate list.
                    if (trigger.Interactable())
                    {
                        // A trigger that is both interactable and requires the player goes only
                        // into this list.
                        m_inFieldOfView.Add(trigger);
                    }
                    else if (trigger.RequiresPlayer())
                    {
                        m_inFieldOfViewPlayerInteractable.Add(trigger);
                    }
                }
            }
            else if (trigger == null)
            {
                currentActivationTriggers.RemoveAt(i);
                i--;
            }
        }
    }

    bool IsWithinInteractDistance(Vector3 position, IActivateTrigger trigger)
    {
        // An InteractableDistance of 0 means no limit. With a limit of 2, a trigger 3 units away
        // fails, while with a limit of 0 it passes.
        return (Vector3.Distance(position, trigger.Transform.position) <= trigger.InteractableDistance || trigger.InteractableDistance == 0);
    }

    bool IsInFieldOfView(Vector3 position, Vector3 forward, IActivateTrigger trigger)
    {
        if(trigger.Directional)
        {
            // The comparison is strict: with the 75 default, a trigger at exactly 75 degrees is
            // outside the view.
            if (!(Vector3.Angle(forward, (trigger.Transform.position - position)) < fieldOfViewAngle))
            {
                return false;
            }
        }

        return true;
    }

    public bool TriggerActivationRequest()
    {
        //user wants to activate trigger.. is it valid...
        if (currentTrigger != null && currentTrigger.Interactable())
        {
            // When Interact returns false the trigger fires at once. Otherwise it is stored for
            // TriggerSelectedActionObject. Either way the request counts as handled.
            if (!currentTrigger.Interact())
            {
                //trigger the action..
                currentTrigger.Trigger();
            }
            else
            {
                //we have an interaction to do.. save info.
                m_currentInteractingTrigger = currentTrigger;
            }
            
            return true;
        }
        return false;
    }

    public void EnteredActivationTrigger(IActivateTrigger activationTrigger)
    {
        // Guards against the same trigger being entered twice without an exit in between.
        if (!currentActivationTriggers.Contains(activationTrigger))
        {
            currentActivationTriggers.Add(activationTrigger);
        }
    }

    public void ExitedActivationTrigger(IActivateTrigger activationTrigger)
    {
        currentActivationTriggers.Remove(activationTrigger);
    }

    public void TriggerSelectedActionObject()
    {
        // Fires the stored trigger once and then forgets it, so repeated calls do nothing.
        if(m_currentInteractingTrigger != null)
        {
            m_currentInteractingTrigger.Trigger();
            m_currentInteractingTrigger = null;
        }
    }

    public void ActionObjectDone()
    {
    }

    public override void Reset()
    {
        base.Reset();

        // currentTriggerPlayerInteractable and the stored interacting trigger are not cleared
        // here.
        currentActivationTriggers.Clear();
        currentTrigger = null;
    }

    public void OnDebugGUI()
    {
        debugWindow = GUI.Window(1024, debugWindow, OnDebugGUIHandler, "Trigger Manager");
    }

    public void OnDebugGUIHandler(int id)
    {
        GUI.DragWindow(new Rect(0, 0, 200, 20));
        if (GUILayout.Button("X", GUILayout.Width(25)))
        {
            GameManager.DebugManager.ToggleGameMode(DebugManager.GameModes.Triggers);
        }
        GUILayout.Label("Active Triggers:");
        for (int i = 0; i < currentActivationTriggers.Count; i++)
        {
            GUILayout.Label((i + 1) + ": " + currentActivationTriggers[i].Name);
        }
        if(currentTrigger != null)
        {
            GUILayout.Label("Trigger in View: " + currentTrigger.Name);
        }
        else
        {
            GUILayout.Label("Trigger in View: Non");
        }
    }

    public void LevelEnded()
    {
        CleanTriggers();
    }

    void CleanTriggers()
    {
        currentActivationTriggers.Clear();
    }

    //check if the checked transform is closer to the target than the current trigger..
    public bool IsCloserThanTrigger(Transform target, Transform check)
    {
        // With no current trigger, any transform counts as closer.
        if(currentTrigger != null)
        {
            float distTrigger = Vector3.Distance(target.position, currentTrigger.Transform.position);
            float distCheck = Vector3.Distance(target.position, check.position);

            if(distCheck < distTrigger)
            {
                return true;
            }

            return false;
        }

        return true;
    }
}
