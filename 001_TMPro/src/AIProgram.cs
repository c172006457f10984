/*
 * Holds one enemy AI's configuration: turn limits for stances and specials, melee and ranged
 * ability schedules, a target-selection rule and a bespoke program type. Instantiate turns the
 * configuration into a per-character runtime instance, picking a bespoke subclass from
 * m_bespokeProgram. Bespoke ability and status keys are read by reflection from a static property
 * on the mapped bespoke type, and those keys look up IDs in m_bespokeAbilities or
 * m_bespokeStatuses that DatabaseLoader resolves into assets. ChooseTarget dispatches on
 * targetMethod to one of several linear scans over the candidate list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIProgram : BaseAsset
{
  #region variables

  [TooltipAttribute("The target must remain in their current stance for this many turns, unless they are forced into it")]
  public int minimumTurnsPerStance;

  [TooltipAttribute("The target cannot use a special unless this many turns have elapsed since their last special")]
  public int minimumTurnsPerSpecial;

  [TooltipAttribute("The target changes to the next stance on their list if they get hit")]
  public bool m_changeStanceOnHit;

  public List<AbilitySchedule> m_meleeAbilitySchedules = new List<AbilitySchedule>();
  public List<AbilitySchedule> m_rangedAbilitySchedules = new List<AbilitySchedule>();

  public enum TargetMethod
  {
    Default,
    Random,
    LowestHP,
    HighestHP,
    Fittest,
    Unfittest
  }

  public TargetMethod targetMethod;

  public BespokeAIType m_bespokeProgram;
  /// <summary>
  /// Used only for reflective key lookup. BespokeAIType.None has no entry, so GetBespokeKeys
  /// returns null for it, and a new bespoke type needs an entry here as well as a case in
  /// Instantiate.
  /// </summary>
  private static Dictionary<BespokeAIType, System.Type> m_bespokeProgramTypes = new Dictionary<BespokeAIType, System.Type>()
        {
            { BespokeAIType.FlatDog, typeof(BespokeAI_FlatDog) },
            { BespokeAIType.ScaleDemon, typeof(BespokeAI_ScaleDemon) },
            { BespokeAIType.Barnacle, typeof(BespokeAI_Barnacle) },
            { BespokeAIType.ValvurIchabo, typeof(BespokeAI_ValvurIchabo) },
            { BespokeAIType.Sharaan, typeof(BespokeAI_Sharaan) },
            { BespokeAIType.Nahraan, typeof(BespokeAI_Nahraan) },
        };

  /// <summary>
  /// The mapped bespoke type must expose a static property with exactly this name holding a
  /// List&lt;string&gt;, or no keys are found.
  /// </summary>
  private const string m_bespokeAbilityKeysPropertyName = "m_abilityKeys";
  private const string m_bespokeStatusKeysPropertyName = "m_statusKeys";

  // Keys used to identify specific bespoke abilities by their assigned roles
  // e.g. FlatDog offensiveAbility = m_bespokeProgram.GetBespokeAbility( offensiveAbilityKey );
  [SerializeField]
  public IDDictionary m_bespokeAbilities = new IDDictionary();

  [SerializeField]
  public IDDictionary m_bespokeStatuses = new IDDictionary();
  #endregion variables

  #region methods

  public List<string> GetBespokeAbilityKeys()
  {
    return GetBespokeKeys(m_bespokeAbilityKeysPropertyName);
  }

  public List<string> GetBespokeStatusKeys()
  {
    return GetBespokeKeys(m_bespokeStatusKeysPropertyName);
  }

  /// <summary>
  /// Returns null in three cases: when the program type is unmapped, when it lacks the property, or
  /// when the property's value is not a List&lt;string&gt;, since the as cast yields null.
  /// </summary>
  private List<string> GetBespokeKeys(string propertyName)
  {
    if (!m_bespokeProgramTypes.ContainsKey(m_bespokeProgram))
      return null;

    System.Type program = m_bespokeProgramTypes[m_bespokeProgram];

    if (!FoMUtility.HasProperty(program, propertyName))
      return null;

    return FoMUtility.GetStaticPropertyValue(program, propertyName) as List<string>;
  }

  /// <summary>
  /// Returns null for an unassigned key; otherwise the stored ID is resolved through the abilities
  /// database.
  /// </summary>
  public BaseAbility GetBespokeAbility(string key)
  {
    if (!m_bespokeAbilities.ContainsKey(key))
      return null;

    return DatabaseLoader.Abilities.GetAsset(m_bespokeAbilities[key]);
  }

  public BaseStatus GetBespokeStatus(string key)
  {
    if (!m_bespokeStatuses.ContainsKey(key))
      return null;

    // Statuses resolve through the active statuses database rather than the abilities one.
    return DatabaseLoader.ActiveStatuses.GetAsset(m_bespokeStatuses[key]);
  }

  /// <summary>
  /// Default, and any value not listed, returns null rather than a character.
  /// </summary>
  public BattleCharacter ChooseTarget(List<BattleCharacter> targets)
  {
    BattleCharacter t = null;

    switch (targetMethod)
    {
      case TargetMethod.HighestHP:
        t = GetHighestHP(targets);
        break;
      case TargetMethod.LowestHP:
        t = GetLowestHP(targets);
        break;
      case TargetMethod.Fittest:
        t = GetFittest(targets);
        break;
      case TargetMethod.Unfittest:
        t = GetUnfittest(targets);
        break;
      case TargetMethod.Random:
        t = GetRandom(targets);
        break;
      case TargetMethod.Default:
      default:
        t = null;
        break;
    }

    return t;
  }

  /// <summary>
  /// The strict comparison keeps the earliest of tied characters: with health 5, 3, 3 the first 3
  /// wins. An empty list returns null.
  /// </summary>
  public BattleCharacter GetLowestHP(List<BattleCharacter> targets)
  {
    BattleCharacter target = null;
    int lowestHP = int.MaxValue;

    foreach (BattleCharacter character in targets)
    {
      if (character.CurrentHealth < lowestHP)
      {
        target = character;
        lowestHP = character.CurrentHealth;
      }
    }

    return target;
  }

  public BattleCharacter GetHighestHP(List<BattleCharacter> targets)
  {
    BattleCharacter target = null;
    // Starting at int.MinValue lets the first character always qualify.
    int highestHP = int.MinValue;

    foreach (BattleCharacter character in targets)
    {
      if (character.CurrentHealth > highestHP)
      {
        target = character;
        highestHP = character.CurrentHealth;
      }
    }
    return target;
  }

  public BattleCharacter GetFittest(List<BattleCharacter> targets)
  {
    BattleCharacter target = null;
    // A NaN fitness compares false against anything, so such a character is never chosen.
    float fittest = Mathf.NegativeInfinity;

    foreach (BattleCharacter character in targets)
    {
      float fitness = AIHeuristics.GetCharacterFitness(character);

      if (fitness > fittest)
      {
        target = character;
        fittest = fitness;
      }
    }
    return target;
  }

  public BattleCharacter GetUnfittest(List<BattleCharacter> targets)
  {
    BattleCharacter target = null;
    // Mirror of GetFittest: the strict less-than keeps the first of equally unfit characters, and
    // an empty list returns null.
    float unfittest = Mathf.Infinity;

    foreach (BattleCharacter character in targets)
    {
      float fitness = AIHeuristics.GetCharacterFitness(character);

      if (fitness < unfittest)
      {
        target = character;
        unfittest = fitness;
      }
    }
    return target;
  }

  /// <summary>
  /// The integer Random.Range excludes its upper bound, so the index falls in 0 to Count - 1. The
  /// list must be non-empty, because Range(0, 0) gives 0 and indexing an empty list throws.
  /// </summary>
  public BattleCharacter GetRandom(List<BattleCharacter> targets)
  {
    int index = Random.Range(0, targets.Count);
    return targets[index];
  }

  public AIProgramInstance Instantiate(BattleCharacter character)
  {
    // Each bespoke case receives this asset, so the instance can read its schedules and bespoke
    // keys. None yields a plain AIProgramInstance, and unlisted enum values yield null.
    switch (m_bespokeProgram)
    {
      case BespokeAIType.FlatDog:
        return new BespokeAI_FlatDog(this, character);

      case BespokeAIType.ScaleDemon:
        return new BespokeAI_ScaleDemon(this, character);

      case BespokeAIType.Barnacle:
        return new BespokeAI_Barnacle(this, character);

      case BespokeAIType.ValvurIchabo:
        return new BespokeAI_ValvurIchabo(this, character);

      case BespokeAIType.Sharaan:
        return new BespokeAI_Sharaan(this, character);

      case BespokeAIType.Nahraan:
        return new BespokeAI_Nahraan(this, character);

      case BespokeAIType.None:
        return new AIProgramInstance(this, character);

      default:
        return null;
    }
  }

  #endregion methods
}
