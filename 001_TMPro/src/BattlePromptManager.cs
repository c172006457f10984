/*
 * Queues timed text prompts for the battle screen and shows them one at a time, in arrival order.
 * Event methods turn a BattlePromptSelection into a line ID, a duration and a pause flag, then
 * build a BattlePrompt. AddPrompt shows the prompt at once when nothing is on screen and queues it
 * otherwise. Update polls the current prompt's timer, and FinishPrompt either moves to the next
 * queued prompt or clears the screen. A prompt flagged to pause the action queue holds the turn
 * flow until FinishPrompt calls the turn manager's UpdateTurn.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class BattlePromptSelection
{
    /// <summary>
    /// Non shows nothing, Auto uses the event's utility text line with the default timing and no
    /// pause, and Custom uses m_locID, m_time and m_pauseActionQueue from this object.
    /// </summary>
    public enum UseType
    {
        Non,
        Auto,
        Custom
    }

    public int m_locID;
    public bool m_pauseActionQueue;
    public UseType m_useType = UseType.Auto;

    public float m_time = 1f;

    public bool IsAuto()
    {
        return m_useType == BattlePromptSelection.UseType.Auto;
    }

    public bool IsCustom()
    {
        return m_useType == BattlePromptSelection.UseType.Custom;
    }

    public bool DoUse()
    {
        return !(m_useType == BattlePromptSelection.UseType.Non);
    }
}


//To show any battle prompts.
public class BattlePromptManager : MonoBehaviour
{
    enum State
    {
        Non,
        Running
    }

    /// <summary>
    /// When set, every prompt on screen counts as pausing the action queue, whatever its own flag
    /// says.
    /// </summary>
    public bool m_promptsPauseActionQueue;
    public bool showPrompts = true;

    List<BattlePrompt> promptQueue;
    BattlePrompt currentPrompt;
    State state;

    /// <summary>
    /// True only while a prompt is on screen and it pauses the action queue, either by its own flag
    /// or through m_promptsPauseActionQueue.
    /// </summary>
    public bool WaitForRemainingPrompts
    {
        get { return ShouldPause(); }
    }

    public void Init()
    {
        promptQueue = new List<BattlePrompt>();
        state = State.Running;
    }

    /// <summary>
    /// Nothing is polled until Init, or the first prompt shown, sets the state to Running.
    /// </summary>
    void Update()
    {
        if (state == State.Running)
        {
            UpdatePrompts();
        }
    }

    void UpdatePrompts()
    {
        if (currentPrompt != null && currentPrompt.Update())
        {
            FinishPrompt();
        }
    }

    public void ItemStolen(GameCharacter.GameInventory.StealEvent stealData)
    {
    }

    public void AbilityUsed(BaseAbility ability, GameCharacter source)
    {
        // Goes straight to pop-up text, outside the prompt queue and without checking showPrompts.
        GameManager.TextManager.PopUpText.SpawnAbilityUsed(ability, source);
    }

    public void AbilityCharged(BattlePromptSelection promptSettings, BaseAbility ability, GameCharacter source)
    {
        ShowBattlePrompt(promptSettings, UtilityTextManager.UtilityType.Ability_Charged, ability, source.character);
    }

    public void AbilityCharging(BattlePromptSelection promptSettings, BaseAbility ability, GameCharacter source)
    {
        ShowBattlePrompt(promptSettings, UtilityTextManager.UtilityType.Ability_Charging, ability, source.character);
    }

    public void CharacterFled(BattlePromptSelection promptSettings, GameCharacter source)
    {
        ShowBattlePrompt(promptSettings, UtilityTextManager.UtilityType.Character_Fled, source.character);
    }

    public void CharacterFeignedDeath(BattlePromptSelection promptSettings, GameCharacter source)
    {
        ShowBattlePrompt(promptSettings, UtilityTextManager.UtilityType.Character_FeignedDeath, source.character);
    }

    public void CharacterLearnedAbility(BattlePromptSelection promptSettings, GameCharacter source, RuneItem abilityLearned)
    {
        ShowBattlePrompt(promptSettings, UtilityTextManager.UtilityType.Learned_Ability, source.character, abilityLearned);
    }

    public void CharacterLearnedNothing()
    {
        // No BattlePromptSelection gates this line, so it is queued whenever showPrompts is on.
        ShowBattlePrompt(GameManager.TextManager.GetUtilityID(UtilityTextManager.UtilityType.Learned_Nothing));
    }

    void ShowBattlePrompt(BattlePromptSelection promptSettings, UtilityTextManager.UtilityType utilityType, params object[] args)
    {
        if (promptSettings.DoUse())
        {
            if (promptSettings.IsAuto())
            {
                int lineID = GameManager.TextManager.GetUtilityID(utilityType);
                // args is already an object array, so it becomes the params array itself rather
                // than one wrapped element. This path ends in the overload that uses the global
                // battle prompt time and no pause.
                ShowBattlePrompt(lineID, args);
            }
            else
            {
                ShowBattlePrompt(promptSettings.m_locID, promptSettings.m_time, promptSettings.m_pauseActionQueue, args);
            }
        }
    }

    public void ShowBattlePrompt(int lineID, float time, bool pauseActionQueue, params object[] args)
    {
        if (showPrompts)
        {
            // With showPrompts off, the prompt is dropped rather than queued.
            BattlePrompt prompt = new BattlePrompt(lineID, time, pauseActionQueue, args);
            AddPrompt(prompt);
        }
    }

    public void ShowBattlePrompt(int lineID, float time, params object[] args)
    {
        ShowBattlePrompt(lineID, GlobalSettings.Instance.battle.battlePromptTime, false, args);
    }

    public void ShowBattlePrompt(int lineID, params object[] args)
    {
        ShowBattlePrompt(lineID, 1f, args);
    }

    void AddPrompt(BattlePrompt newPrompt)
    {
        if (currentPrompt != null)
        {
            promptQueue.Add(newPrompt);
        }
        else
        {
            InitPrompt(newPrompt);
        }
    }

    void InitPrompt(BattlePrompt newPrompt)
    {
        // The first prompt initialises the manager if Init was not called. Nothing queued is lost
        // when Init replaces promptQueue, because AddPrompt only queues while a prompt is current.
        if (state != State.Running)
        {
            Init();
        }
        currentPrompt = newPrompt;
        currentPrompt.Show();
    }

    void FinishPrompt()
    {
        if (promptQueue.Count > 0)
        {
            // The queue is first in, first out. If the next prompt also pauses, the turn is not
            // updated here, and the pause carries over to the new prompt.
            BattlePrompt newPrompt = promptQueue[0];
            promptQueue.RemoveAt(0);

            //If the current prompt is synching with something that needs to be done, but the new does not. Free it up by doing it. Then display the new one.
            if (currentPrompt.m_pauseActionQueue && !newPrompt.m_pauseActionQueue && !m_promptsPauseActionQueue)
            {
                currentPrompt = null;
                BattleManager.Instance.turnManager.UpdateTurn();
            }

            InitPrompt(newPrompt);
        }
        else
        {
            // ShouldPause runs before currentPrompt is cleared, so a prompt that held the turn flow
            // releases it from this branch.
            bool shouldPause = ShouldPause();
            currentPrompt = null;
            if (shouldPause)
            {
                BattleManager.Instance.turnManager.UpdateTurn();
            }
        }
    }

    private bool ShouldPause()
    {
        if(currentPrompt != null)
        {
            return currentPrompt.m_pauseActionQueue || m_promptsPauseActionQueue;
        }
        return false;
    }

    /// <summary>
    /// Fades the current window and drops queued prompts but leaves currentPrompt set. Update
    /// therefore still runs it through FinishPrompt when its timer expires, and a pausing prompt
    /// still releases the turn.
    /// </summary>
    public void Finish()
    {
        if (currentPrompt != null)
        {
            currentPrompt.Finish();
        }
        promptQueue.Clear();
    }

    public void Reset()
    {
        Finish();
    }

    public class BattlePrompt
    {
        public string text;

        public float m_time;
        public float timer;

        object[] args;
        int promptLineID;
        TextWindow window;
        public bool m_pauseActionQueue;

        /// <summary>
        /// Init
        /// </summary>
        public BattlePrompt(int promptLineID, float time, bool pauseActionQueue, params object[] args)
        {
            this.promptLineID = promptLineID;
            this.args = args;
            this.m_time = time;
            this.m_pauseActionQueue = pauseActionQueue;
        }

        /// <summary>
        /// Show the prompt
        /// </summary>
        public void Show()
        {
            // Start time that Update measures m_time from.
            timer = Time.time;

            BattleMenu canvas = GameManager.GUIManager.battleCanvas;
            window = canvas.battlePrompt;
            window.gameObject.SetActive(true);
            window.ShowDialogWindow(null, new LocalizationInfo(promptLineID, args), null, null, TextWindow.Type.Trigger_Close, false, true);
        }

        /// <summary>
        /// Show the text for a certain time.
        /// </summary>
        public bool Update()
        {
            // Example: a prompt shown at Time.time 10 with m_time 1.5 ends on the first Update at
            // or after 11.5.
            if (timer + m_time <= Time.time)
            {
                Finish();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finish
        /// </summary>
        public void Finish()
        {
            // Only a window still active in the hierarchy is faded; a prompt that was never shown
            // has no window.
            if (window != null && window.gameObject.activeInHierarchy)
            {
                window.FadeOut();
            }
        }
    }
}
