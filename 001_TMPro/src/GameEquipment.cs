/// <summary>
/// A character's equipment slot set. Weapons and gear are held by the character's stances, so this
/// keeps only its owner; its save (EquipmentSave) carries no fields.
/// </summary>
public class GameEquipment
{
    private GameCharacter m_character;

    public GameEquipment(GameCharacter character)
    {
        m_character = character;
    }

    /// <summary>
    /// The save holds nothing to restore.
    /// </summary>
    public GameEquipment(GameCharacter character, EquipmentSave save)
        : this(character)
    {
    }
}
