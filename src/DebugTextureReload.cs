/*
 * Swaps a SpriteRenderer's sprite for a copy built from a PNG in RuntimeLoad named after its
 * texture. The swap is kept applied each LateUpdate as the renderer's sprite changes.
 */
using System.IO;
using UnityEngine;

public class DebugTextureReload : MonoBehaviour
{
    private SpriteRenderer sprRend;
    private Sprite reloadedSprite;
    private Sprite replacedSprite;
    private Texture2D lastTriedTexture;
    private Texture2D reloadedTexture;

    private bool reloadEnabled;

    void Start()
    {
        sprRend = GetComponent<SpriteRenderer>();
        ReloadFromDisk();
    }

    void LateUpdate()
    {
        if (sprRend.sprite == null)
            return;

        // A sprite that is neither the last replaced one nor the loaded copy, such as a new
        // animation frame, triggers a fresh load.
        if (sprRend.sprite != replacedSprite && sprRend.sprite != reloadedSprite)
            ReloadFromDisk();

        // Something set the original sprite back, so the loaded copy is applied again.
        if (reloadedSprite != null && sprRend.sprite == replacedSprite)
            sprRend.sprite = reloadedSprite;
    }

    public void ReloadFromDisk()
    {
        if (sprRend.sprite == null)
            return;

        var originalSprite = sprRend.sprite;
        var originalTexture = originalSprite.texture;

        var path = GetReloadPath(originalTexture.name);
        if (!File.Exists(path))
        {
            // A missing file is logged only once per texture, since LateUpdate retries every
            // frame.
            if (sprRend.sprite.texture != lastTriedTexture)
                Debug.Log($"Unable to reload {originalSprite.texture.name} at {path}");
            lastTriedTexture = originalTexture;
            return;
        }

        // The previous texture and sprite are destroyed before a new pair is made, so repeated
        // reloads keep only one pair alive.
        if (reloadedTexture != null)
            Destroy(reloadedTexture);

        if (reloadedSprite != null)
            Destroy(reloadedSprite);

        var bytes = File.ReadAllBytes(path);
        var nameSuffix = " (Disk)";

        reloadedTexture = new Texture2D(originalTexture.width, originalTexture.height, TextureFormat.RGBA32, false);
        reloadedTexture.filterMode = FilterMode.Point;
        reloadedTexture.name = originalTexture.name + nameSuffix;

        reloadedTexture.LoadImage(bytes);

        replacedSprite = sprRend.sprite;
        // Sprite.pivot is in pixels but Sprite.Create takes a normalized pivot, so a pivot of
        // (16,0) over a 32x64 rect gives (0.5,0).
        reloadedSprite = Sprite.Create(reloadedTexture, originalSprite.rect, originalSprite.pivot / originalSprite.rect.size, originalSprite.pixelsPerUnit);
        reloadedSprite.name = originalSprite.name + nameSuffix;

        sprRend.sprite = reloadedSprite;
    }

    private string GetReloadPath(string filename)
    {
        return Path.Combine(Directory.GetCurrentDirectory(), "RuntimeLoad", filename + ".png");
    }
}
