/// <summary>
/// An object that carries a name and an ID, so lists of them can be given unique names and IDs.
/// </summary>
public interface IObjectID
{
    int ID { get; set; }

    string Name { get; set; }
}
