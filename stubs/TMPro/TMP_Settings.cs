// Plain stand-in for TextMeshPro (TMPro): the enums and the colour gradient of a text's settings.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, TopRight = 260,
        Left = 513, Right = 516,
        BottomLeft = 1025, BottomRight = 1028,
        BaselineLeft = 2049, BaselineRight = 2052,
        MidlineLeft = 4097, MidlineRight = 4100,
    }

    public enum TextOverflowModes { Overflow = 0 }

    [System.Flags]
    public enum FontStyles { Normal = 0 }

    public enum TextureMappingOptions { Character = 0 }

    [System.Serializable]
    public struct VertexGradient
    {
    }
}
