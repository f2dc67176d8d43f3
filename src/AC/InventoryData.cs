/*
 * Holds a snapshot of the runtime inventory's item IDs, so the inventory can be emptied and later
 * rebuilt.
 */
using System;

namespace AC
{
    [Serializable]
    public class InventoryData : RememberData
    {
        public int[] lInvIDs;

        public void RecordCurrentInv()
        {
            // Records only when no snapshot is held, so a second stash before a restore keeps the
            // first one; an empty snapshot, taken from an empty inventory, can be replaced.
            if (lInvIDs == null || lInvIDs.Length == 0)
            {
                lInvIDs = new int[KickStarter.runtimeInventory.localItems.Count];
                for (int i = 0; i < lInvIDs.Length; ++i)
                {
                    lInvIDs[i] = KickStarter.runtimeInventory.localItems[i].id;
                }
                // The inventory is emptied only after the IDs are copied.
                KickStarter.runtimeInventory.RemoveAll();
            }
        }

        public void RestoreRecordedInv()
        {
            if (lInvIDs != null)
            {
                // Current items are dropped first, then the IDs are added back in recorded order.
                KickStarter.runtimeInventory.RemoveAll();
                for (var i = 0; i < lInvIDs.Length; ++i)
                {
                    KickStarter.runtimeInventory.Add(lInvIDs[i]);
                }
                // Clearing the snapshot lets the next RecordCurrentInv take a new one.
                lInvIDs = null;
            }
        }
    }
}
