using TMPro;
using UnityEngine;

/// <summary>
/// A GUI element that labels the button throughout the game.
/// E.g, on PC this method would display mouse buttons with text describing the input.
/// Example: C : Cancel
/// </summary>
public class GUIInputMapButtonIcon : MonoBehaviour
{
   [SerializeField] private TMP_Text m_text;

   /// <summary>
   /// Label shown beside the button, such as "C : Cancel".
   /// </summary>
   public void SetText(string text)
   {
      m_text.text = text;
   }
}
