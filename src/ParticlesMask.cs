/*
 * Switches the particle renderer between the chosen maskInteraction and none. The renderer is
 * fetched on enable, and both methods do nothing before that.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticlesMask : MonoBehaviour {
  
    ParticleSystemRenderer psr;
    public SpriteMaskInteraction maskInteraction;

    private void OnEnable()
    {
        psr = GetComponent<ParticleSystemRenderer>();
    }

    public void EnableParticleMask()
    {
        if (psr != null)
        {
            psr.maskInteraction = maskInteraction;
        }
    }

    public void DisableParticleMask()
    {
        if (psr != null)
        {
            psr.maskInteraction = SpriteMaskInteraction.None;
        }
    }
}
