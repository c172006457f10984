/*
 * Per-language asset that holds the body and glow fonts plus the utility and conversation
 * settings, which LanguageDetails loads and exposes.
 */
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "FoM/Language/Package", fileName = "Language")]
public class LanguagePackage : ScriptableObject
{
    public TMP_FontAsset m_font;

    public TMP_FontAsset m_fontGlow;

    public GlobalConversationSettings.UtilitySettings m_utility = new GlobalConversationSettings.UtilitySettings();

    public GlobalConversationSettings.ConversationSettings m_conversations = new GlobalConversationSettings.ConversationSettings();
}
