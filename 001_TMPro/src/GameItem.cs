/*
 * Holds item stacks as a type, id and clamped quantity, and builds them from saves, level tables
 * and random drops. Equality between stacks looks only at type and id, so GameItemList merges an
 * incoming stack into a matching entry by adding quantities. LevelItem and DropItem keep a
 * template GameItem and hand out fresh stacks, with a fixed or randomized quantity. The database
 * entry for a stack is looked up from its type and id whenever it is read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Fabric;

[System.Serializable]
public class GameItem
{
    public InventoryManager.ItemType type;
    public int id;
    /// <summary>
    /// The Quantity setter keeps this between -1 and the global item quantity limit.
    /// </summary>
    [SerializeField,Range(1,1000)]
    private int quantity = 0;

    /// <summary>
    /// Not serialized; DatabaseItem refills it on each read while the type is not Non.
    /// </summary>
    [System.NonSerialized]
    private BaseItem databaseItem = null;

    public GameItem()
    {
        
    }

    /// <summary>
    /// Copies type, id and quantity, so the copy's quantity can change without touching the source.
    /// </summary>
    public GameItem (GameItem item)
        : this (item.type, item.id, item.Quantity)
    {
    }

    public GameItem(InventoryManager.ItemType type, int id, int quantity)
    {
        this.type = type;
        this.id = id;
        Quantity = quantity;
        ClampQuantity();
    }

    public GameItem(ItemSave itemSave)
    {
        type = itemSave.Type;
        id = itemSave.ID;
        Quantity = itemSave.Quantity;
    }

    public int Quantity
    {
        get { return quantity; }
        set
        {
            quantity = value;
            ClampQuantity();
        }
    }

    public BaseItem DatabaseItem
    {
        get
        {
            // When the type is Non the lookup is skipped and the last looked-up entry is returned,
            // or null if there was none.
            if (type != InventoryManager.ItemType.Non)
            {
                databaseItem = DatabaseItems.GetItem(type, id);
            }
            return databaseItem;
        }
    }

    private void ClampQuantity()
    {
        // Example: with a limit of 99, setting 150 stores 99 and setting -5 stores -1.
        quantity = Mathf.Clamp(quantity, -1, DatabaseLoader.GlobalSettings.m_itemQuantityLimit);
    }

    public void Add(int quantity)
    {
        // Zero and negative amounts are ignored.
        if (quantity > 0)
        {
            Quantity += quantity;
        }
    }

    public bool Remove(int quantity)
    {
        // Fails without change when the stack is too small: with 2 held, removing 3 returns false,
        // while removing 2 leaves 0 and returns true.
        if (Quantity >= quantity)
        {
            Quantity -= quantity;
            return true;
        }

        return false;
    }

    public bool HasItem()
    {
        // A stack counts as held only with a real type, an id that FoMGUID does not call empty,
        // and a positive quantity, so 0 and -1 count as empty.
        return (type != InventoryManager.ItemType.Non && !FoMGUID.IsEmpty (id) && Quantity > 0);
    }

    /// <summary>
    /// Compares type and id only and ignores quantity, so stacks of 3 and 7 of the same item are
    /// equal.
    /// </summary>
    public static bool operator ==(GameItem p1, GameItem p2)
    {
        // If both are null, or both are same instance, return true.
        if (System.Object.ReferenceEquals(p1, p2))
        {
            return true;
        }

        // If one is null, but not both, return false.
        if (((object)p1 == null) || ((object)p2 == null))
        {
            return false;
        }

        // Return true if the fields match:
        return p1.type == p2.type && FoMGUID.IsID(p1.id, p2.id);
    }

    public static bool operator !=(GameItem p1, GameItem p2)
    {
        // If both are null, or both are same instance, return false.
        if (System.Object.ReferenceEquals(p1, p2))
        {
            return false;
        }

        // If one is null, but not both, return true.
        if (((object)p1 == null) || ((object)p2 == null))
        {
            return true;
        }

        // Return true if the fields differ:
        return p1.type != p2.type || !FoMGUID.IsID(p1.id, p2.id);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }
}

[System.Serializable]
public class GameItemList
{
    public List<GameItem> m_items = new List<GameItem>();

    public GameItemList()
    { }

    /// <summary>
    /// Null items are skipped. An incoming stack that matches an entry by type and id adds its
    /// quantity there; otherwise a copy is appended, so later changes to the caller's object do not
    /// reach the list.
    /// </summary>
    public void AddItem (GameItem item)
    {
        if (item != null)
		{
			for(int index = 0 ; index < m_items.Count ; ++index)
			{
				if(m_items[index] == item)
				{
					// The sum still passes through the setter's clamp.
					m_items[index].Quantity += item.Quantity;
					return;
				}
			}
			
            m_items.Add(new GameItem(item));
		}
    }

    public void AddItems (List<GameItem> items) {
        for (int a = 0; a < items.Count; ++a)
        {
            AddItem(items[a]);
        }
    }
}

[System.Serializable]
public class LevelItem
{
    public bool m_randomizeQuantity = false;
    public bool m_oneShot = false;

    [MinMaxRange(1, 20)] public MinMaxRange m_levelRange = new MinMaxRange(1, 20);
    public GameItem m_item = new GameItem();

    public bool InRange(int level) { return m_levelRange.InRange(level); }

    /// <summary>
    /// Returns a new stack on each call, so callers can change it without altering the template.
    /// </summary>
    public GameItem GetItem() {
        if (m_randomizeQuantity)
        {
            // Unity's integer Random.Range excludes the upper bound: a template quantity of 5
            // yields 1 to 4, and a quantity of 1 yields 1.
            int quantity = UnityEngine.Random.Range(1, m_item.Quantity);
            return new GameItem(m_item.type, m_item.id, quantity);
        }
        else
        {
            return new GameItem(m_item);
        }
    }
}

[Serializable]
public class DropItem
{
    public GameItem m_item = new GameItem();
    [MinMaxRange(1,10000)]
    public MinMaxRange m_quantity = new MinMaxRange(1f, 1f);

    [Range(1,100)]
    public int m_dropChance = 100;

    public GameItem GetDrop()
    {
        // The roll is 0 to 99, so a chance of 100 always drops and a chance of 1 passes on rolls 0
        // and 1.
        if (UnityEngine.Random.Range(0,100) <= m_dropChance) {
            // This stack serves only to check that the item exists in the database; the returned
            // stack is built separately with its own random quantity.
            var ret = new GameItem(m_item.type, m_item.id, m_quantity.RandomIntValue );
            if (ret.DatabaseItem == null )
                Debug.LogError("Generated a drop reward with a null item: ID " + m_item.id.ToString());
            return new GameItem(m_item.type, m_item.id, m_quantity.RandomIntValue );
        }

        // Null means nothing dropped on this roll.
        return null;
    }
}
