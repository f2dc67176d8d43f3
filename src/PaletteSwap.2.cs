using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "PaletteSwaps", menuName = "Telvora/Palette Swaps")]
public class PaletteSwapGroupData : ScriptableObject
{
    [SerializeReference]
    public List<PaletteSwapData> Palettes = new List<PaletteSwapData>();
}

[System.Serializable]
public class PaletteSwapData
{
    public List<ColorSwap> Swaps;

    public PaletteSwapData(IEnumerable<ColorSwap> swaps) {
        Swaps = swaps.ToList();
    }

    public List<Vector4> From {
        get {
            return Swaps.Select(x => ToVector4(x.From)).ToList();
        }
    }

    public List<Vector4> To {
        get {
            return Swaps.Select(x => ToVector4(x.To)).ToList();
        }
    }

    static Vector4 ToVector4(Color c) {
        return new Vector4(c.r, c.g, c.b, c.a);
    }
}

[System.Serializable]
public class ColorSwap
{
    public Color From;
    public Color To;

    public ColorSwap(Color from, Color to) {
        From = from;
        To = to;
    }
}
