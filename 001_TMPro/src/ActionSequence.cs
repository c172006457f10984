/*
 * Holds an ordered list of actions under an ID and a name, and starts them all with Activate. The
 * four enums name action kinds by the same numbers. ActionType counts up from 0 to 35, and the
 * other three give their members explicit values that match it, each leaving some out.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionSequence : ScriptableObject, IObjectID
{
    /// <summary>
    /// Stays -1 until an ID is assigned through ID.
    /// </summary>
    public int id = -1;
    public List<ActionBase> actions = new List<ActionBase>();

    /// <summary>
    /// The implicit values run from 0 to 35 in order, so Conversation is 16, ActivateTrigger is 17
    /// and UnlockTutorial is 35.
    /// </summary>
    public enum ActionType
    {
        Transform,
        Animation,
        Light,
        ChangeCamera,
        SetMechanic,
        Combat,
        ToggleObject,
        Particle,
        ToggleActivation,
        Individual,
        SetCharge,
        ModifyInventory,
        PostAudioEvent,
        ActivateState,
        SaveGame,
        Sequence,
        Conversation,
        ActivateTrigger,
        StartSequenceConversation,
        ContinueSequenceConversation,
        RecoverHealth,
        AddPartyMember,
        ModifyParty,
        SetController,
        GoToScene,
        CameraEffect,
        SetObjectState,
        TransformState,
        DisplayUtilityText,
        NPCAction,
        GUI,
        SendMessage,
        SendEvent,
        OpenMenu,
        TournamentEndRound,
        UnlockTutorial
    }

    /// <summary>
    /// Skips 17, 18 and 19. Because the numbers match, an int cast between this enum and ActionType
    /// keeps the same name for each member it has.
    /// </summary>
    public enum ActivatorActionType
    {
        Transform = 0,
        Animation = 1,
        Light = 2,
        ChangeCamera = 3,
        SetMechanic = 4,
        Combat = 5,
        ToggleObject = 6,
        Particle = 7,
        ToggleActivation = 8,
        Individual = 9,
        SetCharge = 10,
        ModifyInventory = 11,
        PostAudioEvent = 12,
        ActivateState = 13,
        SaveGame = 14,
        Sequence = 15,
        Conversation = 16,
        RecoverHealth = 20,
        AddPartyMember = 21,
        ModifyParty = 22,
        SetController = 23,
        GoToScene = 24,
        CameraEffect = 25,
        SetObjectState = 26,
        TransformState = 27,
        DisplayUtilityText = 28,
        NPCAction = 29,
        GUI = 30,
        SendMessage = 31,
        SendEvent = 32,
        OpenMenu = 33,
        TournamentEndRound = 34,
        UnlockTutorial = 35
    }

    /// <summary>
    /// A smaller subset with the same numbers. Transform, Animation and Sequence are among the
    /// kinds it leaves out.
    /// </summary>
    public enum LocalActionType
    {
        SetMechanic = 4,
        Combat = 5,
        SetCharge = 10,
        ModifyInventory = 11,
        PostAudioEvent = 12,
        ActivateState = 13,
        SaveGame = 14,
        Conversation = 16,
        ActivateTrigger = 17,
        RecoverHealth = 20,
        AddPartyMember = 21,
        ModifyParty = 22,
        SetController = 23,
        GoToScene = 24,
        CameraEffect = 25,
        SetObjectState = 26,
        DisplayUtilityText = 28,
        GUI = 30
    }

    /// <summary>
    /// Leaves out Sequence (15) and Conversation (16) but keeps 17 to 19.
    /// </summary>
    public enum SequenceActionType
    {
        Transform = 0,
        Animation = 1,
        Light = 2,
        ChangeCamera = 3,
        SetMechanic = 4,
        Combat = 5,
        ToggleObject = 6,
        Particle = 7,
        ToggleActivation = 8,
        Individual = 9,
        SetCharge = 10,
        ModifyInventory = 11,
        PostAudioEvent = 12,
        ActivateState = 13,
        SaveGame = 14,
        ActivateTrigger = 17,
        StartSequenceConversation = 18,
        ContinueSequenceConversation = 19,
        RecoverHealth = 20,
        AddPartyMember = 21,
        ModifyParty = 22,
        SetController = 23,
        GoToScene = 24,
        CameraEffect = 25,
        SetObjectState = 26,
        TransformState = 27,
        DisplayUtilityText = 28,
        NPCAction = 29,
        GUI = 30,
        SendMessage = 31,
        SendEvent = 32,
        OpenMenu = 33,
        TournamentEndRound = 34,
        UnlockTutorial = 35
    }

    public void AddAction(ActionBase action)
    {
        actions.Add(action);
    }

    /// <summary>
    /// Starts every action in list order with a null callback, so no completion is reported back to
    /// the sequence. A null entry in the list throws.
    /// </summary>
    public void Activate()
    {
        actions.ForEach(x => x.ActivateAction(null));
    }

    public int ID
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    /// <summary>
    /// Maps onto the asset's own Unity object name.
    /// </summary>
    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }
}
