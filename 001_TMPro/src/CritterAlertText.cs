/*
 * Drives a floating alert label that follows a world transform on screen, set through SetParent
 * or, in SetAlertText, a character's head socket. It can be shown, updated, hidden and reused, or
 * destroyed after one second when not permanent.
 */
using UnityEngine;
using TMPro;

public class CritterAlertText : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI m_text;
    [SerializeField]
    WorldToScreen m_worldtoScreen;

    public TextMeshProUGUI Text { get { return m_text; } }
    public WorldToScreen WorldtoScreen { get { return m_worldtoScreen; } }

    public void SetParent(Transform parent, Vector3 offset)
    {
        m_worldtoScreen.SetParent(parent, offset);
    }

    public void SetAlertText(string text, Color color, bool permanent, VisualCharacter visualCharacter)
    {
        UpdateText(text, color);

        //update world parent to the head socket
        m_worldtoScreen.worldParent = visualCharacter.Sockets.GetSocket(CharacterSocketInfo.Socket.Head);
        m_worldtoScreen.worldOffset = visualCharacter.CursorOffset;

        if (!permanent)
        {
            Destroy(gameObject, 1f);
        }
    }

    public void UpdateText(string text, Color color)
    {
        if(!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            // Reset on reactivation so a reused alert starts at its anchor, not where a stopped
            // tween left the text; Hide does the same.
            m_text.rectTransform.localPosition = Vector3.zero;
        }

        m_text.text = text;
        m_text.color = color;
    }

    public void Hide()
    {
        iTween.Stop(m_text.gameObject);
        m_text.rectTransform.localPosition = Vector3.zero;
        gameObject.SetActive(false);
    }
}
