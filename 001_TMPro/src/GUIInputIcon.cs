using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// This class is used to define what kind of options an InputAction has in the GUI.
/// Passable via pick options.
/// </summary>
public class GUIInputIcon
{
   /// <summary>
   /// Filled by one constructor or the other: either an icon, or a button prefab with text.
   /// IsGenericButton tells which.
   /// </summary>
   private Sprite m_icon;
   private GenericButton m_buttonPrefab;
   private string m_genericButtonText;

   public GUIInputIcon(Sprite icon)
   {
      m_icon = icon;
   }

   public GUIInputIcon(GenericButton button, string text)
   {
      m_buttonPrefab = button;
      m_genericButtonText = text;
   }

   public Sprite Icon
   {
      get { return m_icon; }
   }

   public GenericButton ButtonPrefab
   {
      get { return m_buttonPrefab; }
   }

   public string GenericButtonText
   {
      get { return m_genericButtonText; }
   }

   public bool IsGenericButton
   {
      get { return m_buttonPrefab != null; }
   }
}
