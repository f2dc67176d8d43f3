/*
 * Shared base for components that react to nearby CliffLight objects. Each Update sorts every
 * registered light by squared distance to this transform and keeps the nearest MaxLightCount.
 * Subclasses read that list in LateUpdate. Start only reports a missing renderer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AC
{
    public abstract class DynamicLightsBase : MonoBehaviour
    {
        /// <summary>
        /// Also sets the length of the per-light arrays in subclasses.
        /// </summary>
        protected const int MaxLightCount = 3;

        // Shader property ids for shared properties
        protected static readonly int LightsCountPropertyID = Shader.PropertyToID("_LightsCount");

        public SpriteRenderer characterRenderer;

        [Tooltip("Uses objects transform point as origin for light calculations. Override this if you want to change that origin point.")]
        public Transform optionalOriginOverride;

        /// <summary>
        /// Null until the first Update, which subclasses test before use.
        /// </summary>
        protected List<CliffLight> closestLights;

        public virtual void Start()
        {
            if (characterRenderer == null)
            {
                Debug.LogError("No dynamic light sprite renderer set for " + name + "!");
            }
        }

        public void Update()
        {
            // Squared distance gives the same order as true distance without a square root. With
            // fewer than three lights the list is simply shorter.
            closestLights = CliffLight.Lights
                .OrderBy(x => (x.transform.position - transform.position).sqrMagnitude)
                .Take(MaxLightCount)
                .ToList();
        }
    }
}
