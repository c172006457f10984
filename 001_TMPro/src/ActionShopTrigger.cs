/// <summary>
/// Shop trigger that starts shopping with shopID and then runs the inherited actions. Its text and
/// visibility come from m_showText, m_textLocalizationID and m_textSelection instead of the
/// requirement-gated states, and CanTriggerChild always allows triggering.
/// </summary>
public class ActionShopTrigger : ActionActivateTrigger
{
    protected override void TriggerActiveChildActions()
    {
        GameManager.ShopManager.BeginShopping( shopID );

        base.TriggerActiveChildActions();
    }
    protected override bool CanInteract()
    {
        return true;
    }

    protected override bool CanTriggerChild()
    {
        return true;
    }

    public override bool ShowText
    {
        get
        {
            return m_showText;
        }
    }

    public override LocalizationInfo Text
    {
		get {
			if( !FoMGUID.IsEmpty( m_textLocalizationID ) )
			{
				return new LocalizationInfo( LocalizationManager.UtilityType.GUI, m_textLocalizationID, UtilityLocalizationData.BaseLocalization.Info.Name );
			}
			else
			{
				return new LocalizationInfo( m_textSelection );
			}		
		}
    }

    public int shopID;
}
