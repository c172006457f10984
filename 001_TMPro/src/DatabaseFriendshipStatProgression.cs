/// <summary>
/// Asset that holds a friendship stat progression definition, empty by default.
/// </summary>
public class DatabaseFriendshipStatProgression : BaseAsset {

    public StatProgressionSystem.FriendshipStatProgression m_statProgression = new StatProgressionSystem.FriendshipStatProgression();

    public DatabaseFriendshipStatProgression() { }
}
