/*
 * A one-shot pickup. The first activation disables the flower's capsule collider and applies its
 * boost. It then rolls its drop list into the inventory and shows item text and the pickup
 * effects. It reports completion at once, while a two-second fade runs and finally destroys the
 * object.
 */
using UnityEngine;

public class ActionFlowerObject : ActionBaseObject
{
    private bool m_opened = false;
    private DatabaseFlower m_data;
    private Resource_Flower m_spawner;


    /// <summary>
    /// Must run before activation, because ActivateChild reads both m_data and m_spawner without
    /// null checks.
    /// </summary>
    public void SetData(DatabaseFlower data, Resource_Flower spawner)
    {
        m_data = data;
        m_spawner = spawner;
    }

    protected override void ActivateChild()
    {
        if (!m_opened)
        {
            m_opened = true;

            CapsuleCollider collider = gameObject.GetComponentInChildren<CapsuleCollider>();
            if(collider != null)
            {
                collider.enabled = false;
            }

            FadeOutObject fader = gameObject.AddComponent<FadeOutObject>();
            fader.Init(2f, () => FadeFinished());

            GameManager.BoostManager.ApplyBoost(m_data.Boost, m_spawner.gameObject);

            System.Collections.Generic.List<GameItem> itemsReceived = m_data.m_drops.GetDrop();
            GameManager.InventoryManager.AddItems(itemsReceived);

            GameManager.TextManager.SpawnItemsReceivedTextLinear(itemsReceived, m_spawner.transform, m_spawner.transform.position);
            VisualEffect.PlayActionEffect(m_data.PickUpEffectCharacter, GameManager.PlayerManager.GetTarget());
            VisualEffect.PlayActionEffect(m_data.PickUpEffectFlower, transform);

            Completed();
        } 
    }

    /// <summary>
    /// The fader calls this after two seconds, well after Completed has already been reported.
    /// </summary>
    void FadeFinished()
    {
        Destroy(gameObject);
    }

    public override bool CanActivate()
    {
        return !m_opened;
    }
}
