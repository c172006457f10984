/*
 * Opens the party menu, switches it to its runes mode and starts the runes tutorial. It ends at
 * once rather than waiting for the tutorial.
 */
using UnityEngine;

[ActionAttribute("GUI/Activate Rune Tutorial", ActionAttribute.ActionType.Normal | ActionAttribute.ActionType.Local | ActionAttribute.ActionType.Sequence)]
public class ActionActivateTutorial : ActionBase
{
    protected override void Activate()
    {
        GameManager.GUIManager.OpenPartyMenu(false);
        GameManager.GUIManager.GetPartyMenu().SetMode(MenuMode.Runes);

        GameManager.TutorialRenderer.StartTutorial(GameManager.TutorialRenderer.m_runesTutorial);
        EndAction();
    }
}
