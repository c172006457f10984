using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A trigger the player can interact with. The action object manager tracks the ones the player
/// stands in, picks the closest in view and shows its prompt.
/// </summary>
public interface IActivateTrigger
{
    Transform Transform { get; }

    string Name { get; }

    LocalizationInfo Text { get; }

    bool Enabled { get; }

    bool Directional { get; }

    float InteractableDistance { get; }

    /// <summary>
    /// Players (visual actor IDs) who may use the trigger; null when any player may.
    /// </summary>
    List<int> RequiredPlayers { get; }

    bool ShowText { get; }

    bool HidePrompt { get; }

    bool ShowPlayerPrompt { get; }

    bool Interactable();

    void Trigger();

    /// <summary>
    /// Returns true when the player plays an interaction first.
    /// </summary>
    bool Interact();

    bool RequiresPlayer();
}
