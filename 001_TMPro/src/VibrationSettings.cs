/*
 * Inspector-editable rumble preset that passes its left and right motor levels and its duration to
 * the game's input manager when activated.
 */
using UnityEngine;

[System.Serializable]
public class VibrationSettings
{
  [SerializeField]
  [Range(0f, 1f)]
  private float m_leftMotorLevel;
  [SerializeField]
  [Range(0f, 1f)]
  private float m_rightMotorLevel;
  [SerializeField]
  [Range(0f, 10f)]
  private float m_duration;

  public VibrationSettings()
  {
  }

  public void Activate()
  {
    GameManager.InputManager.Vibrate(m_leftMotorLevel, m_rightMotorLevel, m_duration);
  }
}
