/*
 * Shows a canvas prefab with the inherited fade and show timings at the anchor, and ends when the
 * display reports completion.
 */
using UnityEngine;

[Action("GUI/Display Prefab", ActionAttribute.ActionType.Content)]
public class ActionDisplayCanvasPrefab : ActionBaseDisplayer
{
  [SerializeField]
  public CanvasGroup m_canvasPrefab;

  protected override void Activate()
  {
    GameManager.GUIManager.DisplayCanvasPrefab(this.m_fadeInTime, this.m_showTime, this.m_fadeOutTime, this.m_canvasPrefab, this.m_anchor, new GUISimpleDisplayer.Completed(this.EndAction));
  }
}
