// Stand-in for Adventure Creator's inventory: InvItem, RuntimeInventory (carried items, the selected one, with their events) and InventoryManager (AC stand-in; see README).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AC
{
    [System.Serializable]
    public partial class InvItem
    {
        public int id;
        public string label = "";
        public string altLabel = "";
        public int lineID = -1;
        public int binID;
        public int count = 1;
        public bool carryOnStart;
        public bool canCarryMultiple;
        public Texture tex;
        public Texture activeTex;
        public bool useCustomDragVisuals;
        public ActionListAsset useActionList;
        public ActionListAsset unhandledActionList;
        public bool ForceAltLabelUntilSettingNextLineID;

        public InvItem() { }
        public InvItem(int id, string label = "") { this.id = id; this.label = label; }

        public InvItem(InvItem other)
        {
            id = other.id; label = other.label; altLabel = other.altLabel; lineID = other.lineID; binID = other.binID; count = other.count;
            carryOnStart = other.carryOnStart; canCarryMultiple = other.canCarryMultiple; tex = other.tex; activeTex = other.activeTex;
            useCustomDragVisuals = other.useCustomDragVisuals; useActionList = other.useActionList; unhandledActionList = other.unhandledActionList;
            ForceAltLabelUntilSettingNextLineID = other.ForceAltLabelUntilSettingNextLineID;
        }

        // The alternative label when set, translated for languages above 0.
        public string GetLabel(int languageNumber)
        {
            string text = string.IsNullOrEmpty(altLabel) ? label : altLabel;
            return languageNumber > 0 && KickStarter.runtimeLanguages != null ? KickStarter.runtimeLanguages.GetTranslation(text, lineID, languageNumber) : text;
        }

        public string GetFullLabel(int languageNumber)
        {
            return GetLabel(languageNumber);
        }
    }

    // The items the game has (and their categories).
    public partial class InventoryManager : ScriptableObject
    {
        public List<InvItem> items = new List<InvItem>();

        public InvItem GetItem(int id) { return items.FirstOrDefault(i => i.id == id); }

        public InvItem[] GetItemsInCategory(int categoryID)
        {
            return items.Where(i => i.binID == categoryID).ToArray();
        }
    }

    // The carried items and the selected one; adding, removing, selecting and letting go raise their events.
    public partial class RuntimeInventory : MonoBehaviour
    {
        public List<InvItem> localItems = new List<InvItem>();
        public ActionListAsset unhandledHotspot;
        public ActionListAsset unhandledNoteOnHotspot;
        public ActionListAsset unhandledNoteOnCharacter;
        InvItem selectedItem;
        SelectItemMode selectItemMode = SelectItemMode.Use;

        public InvItem SelectedItem { get { return selectedItem; } }

        public bool HasControllerSelectedInventory
        {
            get { return selectedItem != null && KickStarter.settingsManager != null && KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController; }
        }

        void Start()
        {
            InventoryManager manager = KickStarter.inventoryManager;
            if (manager != null && localItems.Count == 0)
            {
                foreach (InvItem item in manager.items.Where(i => i.carryOnStart))
                {
                    localItems.Add(new InvItem(item));
                }
            }
        }

        public InvItem GetItem(int id) { return localItems.FirstOrDefault(i => i.id == id); }

        public bool IsCarryingItem(int id) { return GetItem(id) != null; }

        // Adds the item of the inventory manager (an unknown ID adds nothing).
        public void Add(int id, int amount = 1, bool selectAfter = false, int playerID = -1, bool addToFront = false)
        {
            // playerID is ignored here, as it is in Remove, so only localItems changes. In
            // Adventure Creator, a non-negative playerID targets that player's inventory when
            // player switching is used.
            InvItem item = GetItem(id);
            if (item != null)
            {
                item.count = item.canCarryMultiple ? item.count + amount : 1;
            }
            else
            {
                InvItem source = KickStarter.inventoryManager != null ? KickStarter.inventoryManager.GetItem(id) : null;
                if (source == null)
                {
                    return;
                }
                item = new InvItem(source);
                item.count = item.canCarryMultiple ? amount : 1;
                if (addToFront) localItems.Insert(0, item);
                else localItems.Add(item);
            }
            if (KickStarter.eventManager != null)
            {
                KickStarter.eventManager.Call_OnInventoryAdd(item, amount);
            }
            if (selectAfter)
            {
                SelectItem(item);
            }
        }

        public void Remove(int id, int amount = 1, bool setAmount = true, int playerID = -1)
        {
            InvItem item = GetItem(id);
            if (item == null)
            {
                return;
            }
            int removed = item.canCarryMultiple && setAmount ? Mathf.Min(amount, item.count) : item.count;
            item.count -= removed;
            if (item.count <= 0)
            {
                localItems.Remove(item);
                if (selectedItem == item) SetNull();
            }
            if (KickStarter.eventManager != null)
            {
                KickStarter.eventManager.Call_OnInventoryRemove(item, removed);
            }
        }

        public void RemoveAll()
        {
            foreach (InvItem item in localItems.ToArray())
            {
                Remove(item.id, item.count);
            }
        }

        public void SelectItem(InvItem item, SelectItemMode mode = SelectItemMode.Use)
        {
            if (item == null)
            {
                SetNull();
                return;
            }
            if (selectedItem != null && selectedItem != item)
            {
                SetNull();
            }
            selectedItem = item;
            selectItemMode = mode;
            if (KickStarter.eventManager != null)
            {
                KickStarter.eventManager.Call_OnInventorySelect(item);
            }
        }

        public void SelectItemByID(int id, SelectItemMode mode = SelectItemMode.Use)
        {
            SelectItem(GetItem(id), mode);
        }

        // Lets go of the selected item (raising OnInventoryDeselect unless told not to).
        public void SetNull(bool callEvent = true)
        {
            InvItem old = selectedItem;
            selectedItem = null;
            if (old != null && callEvent && KickStarter.eventManager != null)
            {
                KickStarter.eventManager.Call_OnInventoryDeselect(old);
            }
        }

        // "Use X on" / "Give X to" before a hotspot's name, from the cursor manager's prefixes.
        public string GetHotspotPrefixLabel(InvItem item, string itemName, int languageNumber, bool canGive = false)
        {
            // The item and languageNumber are ignored, so the prefixes are never translated.
            // Adventure Creator's hotspot prefixes each carry a line ID and are translated into
            // the chosen language.
            CursorManager cm = KickStarter.cursorManager;
            bool give = canGive && selectItemMode == SelectItemMode.Give;
            string first = cm != null ? (give ? cm.hotspotPrefix3 : cm.hotspotPrefix1) : (give ? "Give" : "Use");
            string second = cm != null ? (give ? cm.hotspotPrefix4 : cm.hotspotPrefix2) : (give ? "to" : "on");
            return first + " " + itemName + " " + second;
        }
    }
}
