/*
 * Recolors a sprite by sending one palette from a shared PaletteSwapGroupData asset to its own
 * material every frame, as a swap count plus source and replacement color arrays. OnEnable picks a
 * random palette index, or -1 when the asset has none, which turns updates off. PaletteSwapData
 * holds ColorSwap pairs and turns them into Vector4 lists for the shader.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PaletteSwap : MonoBehaviour
{
    public PaletteSwapGroupData Swaps;

    static readonly int Count = Shader.PropertyToID("_Count");
    static readonly int From = Shader.PropertyToID("_From");
    static readonly int To = Shader.PropertyToID("_To");

    SpriteRenderer spriteRenderer;
    Material material;

    [HideInInspector]
    public int selectedPaletteIndex;

    private void OnEnable()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // The material is fetched only once, so re-enabling reuses the same instance that
        // OnDestroy later destroys.
        if (material == null)
        {
            material = spriteRenderer.material;
        }
        // Every enable picks a new random index, replacing whatever index was set before.
        selectedPaletteIndex = GetRandomPaletteIndex();
    }

    void OnDestroy()
    {
        Destroy(material);
    }

    private void Update()
    {
        if (selectedPaletteIndex == -1)
            return;

        UpdateShader();
    }

    public void UpdateShader()
    {
        // Can be called from outside; does nothing while inactive, disabled or with no palette
        // selected, and requires selectedPaletteIndex to be below Palettes.Count.
        if (!isActiveAndEnabled || selectedPaletteIndex < 0)
            return;

        var data = Swaps.Palettes[selectedPaletteIndex];
        material.SetInt(Count, data.Swaps.Count);
        material.SetVectorArray(From, data.From.ToArray());
        material.SetVectorArray(To, data.To.ToArray());
    }

    int GetRandomPaletteIndex()
    {
        if (Swaps.Palettes.Count == 0)
        {
            return -1;
        }

        // Integer Random.Range excludes its upper bound, so with 3 palettes the result is 0, 1 or
        // 2.
        return Random.Range(0, Swaps.Palettes.Count);
    }
}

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
            // Color channels map straight to x, y, z, w, so opaque red becomes (1, 0, 0, 1).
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
