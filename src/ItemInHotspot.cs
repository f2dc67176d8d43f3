/*
 * Turns on the parent Hotspot when the deselected inventory item matches the item at position
 * itemID in inventory category 1.
 */
using UnityEngine;
using AC;

public class ItemInHotspot : MonoBehaviour
{
    [SerializeField]
    public int itemID;

    public void OnInvDeselect(InvItem invItem)
    {
        InvItem[] items = KickStarter.inventoryManager.GetItemsInCategory(1);
        // itemID is a position in the category's item array, not an item id; values at or past the
        // array's length are ignored.
        if (itemID < items.Length)
        {
            if (items[itemID].id == invItem.id)
            {
                Hotspot hotspot = GetComponentInParent<Hotspot>();
                if (hotspot)
                {
                    hotspot.TurnOn();
                }
            }
        }
    }

    public void OnEnable()
    {
        KickStarter.eventManager.OnInventoryDeselect += OnInvDeselect;
    }

    public void OnDisable()
    {
        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnInventoryDeselect -= OnInvDeselect;
        }
    }
}
