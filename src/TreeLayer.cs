/*
 * Sways one tree layer in the shared wind. UpdateLayer samples wind noise at the layer's position,
 * skews the layer's own material, rotates the transform and scales particle emission to match. It
 * relies on Awake having cached the material and the particle system first.
 */
using AC;
using UnityEngine;

public class TreeLayer : MonoBehaviour
{
    [Range(-10.0f, 10.0f)]
    public float TimeOffset;

    [Range(0.0f, 0.5f)]
    public float LayerSkew;

    [Range(0.0f, 10.0f)]
    public float LayerRotate;

    public float ParticleRateModifier = 8;
    public AnimationCurve ParticleRate;

    /// <summary>
    /// Holds the emission multiplier found in Awake, which the curve scales as the full rate.
    /// </summary>
    private float maxEmission;

    private ParticleSystem particles;
    private SpriteRenderer spriteRenderer;
    private Material material;

    public void Awake()
    {
        particles = GetComponentInChildren<ParticleSystem>();
        if (particles)
        {
            maxEmission = particles.emission.rateOverTimeMultiplier;
        }

        spriteRenderer = GetComponent<SpriteRenderer>();
        // Reading material gives this renderer its own copy, which OnDestroy destroys.
        material = spriteRenderer.material;
    }

    private void OnDestroy()
    {
        Destroy(material);
    }

    public void UpdateLayer(float parentTimeOffset, float strength, float baseSkew, float baseRotate)
    {
        float wind = KickStarter.Wind.GetWindNoise(transform.position, parentTimeOffset + TimeOffset);
        // Remaps the noise so that 0.5 becomes 0 and 0.75 becomes 0.5, which allows sway in both
        // directions.
        wind = (wind * 2.0f) - 1.0f;
        wind *= KickStarter.Wind.WindDirection;

        material.SetFloat("_Wind", wind * strength * (baseSkew * LayerSkew));
        material.SetVector("_Origin", transform.position);
        material.SetFloat("_Height", spriteRenderer.sprite.bounds.size.y);

        transform.rotation = Quaternion.Euler(0, 0, wind * strength * (baseRotate * LayerRotate));

        if (particles)
        {
            ParticleSystem.EmissionModule emission = particles.emission;
            // Cubing keeps the sign and damps small values: wind 0.5 with a modifier of 8 gives 1,
            // and the curve's value at that point scales maxEmission.
            float osc = Mathf.Pow(wind, 3) * this.ParticleRateModifier;
            emission.rateOverTimeMultiplier = this.ParticleRate.Evaluate(osc) * maxEmission;
        }
    }
}
