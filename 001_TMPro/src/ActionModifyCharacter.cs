/// <summary>
/// Changes a party character's stance by index and ends; SetStance is the only mode.
/// </summary>
[Action("Party/Modify Character", ActionAttribute.ActionType.Content)]
public class ActionModifyCharacter : ActionBase
{
  public ActionModifyCharacter.Type m_type;
  [DatabaseList("Player/Characters/", false, true)]
  public int m_characterID;
  public int m_stanceIndex;

  protected override void Activate()
  {
    if (this.m_type == ActionModifyCharacter.Type.SetStance)
      this.SetStance();
    this.EndAction();
  }

  /// <summary>
  /// Skips silently when no party character has the id.
  /// </summary>
  private void SetStance()
  {
    GameCharacter character = GameManager.PartyManager.GetCharacter(this.m_characterID);
    if (character == null)
      return;
    character.stances.SetStance(this.m_stanceIndex);
  }

  public enum Type
  {
    SetStance,
  }
}
