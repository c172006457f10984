/*
 * Shared fade-in, show and fade-out durations in seconds, plus a screen anchor, for actions that
 * display content.
 */
using UnityEngine;

public abstract class ActionBaseDisplayer : ActionBase
{
  [SerializeField]
  public float m_fadeInTime = 2f;
  [SerializeField]
  public float m_showTime = 5f;
  [SerializeField]
  public float m_fadeOutTime = 1f;
  [SerializeField]
  public Vector2 m_anchor = new Vector2(0.5f, 0.5f);
}
