/*
 * Forwards pointer hover and click on an item panel to its menu controller by index. Both are
 * ignored while a tutorial is showing or before Init has set a controller.
 */
using UnityEngine.EventSystems;

public class GUIItemPanel : GUIItemPrefab, IPointerEnterHandler, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData data)
    {
        Clicked();
    }

    public void OnPointerEnter(PointerEventData data)
    {
        if (!GameManager.TutorialRenderer.IsActive() && m_menuController)
        {
            m_menuController.OnPointerEnterElement(m_index);
        }
    }

    public void Clicked()
    {
        if (!GameManager.TutorialRenderer.IsActive() && m_menuController)
        {
            m_menuController.OnMouseClick(m_index);
        }
    }
}
