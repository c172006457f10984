/*
 * Tracks the selected party member and moves the selection with the left and right triggers,
 * skipping empty slots. Open selects the first occupied slot and pushes HandleInput as a menu
 * input handler. Close pops that handler, so calls to Open and Close must be paired.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterStripMenu : MonoBehaviour
{   
    [HideInInspector] public int currentCharacterIndex;
    [HideInInspector] public GameCharacter currentCharacter;

    public void Open()
    {
        this.Init();
        GameManager.InputManager.PushInputHandler(this.HandleInput, InputManager.Mode.Menu);
    }

    //default to first
    public void Init()
    {
        List<GameCharacter> party = GameManager.PartyManager.GetEntireOrderedParty();

        for(int i = 0; i < party.Count; i++)
        {
            if (party[i] != null)
            {
                this.currentCharacter = party[i];
                this.currentCharacterIndex = i;
                break;
            }
        }
    }

    public void Close()
    {
        if (GameManager.InputManager != null)
        {
            GameManager.InputManager.PopHandler(this.HandleInput);
        }
    }

    private void HandleInput()
    {
        if (!this.enabled || !this.gameObject.activeSelf)
        {
            return;
        }

        this.HandleCharacterStrip(GUIManager.GetMenuAction());
    }
    
    private void HandleCharacterStrip(MenuAction action)
    {
        if (action == MenuAction.TriggerRight || action == MenuAction.TriggerLeft)
        {
            List<GameCharacter> party = GameManager.PartyManager.GetEntireOrderedParty();

            int direction = 0;
            if (action == MenuAction.TriggerRight)
            {
                direction = 1;
            }
            else if (action == MenuAction.TriggerLeft)
            {
                direction = -1;
            }

            // Steps in the chosen direction, wrapping at both ends, until it reaches an occupied
            // slot or the starting slot. Example: with party [A, null, B] at index 0, TriggerLeft
            // goes to 2, and TriggerRight from 2 wraps to 0.
            int i = this.currentCharacterIndex;
            int originalIndex = i;
            do
            {
                i += direction;
                if (i >= party.Count)
                {
                    i = 0;
                }
                else if (i < 0)
                {
                    i = party.Count - 1;
                }
            }
            while (party[i] == null && i != originalIndex);

            // With one member, the loop comes back to the starting slot, which is selected again
            // and plays the switch sound.
            if (party[i] != null)
            {
                this.currentCharacterIndex = i;
                this.currentCharacter = party[this.currentCharacterIndex];

                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Character_Switched);
            }
        }
    }
}
