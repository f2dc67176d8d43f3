/*
 * Saves and restores a PaletteSwap's selected palette index through the AC Remember system.
 * SaveData stores constantID, savePrevented and the index in a PaletteData string. LoadData
 * restores the index and reapplies the shader when the object is active.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(PaletteSwap))]
public class RememberPaletteSwap : AC.Remember
{
    [Serializable]
	public class PaletteData : AC.RememberData  {
		public int paletteIndex;
    }

    public override string SaveData()
    {
        var data = new PaletteData()
        {
            objectID = constantID,
            savePrevented = savePrevented
        };
        
        var swaps = GetComponent<PaletteSwap>();
        data.paletteIndex = swaps.selectedPaletteIndex;
        return AC.Serializer.SaveScriptData<PaletteData>(data);
    }

    public override void LoadData(string stringData, bool restoringSaveFile)
    {
        var data = AC.Serializer.LoadScriptData<PaletteData>(stringData);
        if (data == null)
        {
            return;
        }

        // If the loaded data is marked as save-prevented, loading stops here and the current
        // palette stays.
        SavePrevented = data.savePrevented;
		if (savePrevented)
        {
            return;
        }

        var swap = GetComponent<PaletteSwap>();
        swap.selectedPaletteIndex = data.paletteIndex;
        // UpdateShader also returns early when the component is disabled or no palette is
        // selected.
        if (swap.gameObject.activeInHierarchy)
        {
            swap.UpdateShader();
        }
    }
}
