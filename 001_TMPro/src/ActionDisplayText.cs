/*
 * Shows localized text with fade and show timings at a screen anchor and ends when the display
 * reports completion.
 */
using UnityEngine;

[Action("GUI/Display Text", ActionAttribute.ActionType.Content)]
public class ActionDisplayText : ActionBase
{
  [SerializeField]
  public float m_fadeInTime = 2f;
  [SerializeField]
  public float m_showTime = 5f;
  [SerializeField]
  public float m_fadeOutTime = 1f;
  [SerializeField]
  public Vector2 m_anchor = new Vector2(0.5f, 0.5f);
  [SerializeField]
  public LocalizationSelection m_textSelection = new LocalizationSelection();

  protected override void Activate()
  {
    // The timings are passed in order: fade-in, show, fade-out.
    GameManager.GUIManager.DisplayText(this.m_fadeInTime, this.m_showTime, this.m_fadeOutTime, this.m_textSelection, this.m_anchor, new GUISimpleDisplayer.Completed(this.EndAction));
  }
}
