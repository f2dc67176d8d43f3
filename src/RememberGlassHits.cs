/*
 * Saves and restores glass cracks through Adventure Creator's Remember system. Saving converts
 * GlassHits.HitPositions to serializable vectors. Loading respawns a crack from HitTemplate at
 * each stored position and sets the border mask alpha without a fade.
 */
using System.Linq;
using AC;
using UnityEngine;

[RequireComponent(typeof(GlassHits))]
public class RememberGlassHits : Remember
{
    [System.Serializable]
    public class GlassHitsData : RememberData
    {
        public SerializableVector3[] Positions;
    }

    public override string SaveData()
    {
        var glassHits = GetComponent<GlassHits>();
        
        GlassHitsData glassHitsData = new GlassHitsData
        {
            objectID = constantID,
            savePrevented = savePrevented,
            Positions = glassHits.HitPositions.Select(x => (SerializableVector3)x).ToArray()
        };
        
        return Serializer.SaveScriptData(glassHitsData);
    }

    public override void LoadData(string stringData, bool restoringSaveFile)
    {
        GlassHitsData data = Serializer.LoadScriptData<GlassHitsData>(stringData);
        if (data == null)
        {
            return;
        }
        
        SavePrevented = data.savePrevented;
        // When saving was prevented for this object, the stored cracks are not applied.
        if (savePrevented)
        {
            return;
        }

        var glassHits = GetComponent<GlassHits>();
        glassHits.LoadHits(data.Positions.Select(x => (Vector2)x).ToList());
    }
}
