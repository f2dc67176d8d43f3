/*
 * Hot-reloads sprite textures from a RuntimeLoad folder in the working directory by giving each
 * matching SpriteRenderer a DebugTextureReload that reads the file.
 */
using System.IO;
using UnityEngine;
using System.Linq;

public class DebugFileReload : MonoBehaviour
{
    public void ReloadFromDisk()
    {
        if (!Directory.Exists(FolderPath))
            return;

        var allFiles = Directory.GetFiles(FolderPath);
        var allRenderers = FindObjectsOfType<SpriteRenderer>();

        foreach (var file in allFiles)
        {
            var fileName = Path.GetFileNameWithoutExtension(file);
            // For example, RuntimeLoad/Door.png matches every renderer whose current sprite's
            // texture is named Door, and renderers without a sprite are skipped.
            var matchingRenderers = allRenderers.Where(spriteRenderer => spriteRenderer.sprite != null && spriteRenderer.sprite.texture.name == fileName);
            foreach (var matchingRenderer in matchingRenderers)
            {
                var reloader = matchingRenderer.gameObject.GetComponent<DebugTextureReload>();
                // An existing reloader is asked to read again, while a newly added one does its
                // first reload in its own Start.
                if (reloader != null)
                    reloader.ReloadFromDisk();
                else
                    matchingRenderer.gameObject.AddComponent<DebugTextureReload>();
            }
        }
    }

    /// <summary>
    /// True only in debug builds running on Windows, either as the player or in the editor.
    /// </summary>
    public bool ShouldPerformReloading => Debug.isDebugBuild && IsWindowsPlatform;

    private string FolderPath => Path.Combine(Directory.GetCurrentDirectory(), "RuntimeLoad");
    private bool IsWindowsPlatform
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    return true;
                default:
                    return false;
            }
        }
    }
}
