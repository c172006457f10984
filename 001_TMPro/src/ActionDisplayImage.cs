/*
 * Displays a sprite with fade and show timings at an anchor, ending either when the display
 * completes or immediately.
 */
using UnityEngine;

[Action("GUI/Display Image", ActionAttribute.ActionType.Content)]
public class ActionDisplayImage : ActionBase
{
  [SerializeField]
  private Sprite m_image;
  [SerializeField]
  private float m_fadeInTime = 2f;
  [SerializeField]
  private float m_showTime = 5f;
  [SerializeField]
  private float m_fadeOutTime = 1f;
  [SerializeField]
  private Vector2 m_anchor = new Vector2(0.5f, 0.5f);
  /// <summary>
  /// When false, no completion callback is passed and the action ends right after the display is
  /// requested, without waiting for it.
  /// </summary>
  [SerializeField]
  private bool m_waitForComplete = true;

  protected override void Activate()
  {
    if (this.m_waitForComplete)
    {
      GameManager.GUIManager.DisplayImage(this.m_fadeInTime, this.m_showTime, this.m_fadeOutTime, this.m_image, this.m_anchor, new GUISimpleDisplayer.Completed(this.EndAction));
    }
    else
    {
      GameManager.GUIManager.DisplayImage(this.m_fadeInTime, this.m_showTime, this.m_fadeOutTime, this.m_image, this.m_anchor, (GUISimpleDisplayer.Completed) null);
      this.EndAction();
    }
  }
}
