/*
 * Action that unlocks a tutorial and then either ends at once or first shows a modal notice.
 */
using UnityEngine;

[ActionAttribute( "Tutorial/Unlock Tutorial", ActionAttribute.ActionType.Function )]
public class ActionUnlockTutorial : ActionBase
{
    public ActionUnlockTutorial()
    {
    }

    protected override void Activate()
    {
        GameManager.TutorialRenderer.Unlock( m_tutorialID );

        if( includeNotification )
        {
            ShowNotification();
        }
        else
        {
            EndAction();
        }
    }    

    /// <summary>
    /// One modal callback opens the party menu and the other ends the action, so either choice ends
    /// it.
    /// </summary>
    private void ShowNotification()
    {
        GameManager.TextWindowManager.ShowModal( GoToMenu, EndAction, GetNotificationText() );
    }

    /// <summary>
    /// OpenLatestTutorial is invoked by name after 0.1 seconds, while the action ends immediately
    /// without waiting for it.
    /// </summary>
    private void GoToMenu()
    {
        Transform gui = GameManager.GUIManager.OpenMenu( MenuID.Party );
        PartyMenu partyMenu = gui.GetComponent<PartyMenu>();
        partyMenu.Invoke( "OpenLatestTutorial", 0.1f );
        EndAction();
    }

    private LocalizationInfo GetNotificationText()
    {
        return GameManager.TextManager.GetText( UtilityTextManager.UtilityType.Unlock_Tutorial );
    }
    [DatabaseListAttribute( "Utility/Tutorial/", false, true )]
    public int m_tutorialID;
    public bool includeNotification;
}
