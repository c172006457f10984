/*
 * Restores the party through the party manager, using the options in restoreInfo. With
 * notification set, EndAction is handed to the text window, so the action finishes only when the
 * restore message calls back. Otherwise the action ends at once.
 */
using UnityEngine;

[ActionAttribute(Action="Party/Recover Health", Type = ActionAttribute.ActionType.Script)] 
public class ActionRecoverHealth : ActionBase
{
    public bool notification = false;

    [SerializeField]
    public RestoreInfo restoreInfo = new RestoreInfo();

    [System.Serializable]
    public class RestoreInfo
    {
        public bool recoverHealth = true;
        public int m_healthPercentage = 100;
        public bool recoverSP = true;
        public bool recoverStatusEffects = true;

        public RestoreInfo()
        {
        }

        /// <summary>
        /// Leaves m_healthPercentage at its default of 100.
        /// </summary>
        public RestoreInfo(bool health, bool sp, bool status)
        {
            recoverHealth = health;
            recoverSP = sp;
            recoverStatusEffects = status;
        }
    }
    
	protected override void Activate()
	{
        GameManager.PartyManager.RestCharacters(restoreInfo);

        if (notification)
        {
            GameManager.TextWindowManager.ShowStatRestoredText(restoreInfo, EndAction, false);
        }

        else
        {
            EndAction();
        }
	}
}
