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
        if (material == null)
        {
            material = spriteRenderer.material;
        }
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

        return Random.Range(0, Swaps.Palettes.Count);
    }
}
