/*
 * Runs a chest action. On activation it plays the lid Animation, if there is one, and waits for
 * the clip length. Then it grants either a fixed item or a rolled drop list, plus currency. It
 * also shows pop-up text, plays the received audio, counts the chest in statistics, and calls
 * Completed. The saved state only records whether opening has begun. Loading a saved chest shows
 * it opened without granting anything again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionChestObject : ActionBaseObject {

    public enum State
    {
        Non,
        LidOpening,
        Opened,
    }

    State state = State.Non;

    public GameItem itemInfo=new GameItem();
    public DropList m_itemDrop = new DropList();
    public int m_currency;
    public int audioID;
    public int itemReceivedAudioID;

    float time;
    float timer;
    bool m_countChest = true;

    public bool IsOpen()
    {
        // True only after the rewards have been granted and the state is Opened.
        if (state == State.Opened) return true; return false;
    }
    protected override void ActivateChild()
    {
        Animation animation = GetComponent<Animation>();
        // The Animation is looked for on this object first, then on its children.
        if (!animation) animation = GetComponentInChildren<Animation>();
        
        if (animation && animation.clip)
        {
            GameManager.AudioManager.PlayAudio(audioID, gameObject);
            animation.Play(animation.clip.name);
            AnimationState animationState = animation[animation.clip.name];
            time = animationState.length;
            timer = Time.time;
            state = State.LidOpening;
            SaveState();
        }
        else
        {
            // Without an animation clip, the rewards are granted at once in the same call.
            LidOpened();
        }
    }

    public override bool CanActivate()
    {
        // A chest can be activated only from Non, so it opens once.
        return (state == State.Non);
    }
    void Update()
    {
        // For example, with timer at 5.0 and a clip length of 1.5, this fires on the first frame
        // at 6.5 or later. LidOpened sets Opened, so it runs only once.
        if (state == State.LidOpening &&timer+time<=Time.time )
        {
            LidOpened();
        }
    }

    void LidOpened()
    {
        // itemInfo is used only when the drop list is null or empty, and any drop entries take
        // precedence over it.
        if (m_itemDrop == null || m_itemDrop.m_dropList.Count == 0)
        {
            BaseItem dbItem = DatabaseItems.GetItem(itemInfo.type, itemInfo.id);
            // If the item is not in the database, the item and its pop-up are skipped, but
            // currency, audio and completion still go ahead.
            if (dbItem)
            {
                GameManager.InventoryManager.AddItem(itemInfo.type, itemInfo.id, itemInfo.Quantity);
                GameManager.TextManager.PopUpText.SpawnText(transform, transform.position, Color.white, BattleDamagePrompt.MovementType.Linear, GameManager.TextWindowManager.GetItemText(itemInfo), itemInfo.DatabaseItem.Icon);
            }
        }
        else
        {
            List<GameItem> droppedItems = m_itemDrop.GetDrop();
            GameManager.InventoryManager.AddItems(droppedItems);
            GameManager.TextManager.SpawnItemsReceivedTextLinear(droppedItems, transform, transform.position);

        }

        // A currency of zero or less adds no money and shows no text.
        if (m_currency > 0)
        {
            GameManager.InventoryManager.AddMoney(m_currency);
            GameManager.TextManager.PopUpText.SpawnText(transform, transform.position, Color.white, BattleDamagePrompt.MovementType.Linear, GameManager.TextWindowManager.GetMoneyText(m_currency), DatabaseLoader.GlobalSettings.gui.m_dalerIcon);
        }
        GameManager.AudioManager.PlayAudio(itemReceivedAudioID,gameObject);
        AddItemComplete();
        if (m_countChest)
        {
            GameManager.StatisticsManager.ChestOpened();
        }
    }

    void AddItemComplete()
    {
        state = State.Opened;
        SaveState();
        Completed();
    }
   

    void SetOpened()
    {
        Animation animation = GetComponent<Animation>();
        if (!animation) animation = GetComponentInChildren<Animation>();
        if (animation && animation.clip)
        {
            AnimationState animationState = animation[animation.clip.name];
            if (animationState)
            {
                animation.Play(animation.clip.name);
                // Playing the clip and then setting normalizedTime to 1 shows the final lid pose
                // without waiting.
                animationState.normalizedTime = 1.0F;
            }
        }
        // This state is not saved and Completed is not called, so a restored chest stays open
        // silently.
        state = State.Opened;
    }

    public override void LoadState()
    {
        int loadedState = GetSavedState();
        if (loadedState == 1)
        {
           SetOpened();
        }
    }

    protected override int GetState()
    {
        // Both LidOpening and Opened are saved as 1, so a chest saved mid-animation reloads as
        // opened. Non saves -1.
        if (state != State.Non)
        {
            return 1;
        }
        return -1;
    }

    /// <summary>
    /// Turning counting off keeps this chest out of StatisticsManager.ChestOpened.
    /// </summary>
    public void SetCount(bool on) { m_countChest = on; }
}
