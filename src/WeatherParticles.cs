/*
 * Swaps the particle renderer's shared material per weather, using its starting material as
 * Default.
 */
using UnityEngine;

public class WeatherParticles : WeatherFields<Material> {

    private ParticleSystemRenderer particlesRenderer;

    protected override void OnEnable() {
        // The values are cached only once, so a later re-enable can't capture a weather material
        // as Default.
        if(particlesRenderer == null)
        {
            particlesRenderer = GetComponent<ParticleSystemRenderer>();
            Default = particlesRenderer.sharedMaterial;
        }
        base.OnEnable();
    }

    protected override void SetWeather(Material material)
    {
        particlesRenderer.sharedMaterial = material;
    }
}
