/*
 * Draws a vertically flipped copy of a character, in one of two modes chosen by UseDynamicCamera.
 * In the dynamic mode, a dedicated camera renders the character into a render texture each frame,
 * and that image is copied into a texture behind a generated sprite. Otherwise, the reflection
 * shows the character's current sprite directly. UpdateDynamicReflectionSetup runs at the start of
 * each LateUpdate and builds or tears down the textures whenever the mode changes.
 */
using UnityEngine;

public class WaterReflection : MonoBehaviour
{
    public Color reflectionColorModifier = Color.white;
    public PowerTools.SpriteAnimNodes CharacterAnimNodes;

    public AC.Char Character;
    public SpriteRenderer CharacterRenderer;
    public Camera reflectionCamera;
    public Transform reflectionSprite;

    public float perspectiveScaleModifier = 1.0f;

    public bool forceStaticSprite;

    /// <summary>
    /// These three are set only while the dynamic mode is set up.
    /// </summary>
    private RenderTexture renderTexture;
    private Texture2D parentTexture;
    private Texture2D texture2D;
    private SpriteRenderer reflectionRenderer;

    private bool usingDynamicCameraSetup;

    private void UpdateDynamicReflectionSetup()
    {
        if (reflectionRenderer == null)
        {
            reflectionRenderer = reflectionSprite.GetComponent<SpriteRenderer>();
        }

        if (UseDynamicCamera && !usingDynamicCameraSetup)
        {
            // The texture and camera sizes come from the sprite the character shows at setup time
            // and are not rebuilt for later sprites.
            var sprite = CharacterRenderer.sprite;
            var pixelsPerUnit = sprite.pixelsPerUnit;
            var rect = sprite.rect;
            var size = sprite.bounds.size;

            // Setup reflection rendering
            renderTexture = new RenderTexture((int)rect.width, (int)rect.height, 0, RenderTextureFormat.ARGB32);
            renderTexture.autoGenerateMips = false;
            renderTexture.filterMode = FilterMode.Point;

            texture2D = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGBA32, 1, true);
            texture2D.filterMode = FilterMode.Point;

            // An orthographic size of half the height makes the view cover the sprite's height,
            // and the aspect is width over height.
            reflectionCamera.orthographicSize = size.y / 2;
            reflectionCamera.aspect = size.x / size.y;
            reflectionCamera.targetTexture = renderTexture;
            // Moves the camera up from the pivot to the sprite's middle: a sprite 64 px tall at 32
            // px per unit with pivot y 0 is 2 units tall, giving an offset of 1.
            reflectionCamera.transform.localPosition = new Vector3(0, (size.y * 0.5f) - (sprite.pivot.y / pixelsPerUnit));
            // The rect origin is reset because the new texture holds only this image, and the
            // generated sprite pivots at its bottom centre.
            rect.x = rect.y = 0;
            reflectionRenderer.sprite = Sprite.Create(texture2D, rect, new Vector2(0.5f, 0), pixelsPerUnit);

            usingDynamicCameraSetup = true;
        }

        if (!UseDynamicCamera && usingDynamicCameraSetup)
        {
            reflectionCamera.targetTexture = null;
            // The sprite, the texture and the render texture are all freed before the flag is
            // cleared, so the next switch to dynamic builds fresh ones.
            Destroy(reflectionRenderer.sprite);
            reflectionRenderer.sprite = null;
            Destroy(texture2D);

            renderTexture.Release();
            Destroy(renderTexture);

            usingDynamicCameraSetup = false;
        }

        reflectionCamera.gameObject.SetActive(UseDynamicCamera);
    }

    private bool UseDynamicCamera => KRSettings.DynamicLights && !forceStaticSprite;

    private void OnDestroy()
    {
        // Only the dynamic mode creates these, so a null render texture means there is nothing to
        // free.
        if (renderTexture != null)
        {
            renderTexture.Release();
            Destroy(renderTexture);
            Destroy(texture2D);
        }
    }

    private void LateUpdate()
    {
        UpdateDynamicReflectionSetup();

        if (CharacterRenderer == null) return;

        // A negative Y flips the reflection vertically, and perspectiveScaleModifier also
        // stretches or squashes it.
        Vector3 perspectiveScale = new Vector3(1.0f, -perspectiveScaleModifier, 1.0f);

        var sprite = CharacterRenderer.sprite;
        var characterScale = Character.transform.localScale;

        transform.position = Character.transform.position;

        // Dynamic reflection by looking at parent texture
        if (UseDynamicCamera)
        {
            reflectionCamera.Render();
            // The camera image is copied into the texture behind the generated sprite, so the
            // reflection shows this frame's render.
            Graphics.CopyTexture(renderTexture, texture2D);

            // Anim node 1 of the character's current frame, with y negated to match the flipped
            // image, is added to the pivot to set how far the reflection sprite is offset.
            var position = CharacterAnimNodes.GetPositionRaw(1);
            position.y = -position.y;

            var totalSize = (sprite.pivot + position) / sprite.pixelsPerUnit * perspectiveScaleModifier;
            reflectionSprite.transform.localPosition = new Vector3(0, totalSize.y);
        }
        else
        {
            reflectionRenderer.sprite = sprite;
            reflectionSprite.transform.localPosition = new Vector3(0, 0);
            // The character's own local scale is applied only in the static mode.
            perspectiveScale = perspectiveScale.MultiplyComponents(characterScale);
        }

        reflectionRenderer.enabled = CharacterRenderer.gameObject.activeInHierarchy;
        reflectionRenderer.color = reflectionColorModifier * CharacterRenderer.color;
        reflectionRenderer.transform.localScale = perspectiveScale;
    }
}
