/*
 * Holds the menu controller and item index that subclasses report on pointer events; Init must run
 * first.
 */
using UnityEngine;

public class GUIItemPrefab : MonoBehaviour
{
    #region Members
    
    protected GUIMenuController m_menuController;
    protected int m_index;

    #endregion

    #region Functions

    public void Init(GUIMenuController menuController, int index)
    {
        m_menuController = menuController;
        m_index = index;
    }

    #endregion
}
