using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Component wrapper so scene objects can play sounds through an instance. The lookup itself is
/// static.
/// </summary>
public class GUIAudio : MonoBehaviour
{
    public bool PlayAudio(AudioType type)
    {
        return PlayGUIAudio(type);
    }

    /// <summary>
    /// Scans the configured list and plays only the first entry whose type matches, so later
    /// duplicates are never played. Returns false and plays nothing when the type has no entry.
    /// </summary>
    public static bool PlayGUIAudio(AudioType type)
    {
        List<GlobalAudioSettings.GUIAudioID> guiAudios = DatabaseLoader.GlobalAudioSettings.audios;
        for (int i = 0; i < guiAudios.Count; i++)
        {
            if (type == guiAudios[i].type)
            {
                GameManager.AudioManager.PlayAudio(guiAudios[i].audioID);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// In your scene, add a new object with a GUIAudio component. Assign it a type and use its component's PlayAudio function anywhere!
    /// </summary>
    public enum AudioType
    {
        /// <summary>
        /// Unity stores enum fields such as GUIAudioEvent.audioType as integers, so add new values
        /// at the end. Inserting or reordering values shifts sounds already assigned in scenes and
        /// prefabs.
        /// </summary>
        Menu_Opened,                // When the menu system first opens
        Menu_Closed,                // When the menu system closes, the player returns to the field
        Menu_Back,                  // Going backwards in the menu hierarchy
        Dialog_Open,                // Opening a messagebox
        Dialog_Close,               // Closing a messagebox
        Text_Tick,                  // A tick sound for each letter that is revealed through dialog text
        Selection_Move,             // Moving the Y axis selection of the GUIMenuController
        Selection_Confirm,          // Confirming a selection after moving it over an interactable
        Selection_Cancel,           // Cancelling a selection
        Selection_Error,            // Player attempted to do something incorrectly
        Character_Switched,         // A character was changed in a menu
        Action_Prompt,              // A menu with a list of options was opened (subcommands, save slots, etc.)
        Battle_Begin,               // The battle begins and the BattleGUIController opens
        Battle_TurnBegin,           // Player's turn with all available characters
        Battle_LevelUp,             // A message telling the player a character has leveled up
        Count_Tick,                 // Used for incremental rewards, such as gil collecting animation
        Crafting_Open,              // Used when crafting mode opens
        Crafting_Close,              // Used when crafting mode closes
        Craft_Potion,           // When player crafts a white potion
        Craft_Ammo,             // When player crafts white ammo
        Craft_Rune,             // When player crafts a white rune
        PopUp_Open,             // When a popup window opens and the screen focuses on it (as with decisions)
        PopUp_Close,            // When a popup window closes and the screen defocuses from it
        Battle_Status,          // When a status has been reported to the player
        Equip,                  // When equipping an item
        Use_Item,               // When using an item on a character
        Steal_Item,             // When stealing an item during battle
        Save_Game,              // When a game is automatically saved
        Start_Game,
        PopUp_Info,
        Buy_Item,
        Shop_Open,
        Shop_Close,
        Tournament_NextRound,
        Award_XP,
        Treasure_Success,
        Treasure_Enter,
    }
}
