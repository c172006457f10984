/*
 * Starts a battle and routes its outcome to follow-up activator lists before ending. Parameters
 * come from the first or a random entry in m_settings whose requirement passes, or, when
 * m_settings is empty, from the action's own fields. DoCombat stores the chosen outcome lists in
 * the m_current* fields and subscribes to battle manager outcome events only for non-empty lists.
 * Those handlers activate the listed activators and end the action when they complete. EndOfCombat
 * ends the action directly for an outcome whose list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Action("Combat", ActionAttribute.ActionType.Content)]
public class ActionCombat : ActionBase
{
  /// <summary>
  /// Outcome lists for the battle in progress, assigned by reference from either the action's
  /// fields or the chosen CombatSettings.
  /// </summary>
  private List<int> m_currentActionsOnSuccess = new List<int>();
  private List<int> m_currentActionsOnDraw = new List<int>();
  private List<int> m_currentActionsOnFail = new List<int>();
  private List<int> m_currentActionsOnFailNonInterrupt = new List<int>();
  /// <summary>
  /// Selects among m_settings; ignored when m_settings is empty.
  /// </summary>
  public ActionCombat.ChooseMode m_chooseMode;
  public BattleModifier modifier = new BattleModifier();
  public bool doTransition = true;
  /// <summary>
  /// Fallback outcome lists used only when m_settings is empty; entries are ids passed to the
  /// action manager's ActivateActivators.
  /// </summary>
  public List<int> m_actionsOnSuccess = new List<int>();
  public List<int> m_actionsOnDraw = new List<int>();
  public List<int> m_actionsOnFail = new List<int>();
  public List<int> m_actionsOnFailNonInterrupt = new List<int>();
  /// <summary>
  /// Alternative battle setups, each gated by its own requirement.
  /// </summary>
  public List<ActionCombat.CombatSettings> m_settings = new List<ActionCombat.CombatSettings>();
  public int combatID;

  protected override void Activate()
  {
    // If settings exist but none is valid, no battle starts and the action ends at once.
    if (this.m_settings.Count > 0)
    {
      ActionCombat.CombatSettings combat = this.GetCombat();
      if (combat != null)
        this.DoCombat(combat);
      else
        this.EndAction();
    }
    else
      this.DoCombat(this.combatID, this.modifier, this.doTransition, this.m_actionsOnSuccess, this.m_actionsOnFail, this.m_actionsOnDraw, this.m_actionsOnFailNonInterrupt);
  }

  private void DoCombat(ActionCombat.CombatSettings settings)
  {
    this.DoCombat(settings.m_combatID, settings.m_modifier, settings.m_doTransition, settings.m_actionsOnSuccess, settings.m_actionsOnFail, settings.m_actionsOnDraw, settings.m_actionsOnFailNonInterrupt);
  }

  /// <summary>
  /// Each subscription is made only for a non-empty list, so an outcome without follow-ups has no
  /// handler here and is ended by EndOfCombat instead.
  /// </summary>
  private void DoCombat(int combatID, BattleModifier modifier, bool doTransition, List<int> actionsOnSuccess, List<int> actionsOnFail, List<int> actionsOnDraw, List<int> actionsOnFailNonInterrupt)
  {
    this.m_currentActionsOnSuccess = actionsOnSuccess;
    if (this.m_currentActionsOnSuccess.Count > 0)
      GameManager.BattleManager.m_onBattleVictory += new BattleManager.BattleEndAction(this.OnCombatSucess);
    this.m_currentActionsOnFail = actionsOnFail;
    if (this.m_currentActionsOnFail.Count > 0)
      GameManager.BattleManager.m_onBattleDefeat += new BattleManager.BattleEndAction(this.OnCombatDefeat);
    this.m_currentActionsOnDraw = actionsOnDraw;
    if (this.m_currentActionsOnDraw.Count > 0)
      GameManager.BattleManager.m_onBattleFlee += new BattleManager.BattleEndAction(this.OnCombatDraw);
    this.m_currentActionsOnFailNonInterrupt = actionsOnFailNonInterrupt;
    if (this.m_currentActionsOnFailNonInterrupt.Count > 0)
      GameManager.BattleManager.m_onBattleDefeatNonInterrupt += new BattleManager.BattleEndAction(this.OnCombatDefeatNonInterrupt);
    GameManager.Instance.InitBattle(combatID, modifier, new BattleManager.BattleCompleteEvent(this.EndOfCombat), doTransition);
  }

  /// <summary>
  /// First returns the earliest valid entry; Random picks uniformly among valid ones, e.g. three
  /// valid entries give Random.Range(0, 3), an index from 0 to 2. Returns null when none is valid.
  /// </summary>
  private ActionCombat.CombatSettings GetCombat()
  {
    if (this.m_chooseMode == ActionCombat.ChooseMode.First)
    {
      for (int index = 0; index < this.m_settings.Count; ++index)
      {
        if (this.m_settings[index].IsValid())
          return this.m_settings[index];
      }
    }
    else if (this.m_chooseMode == ActionCombat.ChooseMode.Random)
    {
      List<ActionCombat.CombatSettings> combatSettingsList = new List<ActionCombat.CombatSettings>();
      for (int index = 0; index < this.m_settings.Count; ++index)
      {
        if (this.m_settings[index].IsValid())
          combatSettingsList.Add(this.m_settings[index]);
      }
      if (combatSettingsList.Count > 0)
        return combatSettingsList[UnityEngine.Random.Range(0, combatSettingsList.Count)];
    }
    return (ActionCombat.CombatSettings) null;
  }

  private void OnCombatSucess()
  {
    this.ActivateObjects(this.m_currentActionsOnSuccess);
  }

  private void OnCombatDefeat()
  {
    this.ActivateObjects(this.m_currentActionsOnFail);
  }

  private void OnCombatDefeatNonInterrupt()
  {
    this.ActivateObjects(this.m_currentActionsOnFailNonInterrupt);
  }

  private void OnCombatDraw()
  {
    this.ActivateObjects(this.m_currentActionsOnDraw);
  }

  /// <summary>
  /// The action ends only after all listed activators complete.
  /// </summary>
  protected void ActivateObjects(List<int> actions)
  {
    GameManager.ActionManager.ActivateActivators(actions, new ActionManager.ActionCompleted(this.EndAction));
  }

  /// <summary>
  /// For an outcome that has follow-up actions, ending is left to activator completion; Defeat
  /// checks only the interrupting fail list, not the non-interrupt one.
  /// </summary>
  private void EndOfCombat(BattleResult result)
  {
    switch (result)
    {
      case BattleResult.Victory:
        if (this.m_currentActionsOnSuccess.Count != 0)
          break;
        this.EndAction();
        break;
      case BattleResult.Defeat:
        if (this.m_currentActionsOnFail.Count != 0)
          break;
        this.EndAction();
        break;
      case BattleResult.Draw:
        if (this.m_currentActionsOnDraw.Count != 0)
          break;
        this.EndAction();
        break;
    }
  }

  public enum ChooseMode
  {
    First,
    Random,
  }

  [Serializable]
  public class CombatSettings
  {
    public List<int> m_actionsOnSuccess = new List<int>();
    public List<int> m_actionsOnDraw = new List<int>();
    public List<int> m_actionsOnFail = new List<int>();
    public List<int> m_actionsOnFailNonInterrupt = new List<int>();
    public int m_combatID;
    public ActionRequirement m_requirements = new ActionRequirement();
    public BattleModifier m_modifier = new BattleModifier();
    public bool m_doTransition = true;

    /// <summary>
    /// Valid while its requirement is currently met.
    /// </summary>
    public bool IsValid()
    {
      return this.m_requirements.IsRequirementMet();
    }
  }
}
