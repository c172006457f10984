/*
 * Auto-equips a database item onto a party character and ends; Equip is the only mode.
 */
using UnityEngine;

[Action("Party/Modify Equipment", ActionAttribute.ActionType.Content)]
public class ActionEquipment : ActionBase
{
  public ActionEquipment.EquipmentAction m_equipmentAction;
  public GameItem m_item;
  public int m_characterID;

  protected override void Activate()
  {
    if (this.m_equipmentAction == ActionEquipment.EquipmentAction.Equip)
      this.Equip();
    this.EndAction();
  }

  /// <summary>
  /// Does nothing if the character or the database item cannot be found.
  /// </summary>
  private void Equip()
  {
    GameCharacter character = GameManager.PartyManager.GetCharacter(this.m_characterID);
    BaseItem obj = DatabaseItems.GetItem(this.m_item.type, this.m_item.id);
    if (!((Object) obj != (Object) null) || character == null)
      return;
    character.TryAutoEquip(obj);
  }

  public enum EquipmentAction
  {
    Equip,
  }
}
