/*
 * Keeps an InventoryData snapshot in save files and stashes or retrieves the inventory through it.
 */
namespace AC
{
    public class InventoryStash : Remember
    {
        public InventoryData invData;

        public override string SaveData()
        {

            return Serializer.SaveScriptData<InventoryData>(invData);
        }

        public override void LoadData(string stringData)
        {
            // Replaces the whole snapshot object with the loaded one.
            invData = Serializer.LoadScriptData<InventoryData>(stringData);
        }

        public void StashInventory()
        {
            invData.RecordCurrentInv();
        }

        public void RetrieveInventory()
        {
            invData.RestoreRecordedInv();
        }
    }
}
