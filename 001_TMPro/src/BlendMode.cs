/// <summary>
/// The rendering modes of the Standard shader, as stored in a material's "_Mode" value.
/// </summary>
public enum BlendMode
{
    Opaque,
    Cutout,
    Fade,
    Transparent
}
