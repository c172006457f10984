/// <summary>
/// Asset that holds a character stat progression definition, empty by default.
/// </summary>
public class DatabaseCharacterStatProgression : BaseAsset {

    public StatProgressionSystem.CharacterStatProgression m_statProgression = new StatProgressionSystem.CharacterStatProgression();

    public DatabaseCharacterStatProgression() { }
}
