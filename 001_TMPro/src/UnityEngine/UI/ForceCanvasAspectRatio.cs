/*
 * Holds a RectTransform at a fixed aspect ratio, recalculating whenever its dimensions change and
 * the screen aspect differs from the last one applied. When the screen is at least as wide as the
 * ratio, the width is driven from the height; otherwise the height is driven from the width. The
 * driven axis is registered with the tracker so the editor locks it. Disabling clears the tracker
 * and the cached aspect so that re-enabling recomputes.
 */
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class ForceCanvasAspectRatio : UIBehaviour, ILayoutSelfController
    {
        public enum AspectMode
        {
            None,
            WidthControlsHeight,
            HeightControlsWidth,
            FitInParent,
            EnvelopeParent
        }

        [NonSerialized] private RectTransform m_Rect;

        private RectTransform rectTransform
        {
            get
            {
                if (m_Rect == null)
                {
                    m_Rect = GetComponent<RectTransform>();
                }

                return m_Rect;
            }
        }


        [SerializeField] private float m_AspectRatio = 1;

        private DrivenRectTransformTracker m_Tracker;
        private bool m_isUpdating;


        private float m_currentAspect;

        protected ForceCanvasAspectRatio()
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            m_Tracker.Clear();
            // Zeroing the cached aspect makes the next update after enabling recompute rather than
            // match the old value.
            m_currentAspect = 0f;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }


        protected override void OnRectTransformDimensionsChange()
        {
            UpdateRect();
        }

        private void UpdateRect()
        {
            if (!IsActive())
                return;

            float currentAspect = (float) Screen.width / (float) Screen.height;
            // An unchanged screen aspect means there is nothing to do. Because the aspect is
            // cached before resizing, this check also ends the nested call that the resize below
            // triggers through OnRectTransformDimensionsChange.
            if (currentAspect == m_currentAspect)
            {
                return;
            }

            m_currentAspect = currentAspect;
            m_Tracker.Clear();

            // With a ratio of 1.78, a 1920x1080 screen (aspect 1.78) sets the width to the height
            // times 1.78, while a 1024x768 screen (aspect 1.33) sets the height to the width
            // divided by 1.78.
            if (m_currentAspect >= m_AspectRatio)
            {
                m_Tracker.Add(this, rectTransform, DrivenTransformProperties.SizeDeltaX);
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransform.rect.height * m_AspectRatio);
            }
            else
            {
                m_Tracker.Add(this, rectTransform, DrivenTransformProperties.SizeDeltaY);
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTransform.rect.width / m_AspectRatio);
            }
        }


        private float GetSizeDeltaToProduceSize(float size, int axis)
        {
            return size - GetParentSize()[axis] * (rectTransform.anchorMax[axis] - rectTransform.anchorMin[axis]);
        }

        private Vector2 GetParentSize()
        {
            RectTransform parent = rectTransform.parent as RectTransform;
            if (!parent)
                return Vector2.zero;
            return parent.rect.size;
        }

        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }

        protected void SetDirty()
        {
            if (!IsActive())
                return;

            UpdateRect();
        }
    }
}
