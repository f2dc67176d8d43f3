/*
 * Switches the foliage renderers under this object between their own materials and a plain sprite
 * material, and turns their particle systems on or off, to follow the animated-foliage setting.
 * Renderers and particle systems are gathered once in Awake. Update acts only when the setting
 * differs from the value it last applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisableFoliage : MonoBehaviour
{
    /// <summary>
    /// This starts as true, so the call from Awake changes nothing when the setting is already on,
    /// and swaps the materials when it is off.
    /// </summary>
    private bool previousSetting = true;

    private SpriteRenderer[] spriteRenderers;
    private ParticleSystem[] particleSystems;

    /// <summary>
    /// Every instance shares one material, which is created on first use.
    /// </summary>
    private static Material spritesDefault;
    private static Material SpritesDefault
    {
        get
        {
            if (spritesDefault == null)
            {
                spritesDefault = new Material(Shader.Find("Sprites/Default"));
            }

            return spritesDefault;
        }
    }

    // To restore in case the setting changes after starting the game
    private Dictionary<SpriteRenderer, Material> previousMaterials;

    public void Awake()
    {
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        particleSystems = GetComponentsInChildren<ParticleSystem>();

        previousMaterials = new Dictionary<SpriteRenderer, Material>();

        Update();
    }

    public void Update()
    {
        if (KRSettings.AnimatedFoliage == previousSetting) return;

        foreach (var sr in spriteRenderers)
        {
            SetMaterialAccordingToSettings(sr);
        }

        foreach (var ps in particleSystems)
        {
            ToggleParticlesAccordingToSetting(ps);
        }

        previousSetting = KRSettings.AnimatedFoliage;
    }

    private void SetMaterialAccordingToSettings(SpriteRenderer sr)
    {
        if (KRSettings.AnimatedFoliage)
        {
            // Restoring reads the material saved at the earlier switch to off. Because
            // previousSetting starts as true, the first change is always to off, so a saved entry
            // exists by the time a restore happens.
            sr.sharedMaterial = previousMaterials[sr];
            previousMaterials[sr] = null;
        }
        else
        {
            previousMaterials[sr] = sr.sharedMaterial;
            sr.sharedMaterial = SpritesDefault;
        }
    }

    private void ToggleParticlesAccordingToSetting(ParticleSystem ps)
    {
        ps.gameObject.SetActive(KRSettings.AnimatedFoliage);
    }
}
