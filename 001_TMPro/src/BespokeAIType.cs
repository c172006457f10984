/// <summary>
/// A hand-written AI program for one boss; AIProgram maps each type to its BespokeAI class.
/// </summary>
public enum BespokeAIType
{
    None,
    FlatDog,
    ScaleDemon,
    Barnacle,
    ValvurIchabo,
    Sharaan,
    Nahraan
}
