/// <summary>
/// The look of a button glyph: the plain icon or its stroked (outlined) version.
/// </summary>
public enum ButtonIconStyle
{
    Normal,
    Stroked
}
