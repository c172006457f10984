/*
 * Asset variant that keeps its icon sprite in a serialized field and reports icons as enabled.
 */
using UnityEngine;

public class BaseIconAsset : BaseAsset
{
    public Sprite m_icon;

    public override Sprite Icon
    {
        get
        {
            return m_icon;
        }
        set
        {
            m_icon = value;
        }
    }

    public override bool IconEnabled
    {
        get
        {
            return true;
        }
    }
}
