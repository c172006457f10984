/*
 * Queues floating battle text and shows it on screen, staggering the prompts that belong to one
 * source. SpawnDamageNumbers and SpawnAbilityUsed turn an ability outcome into a series of
 * SpawnText calls. Those calls resolve the localized text through the text manager and the colour
 * through the battle output settings, then append a DamagePromptInfo to m_promptQueue. Update
 * takes one queued entry per frame and activates it as a pooled BattleDamagePrompt.
 * m_activePrompts records the prompts still showing for each source so that a new one can start
 * 0.5 s after the previous one. The prompt's completion event removes it again, and Reset despawns
 * every tracked prompt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DarkTonic.PoolBoss;

[RequireComponent(typeof(SubscriptionList))]
public class BattleDamageNumbersManager : MonoBehaviour
{
    /// <summary>
    /// The same prefab is registered with the PoolBoss pool in Awake and is the template that
    /// ActivateDamagePrompt spawns from.
    /// </summary>
    [SerializeField]
    private BattleDamagePrompt m_damagePromptPrefab;

    /// <summary>
    /// The minimum amount of time between each damage numbers.
    /// </summary>
    private const float m_delayBetweenPrompts = 0.5f;
    /// <summary>
    /// Queue containing all damage numbers that have yet to appear.
    /// </summary>
    private List<DamagePromptInfo> m_promptQueue;
    /// <summary>
    /// Currently active prompts for each target. Keeps track of prompts for each target to display them in sequence.
    /// </summary>
    private Dictionary<UnityEngine.Object, List<BattleDamagePrompt>> m_activePrompts = new Dictionary<UnityEngine.Object, List<BattleDamagePrompt>>();

    /// <summary>
    /// Contains all the basic data to spawn a damage prompt.
    /// </summary>
    private class DamagePromptInfo
    {
        private UnityEngine.Object m_source;
        private Vector3 m_position;
        private Color m_color;
        private BattleDamagePrompt.MovementType m_moveType;
        private LocalizationInfo m_text;
        private Sprite m_sprite;
        private float m_size;

        /// <summary>
        /// Holds everything ActivateDamagePrompt needs, so a request can wait in the queue. The
        /// text and position are fixed at the time the request is queued, not when it is shown.
        /// </summary>
        public DamagePromptInfo(UnityEngine.Object source, Vector3 position, Color color, BattleDamagePrompt.MovementType moveType, LocalizationInfo text, float size = 1f, Sprite sprite = null)
        {
            m_source = source;
            m_position = position;
            m_color = color;
            m_moveType = moveType;
            m_text = text;
            m_sprite = sprite;
            m_size = size;
        }

        public UnityEngine.Object Source { get { return m_source; } }
        public Vector3 Position { get { return m_position; } }
        public Color Color { get { return m_color; } }
        public BattleDamagePrompt.MovementType MoveType { get { return m_moveType; } }
        public LocalizationInfo Text { get { return m_text; } }
        public Sprite Sprite { get { return m_sprite; } }
        public float Size { get { return m_size; } }
    }

    /// <summary>
    /// Iniit the script.
    /// </summary>
    private void Awake()
    {
        // The queue is created here, so SpawnText must not run before Awake.
        m_promptQueue = new List<DamagePromptInfo>();

        // Initialize the damage prompt pool.
        PoolBoss.CreateNewPoolItem(m_damagePromptPrefab.transform, 16, true, 40, false, "GUI", false);
    }

    /// <summary>
    /// Spawn a prompt to display an ability that has been used.
    /// </summary>
    /// <param name="ability">Ability that was used.</param>
    /// <param name="source">Character that used the ability.</param>
    public void SpawnAbilityUsed(BaseAbility ability, GameCharacter source)
    {
        // Uses the attacker's battle character as the target, and passes the ability as the only
        // formatting argument for the Use_Ability text.
        this.SpawnText(source.battleCharacter, BattleOutput.OutputType.Health_Damage, BattleDamagePrompt.MovementType.Swirl, UtilityTextManager.UtilityType.Use_Ability, ability);
    }

    /// <summary>
    /// Spawns damage numbers for an ability.
    /// </summary>
    public void SpawnDamageNumbers(BattleCharacter target, AbilityResult result)
    {
        // A miss queues only the miss text. Steals, statuses, immunities and the main value are
        // skipped entirely.
        if (result.type == AbilityResult.HitType.Miss)
        {
            this.SpawnText(target, BattleOutput.OutputType.Miss, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Miss);
        }
        else
        {
            // Spawn steal numbers.
            if (result.stealData != null)
            {
                // There are three outcomes. If anything was taken, each item and the currency are
                // shown. If nothing was taken but the target still holds something, the leftovers
                // are shown. Otherwise "nothing to steal" is shown.
                if (result.stealData.m_items.m_items.Count > 0 || result.stealData.currency > 0)
                {
                    for (int i = 0; i < result.stealData.m_items.m_items.Count; i++)
                    {
                        GameItem item = result.stealData.m_items.m_items[i];
                        // Items without a DatabaseItem produce neither text nor sound.
                        if (item.DatabaseItem)
                        {
                            // Picks singular or plural wording: a quantity of 1 uses Stole_Item,
                            // and a quantity of 3 uses Stole_Item_Plural.
                            if (item.Quantity == 1)
                            {
                                this.SpawnText(target, BattleOutput.OutputType.Stole_Item, BattleDamagePrompt.MovementType.Swirl, UtilityTextManager.UtilityType.Stole_Item, item.Quantity, item.DatabaseItem);
                            }
                            else if (item.Quantity > 1)
                            {
                                this.SpawnText(target, BattleOutput.OutputType.Stole_Item, BattleDamagePrompt.MovementType.Swirl, UtilityTextManager.UtilityType.Stole_Item_Plural, item.Quantity, item.DatabaseItem);
                            }
                            // The steal sound plays once for each item that has a database entry,
                            // so two items plus currency play it three times.
                            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Steal_Item);
                        }
                    }

                    // Currency is queued after all items, so it shows last in the sequence for
                    // this target.
                    if (result.stealData.currency > 0)
                    {
                        this.SpawnText(target, BattleOutput.OutputType.Stole_Item, BattleDamagePrompt.MovementType.Swirl, UtilityTextManager.UtilityType.Stole_Currency, result.stealData.currency);
                        GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Steal_Item);
                    }
                }
                else if (result.stealData.m_itemsLeft > 0 || result.stealData.m_currencyLeft > 0)
                {
                    // Both leftover texts can appear, items first and then currency.
                    if (result.stealData.m_itemsLeft > 0)
                    {
                        this.SpawnText(target, BattleOutput.OutputType.Stole_Item, BattleDamagePrompt.MovementType.Swirl, UtilityTextManager.UtilityType.Missed_Items, result.stealData.m_itemsLeft);
                    }
                    if (result.stealData.m_currencyLeft > 0)
                    {
                        this.SpawnText(target, BattleOutput.OutputType.Stole_Item, BattleDamagePrompt.MovementType.Swirl, UtilityTextManager.UtilityType.Missed_Currency, result.stealData.m_currencyLeft);
                    }
                }
                else
                {
                    // Reached only when stealData exists but nothing was taken and nothing is
                    // left.
                    this.SpawnText(target, BattleOutput.OutputType.Stole_Nothing, BattleDamagePrompt.MovementType.Swirl, UtilityTextManager.UtilityType.Nothing_To_Steal);
                }
            }

            // Spawn status changes.
            for (int i = 0; i < result.statusesInflicted.Count; i++)
            {
                // Statuses whose m_displayWhenApplied is false produce no prompt. The others are
                // coloured as positive or negative through their output type.
                ActiveStatus status = result.statusesInflicted[i].Status;
                if (status.m_displayWhenApplied)
                {
                    if (status.m_positiveEffect)
                    {
                        this.SpawnText(target, BattleOutput.OutputType.Status_Positive, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Status_Applied, status);
                    }
                    else
                    {
                        this.SpawnText(target, BattleOutput.OutputType.Status_Negative, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Status_Applied, status);
                    }
                }
            }

            // Spawn status immunities.
            for (int i = 0; i < result.m_statusesNegated.Count; i++)
            {
                // Negated statuses follow the same display flag as inflicted ones, but always use
                // the Status_Immune colour.
                ActiveStatus status = result.m_statusesNegated[i];
                if (status.m_displayWhenApplied)
                {
                    this.SpawnText(target, BattleOutput.OutputType.Status_Immune, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Status_Immune, status);
                }
            }

            // Spawn trait immunities.
            for (int i = 0; i < result.m_abilityImmunities.Count; i++)
            {
                // Each immunity is looked up as an attack affinity.
                var trait = Stats.AbilityAffinity.GetAttackAbility(result.m_abilityImmunities[i]);
                // Each ability immunity is queued without checking the display flag, one prompt
                // per entry.
                this.SpawnText(target, BattleOutput.OutputType.Trait_Immune, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Trait_Immune, trait);
            }

            // Spawn element immunities.
            for (int i = 0; i < result.m_elementImmunities.Count; i++)
            {
                // Element immunities are queued after trait immunities, and always before the main
                // value prompt.
                var element = Stats.ElementalAffinity.GetAttackElement(result.m_elementImmunities[i]);
                this.SpawnText(target, BattleOutput.OutputType.Element_Immune, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Element_Immune, element);
            }

            // Main stat.
            int displayValue = Mathf.Abs(result.value);

            // Only one main-value branch runs, with Death first, then Recover, then the
            // stat-specific number. displayValue is the absolute value, so a result of -35 shows
            // as 35, and the output colour carries the meaning.
            if (result.IsMode(AbilityResult.Mode.Death))
            {
                this.SpawnText(target, BattleOutput.OutputType.Death, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Death);
            }
            else if (result.IsMode(AbilityResult.Mode.Recover))
            {
                this.SpawnText(target, BattleOutput.OutputType.Health_Restoration, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Recover);
            }
            else if (result.statTarget != Stats.empty)
            {
                // Zero mode queues "no damage" only when HasImmunities returns false. When it is
                // true, the immunity prompts above are the only feedback.
                if (result.IsMode(AbilityResult.Mode.Zero))
                {
                    if (!result.HasImmunities())
                    {
                        this.SpawnText(target, BattleOutput.OutputType.No_Damage, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.No_Damage);
                    }
                }
                else if (result.statTarget == Stats.Main.Health)
                {
                    if (result.IsMode(AbilityResult.Mode.Restore))
                    {
                        // Healing uses the rising Swirl movement and the affinity icon and size.
                        this.SpawnText(target, BattleOutput.OutputType.Health_Restoration, BattleDamagePrompt.MovementType.Swirl, UtilityTextManager.UtilityType.Healing, result.AffinityIcon, result.AffinitySize, displayValue);
                    }
                    else
                    {
                        // A critical hit enlarges the number by a quarter. For example, an
                        // affinity size of 1.0 becomes 1.25.
                        float size = result.AffinitySize;
                        // A normal hit queues only the number. Glancing and critical hits queue
                        // their label first.
                        if (result.type == AbilityResult.HitType.Normal)
                        {
                            // Spawn no extra.
                        }
                        else if (result.type == AbilityResult.HitType.Glancing)
                        {
                            this.SpawnText(target, BattleOutput.OutputType.Health_Damage, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Glancing);
                        }
                        else if (result.type == AbilityResult.HitType.Critical)
                        {
                            this.SpawnText(target, BattleOutput.OutputType.Health_Damage_Critical, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Critical);
                            size += 0.25f;
                        }

                        // The number is queued after any label, so with the per-source stagger it
                        // appears at least 0.5 s after the label.
                        this.SpawnText(target, BattleOutput.OutputType.Health_Damage, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Damage, result.AffinityIcon, size, displayValue);
                    }
                }
                else if (result.statTarget == Stats.Main.Amri)
                {
                    if (result.IsMode(AbilityResult.Mode.Restore))
                    {
                        // Amri restoration uses the Damage utility text, with the Mana_Restoration
                        // colour and Swirl movement.
                        this.SpawnText(target, BattleOutput.OutputType.Mana_Restoration, BattleDamagePrompt.MovementType.Swirl, UtilityTextManager.UtilityType.Damage, result.AffinityIcon, result.AffinitySize, displayValue);
                    }
                    else
                    {
                        float size = result.AffinitySize;
                        // Amri has no glancing label. Only a critical hit adds a label and the
                        // size bonus.
                        if (result.type == AbilityResult.HitType.Critical)
                        {
                            this.SpawnText(target, BattleOutput.OutputType.Mana_Damage_Critical, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Critical);
                            size += 0.25f;
                        }

                        this.SpawnText(target, BattleOutput.OutputType.Mana_Damage, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Damage, result.AffinityIcon, size, displayValue);
                    }
                }
                else if (result.statTarget == Stats.Friend.BattleBond)
                {
                    if (result.IsMode(AbilityResult.Mode.Restore))
                    {
                        // FP restoration uses Pop movement, unlike the Swirl used for health and
                        // Amri restoration.
                        this.SpawnText(target, BattleOutput.OutputType.FP_Restoration, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Damage, result.AffinityIcon, result.AffinitySize, displayValue);
                    }
                    else
                    {
                        float size = result.AffinitySize;
                        if (result.type == AbilityResult.HitType.Critical)
                        {
                            // The critical handling mirrors the Amri branch, with the FP colours.
                            this.SpawnText(target, BattleOutput.OutputType.FP_Damage_Critical, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Critical);
                            size += 0.25f;
                        }

                        this.SpawnText(target, BattleOutput.OutputType.FP_Damage, BattleDamagePrompt.MovementType.Pop, UtilityTextManager.UtilityType.Damage, result.AffinityIcon, size, displayValue);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A character with no view queues nothing. Otherwise the position comes from the visual
    /// character's damage-number point at the moment the request is queued.
    /// </summary>
    private void SpawnText(BattleCharacter character, BattleOutput.OutputType outputType, BattleDamagePrompt.MovementType moveType, UtilityTextManager.UtilityType utilityType, Sprite icon, float size, params object[] args)
    {
        if (character.view != null)
        {
            SpawnText(character.view, character.view.VisualCharacter.GetDamageNumberPosition(), outputType, moveType, utilityType, icon, size, args);
        }
    }

    /// <summary>
    /// Same as the overload above, but with no icon and a size of 1.
    /// </summary>
    private void SpawnText(BattleCharacter character, BattleOutput.OutputType outputType, BattleDamagePrompt.MovementType moveType, UtilityTextManager.UtilityType utilityType, params object[] args)
    {
        if (character.view != null)
        {
            SpawnText(character.view, character.view.VisualCharacter.GetDamageNumberPosition(), outputType, moveType, utilityType, null, 1f, args);
        }
    }

    /// <summary>
    /// Spawn a damage prompt based on an utility type.
    /// </summary>
    /// <param name="position">Position to spawn the damage number at.</param>
    /// <param name="outputType">Type of output message.</param>
    /// <param name="utilityType">Type of utility message.</param>
    /// <param name="icon">Optional icon to display with the text.</param>
    /// <param name="size">Size multiplier.</param>
    /// <param name="args">Utility type arguments.</param>
    public void SpawnText(UnityEngine.Object source, Vector3 position, BattleOutput.OutputType outputType, BattleDamagePrompt.MovementType moveType, UtilityTextManager.UtilityType utilityType, Sprite icon, float size, params object[] args)
    {
        // The localized text is built now, so its arguments are read at queue time.
        LocalizationInfo text = GameManager.TextManager.GetText(utilityType, args);
        SpawnText(source, position, outputType, moveType, text, icon, size);
    }

    /// <summary>
    /// Spawn a damage prompt.
    /// </summary>
    /// <param name="position">Position to spawn the damage number at.</param>
    /// <param name="outputType">Damage number type.</param>
    /// <param name="text">Text to display.</param>
    public void SpawnText(UnityEngine.Object source, Vector3 position, BattleOutput.OutputType outputType, BattleDamagePrompt.MovementType moveType, LocalizationInfo text, Sprite icon = null, float size = 1f)
    {
        // Any output type missing from the battle output list falls back to white.
        Color color = GlobalSettings.Instance.battle.battleOutput.GetOutputColor(outputType);
        SpawnText(source, position, color, moveType, text, icon, size);
    }

    /// <summary>
    /// Spawn a damage prompt.
    /// </summary>
    /// <param name="position">Position to spawn the damage number at.</param>
    /// <param name="color">Color of the output.</param>
    /// <param name="text">Text to display.</param>
    /// <param name="sprite">Icon to display with the text.</param>
    /// <param name="size">Size multiplier.</param>
    public void SpawnText(UnityEngine.Object source, Vector3 position, Color color, BattleDamagePrompt.MovementType moveType, LocalizationInfo text, Sprite sprite = null, float size = 1f)
    {
        // A null or destroyed source is dropped here and never reaches the queue.
        if (source != null)
        {
            DamagePromptInfo info = new DamagePromptInfo(source, position, color, moveType, text, size, sprite);
            m_promptQueue.Add(info);
        }
    }

    /// <summary>
    /// Update loop.
    /// </summary>
    private void Update()
    {
        // Shows at most one prompt per frame, in first-in, first-out order. Five requests queued
        // in one frame activate over five frames.
        if (m_promptQueue.Count > 0)
        {
            ActivateDamagePrompt(m_promptQueue[0]);
            m_promptQueue.RemoveAt(0);
        }
    }

    /// <summary>
    /// Unpacks a queued request into the full activation call.
    /// </summary>
    private void ActivateDamagePrompt(DamagePromptInfo info)
    {
        ActivateDamagePrompt(info.Source, info.Position, info.Color, info.MoveType, info.Text, info.Size, info.Sprite);
    }

    private void ActivateDamagePrompt(UnityEngine.Object source, Vector3 position, Color color, BattleDamagePrompt.MovementType moveType, LocalizationInfo text, float size, Sprite sprite)
    {
        // Uses Unity's object truth test, so a source destroyed while its request waited in the
        // queue is skipped.
        if (source)
        {
            // Create the damage prompt object.
            var newPrompt = Instantiator.Instantiate<BattleDamagePrompt>(m_damagePromptPrefab.transform, Vector3.zero, Quaternion.identity, false);
            // With false, the prompt keeps its local transform under the floating-text canvas. Its
            // own WorldToScreen then places it.
            newPrompt.transform.SetParent(GameManager.GUIManager.m_floatingTextCanvas.transform, false);
            // Init runs before Animate, which relies on the move type and canvas alpha set here.
            newPrompt.Init(source, position, color, moveType, text, size, sprite);
            // BattleDamagePrompt raises this event when its fade finishes, and OnPromptComplete
            // then stops tracking it.
            newPrompt.m_onPromptComplete += this.OnPromptComplete;

            // Get a list of active prompts for the target.
            List<BattleDamagePrompt> prompts;
            // The list for a source is created on its first prompt and removed again when it
            // empties.
            if (!m_activePrompts.TryGetValue(source, out prompts))
            {
                prompts = new List<BattleDamagePrompt>();
                m_activePrompts[source] = prompts;
            }

            // Delay and animate the prompt.
            float delay = 0f;
            // StartTime is Time.time plus that prompt's own delay, so it can lie in the future.
            // Example: the last prompt starts at 10.2 and now is 10.5, so 0.3 s have elapsed and
            // the delay is 0.2. Another example: the last prompt starts at 10.7 and now is 10.5,
            // so the elapsed time is -0.2 and the delay is 0.7. This keeps a chain of prompts 0.5
            // s apart.
            if (prompts.Count > 0)
            {
                float startTime = prompts[prompts.Count - 1].StartTime;
                if (Time.time - startTime < m_delayBetweenPrompts)
                {
                    delay = m_delayBetweenPrompts - (Time.time - startTime);
                }
            }
            // Animate hides the object and calls DoAnimate after the delay, or calls it at once
            // when the delay is zero.
            newPrompt.Animate(delay);

            // Keep track of this new prompt.
            prompts.Add(newPrompt);
        }
    }

    /// <summary>
    /// Removing the source key once its list is empty means the next prompt for that source starts
    /// with no delay.
    /// </summary>
    private void OnPromptComplete(BattleDamagePrompt prompt)
    {
        List<BattleDamagePrompt> prompts = null;
        // After Reset has cleared the dictionary, the lookup fails and a late completion does
        // nothing.
        if (m_activePrompts.TryGetValue(prompt.Source, out prompts))
        {
            prompts.Remove(prompt);
            if (prompts.Count == 0)
            {
                m_activePrompts.Remove(prompt.Source);
            }
        }
    }

    /// <summary>
    /// Is the trait allowed to display.
    /// </summary>
    private bool TraitVisible(AbilityComponent.ModInfo.AbilityAffinity trait)
    {
        switch(trait)
        {
            case AbilityComponent.ModInfo.AbilityAffinity.Melee:
            case AbilityComponent.ModInfo.AbilityAffinity.Ranged:
            case AbilityComponent.ModInfo.AbilityAffinity.Damage:
            case AbilityComponent.ModInfo.AbilityAffinity.Restore:
            case AbilityComponent.ModInfo.AbilityAffinity.Physical:
            case AbilityComponent.ModInfo.AbilityAffinity.Magical:
            case AbilityComponent.ModInfo.AbilityAffinity.Piercing:
            case AbilityComponent.ModInfo.AbilityAffinity.Slashing:
            case AbilityComponent.ModInfo.AbilityAffinity.Exploding:
            case AbilityComponent.ModInfo.AbilityAffinity.Crushing:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Despawns every prompt still tracked per source, then forgets all sources.
    /// </summary>
    public void Reset()
    {
        foreach (var prompts in m_activePrompts.Values)
        {
            for (int i = 0; i < prompts.Count; ++i)
            {
                // Prompts that Unity has already destroyed compare equal to null and are skipped.
                if (prompts[i] != null)
                {
                    Instantiator.Despawn(prompts[i].transform);
                }
            }
        }

        m_activePrompts.Clear();
    }
}
