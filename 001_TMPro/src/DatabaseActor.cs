/// <summary>
/// Database entry for a cutscene actor that stores a localized name ID and a visual character ID.
/// Loading or unloading this entry also loads or unloads that visual character, which is resolved
/// through DatabaseLoader on each access.
/// </summary>
public class DatabaseActor : BaseAsset {

    public int actorLocNameID;
    public int visualActor;

    public DatabaseCharacter VisualActor
    {
        get { return DatabaseLoader.VisualCharacters.GetAsset(visualActor); }
    }

    protected override void LoadChild()
    {
        base.LoadChild();
        if (VisualActor)
        {
            VisualActor.Load();
        }
    }
    protected override void UnLoadChild()
    {
        base.UnLoadChild();
        if (VisualActor)
        {
            VisualActor.UnLoad();
        }
    }
}
