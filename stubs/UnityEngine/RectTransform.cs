// Plain stand-in for the Unity engine: RectTransform, a Transform that holds the layout values
// set on it; its rect is worked out from its parent's rect, anchors, sizeDelta and pivot as in
// Unity. Also DrivenRectTransformTracker (records nothing) and, for UI text, TextGenerator and
// UIVertex (no text is laid out: a generator holds no characters).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        Vector2 ParentSize { get { var p = parent as RectTransform; return p == null ? Vector2.zero : p.rect.size; } }

        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(ParentSize, anchorMax - anchorMin) + sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); Vector3 p = localPosition; localPosition = new Vector3(p.x, p.y, value.z); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 delta = sizeDelta;
            delta[i] = size - ParentSize[i] * (anchorMax[i] - anchorMin[i]);
            sizeDelta = delta;
        }
    }

    [Flags]
    public enum DrivenTransformProperties
    {
        None = 0, All = -1, AnchoredPositionX = 2, AnchoredPositionY = 4, AnchoredPositionZ = 8, Rotation = 16,
        ScaleX = 32, ScaleY = 64, ScaleZ = 128, AnchorMinX = 256, AnchorMinY = 512, AnchorMaxX = 1024, AnchorMaxY = 2048,
        SizeDeltaX = 4096, SizeDeltaY = 8192, PivotX = 16384, PivotY = 32768,
        AnchoredPosition = 6, AnchoredPosition3D = 14, Scale = 224, AnchorMin = 768, AnchorMax = 3072, Anchors = 3840, SizeDelta = 12288, Pivot = 49152,
    }

    // In the editor it locks the driven values against edits; at run time it does nothing.
    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }
        public void Clear() { }
    }

    public struct UIVertex
    {
        public Vector3 position;
    }

    public sealed class TextGenerator
    {
        readonly List<UIVertex> m_verts = new List<UIVertex>();
        public int characterCount { get { return m_verts.Count / 4; } }
        public IList<UIVertex> verts { get { return m_verts; } }
    }
}
