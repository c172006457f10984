/// <summary>
/// An object that carries a FoMGUID.
/// </summary>
public interface IFoMObject
{
    bool IsValidID();

    void SetID(FoMGUID fomGUID);

    FoMGUID GetID();
}
