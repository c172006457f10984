using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Class to handle scrolling a menu.
/// </summary>
[RequireComponent(typeof(GUIMenuController))]
public class GUIMenuScroller : MonoBehaviour
{
    public ScrollRect scroll;
    public int maxVisibleItems = 3;

    private RectTransform m_view;
    private GridLayoutGroup m_grid;

    //Enabled only after the menu is initialized the first time, otherwise it would use the prefab's settings
    private bool m_enabled;

    /// <summary>
    /// Unity awake callback.
    /// </summary>
    private void Awake()
    {
        if (scroll && scroll.content)
        {
            m_view = scroll.content.GetComponent<RectTransform>();
            m_grid = scroll.content.GetComponent<GridLayoutGroup>();
        }
    }

    /// <summary>
    /// Unity enable callback.
    /// </summary>
    private void OnEnable()
    {
        m_enabled = true;
    }

    /// <summary>
    /// Handles the shifting of the scroller to center on the item number index.
    /// </summary>
    /// <param name="cellIndex"></param>
    public void CenterToItem(int cellIndex)
    {
        if (m_view == null || m_grid == null)
        {
            return;
        }

        CenterOn(cellIndex);
        if (m_enabled)
        {
            m_enabled = false;
            // The repeat runs after layout has sized the content, so the first position uses final
            // sizes.
            StartCoroutine(DoCenter(cellIndex));
        }
    }

    private IEnumerator DoCenter(int cellIndex)
    {
        yield return new WaitForEndOfFrame();
        CenterOn(cellIndex);
    }

    private void CenterOn(int cellIndex)
    {
        if (m_view != null && m_grid != null && scroll != null)
        {
            // Row pitch; index 4 with cell 40 and spacing 10 puts the row top 200 below the
            // content top.
            var PREFERED_SIZE = m_grid.cellSize.y + m_grid.spacing.y;
            var topY = m_view.sizeDelta.y;
            var viewHeight = scroll.viewport.rect.height;

            var yPosition = PREFERED_SIZE * (cellIndex);
            var bottomY = PREFERED_SIZE * (cellIndex) - viewHeight + PREFERED_SIZE;

            // Normalized position runs from 1 at the top to 0 at the bottom, so offsets are
            // inverted against the scrollable height (content minus viewport).
            var scrollableY = Mathf.Max(topY - viewHeight, Mathf.Epsilon);
            float topLimit = Mathf.Clamp01(1 - yPosition / scrollableY);
            float bottomLimit = Mathf.Clamp01(1 - bottomY / scrollableY);

            // Scrolls only as far as needed to bring the row fully into the viewport.
            scroll.verticalNormalizedPosition = Mathf.Clamp(scroll.verticalNormalizedPosition, topLimit, bottomLimit);
        }
    }
}
