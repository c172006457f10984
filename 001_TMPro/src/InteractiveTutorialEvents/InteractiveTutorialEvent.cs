/*
 * Serializable step of an interactive tutorial. It holds a GUI localization ID for its text and
 * whether the player may act during the step. It can also hold an x, y square that TryMove passes
 * to the party menu's rune menu when m_shouldChangeSquare is set.
 */
using System;

namespace InteractiveTutorialEvents {
  [Serializable]
  public class InteractiveTutorialEvent {
    public int m_localizationID;

    public bool m_shouldChangeSquare;

    public int x;

    public int y;

    public bool m_allowInput;

    public InteractiveTutorialEvent() {
    }

    public void TryMove() {
      if (m_shouldChangeSquare) {
        GameManager.GUIManager.GetPartyMenu().m_runeMenu.TutorialSetPosition(x, y);
      }
    }

    public LocalizationInfo GetLocalizedText() {
      LocalizationInfo result = default(LocalizationInfo);
      // The text comes from the GUI localization table with an empty argument array, so nothing is
      // formatted into it.
      result = new LocalizationInfo(LocalizationManager.UtilityType.GUI, m_localizationID, UtilityLocalizationData.BaseLocalization.Info.Text, new object[0]);
      return result;
    }
  }
}
