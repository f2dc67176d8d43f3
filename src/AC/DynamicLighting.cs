/*
 * Switches the character renderer between its original material and a private copy of
 * DynamicLightMaterial, following KRSettings.DynamicLights. While dynamic lighting is on, each
 * LateUpdate packs data for the nearest lights into fixed-size arrays and uploads them to the
 * copy. The base Update must have filled closestLights beforehand. Because only this object's
 * renderer uses the copy, per-object light values do not leak to other characters.
 */
using UnityEngine;

namespace AC
{
    public class DynamicLighting : DynamicLightsBase
    {
        public Material DynamicLightMaterial;

        /// <summary>
        /// Captured in Start, before any swap, so switching dynamic lights off can restore it.
        /// </summary>
        private Material basicMaterial;

        /// <summary>
        /// Created once on first enable and reused across later toggles; destroyed with the
        /// component.
        /// </summary>
        private Material dynamicMaterialCopy;

        /// <summary>
        /// Tracks which material is assigned, so the swap only happens when the setting changes.
        /// </summary>
        private bool isUsingDynamic;

        // Shader property ids for the shader arrays
        private static readonly int LightColorsPropertyID = Shader.PropertyToID("_LightColors");
        private static readonly int LightPositionsPropertyID = Shader.PropertyToID("_LightPositions");
        private static readonly int LightSizesPropertyID = Shader.PropertyToID("_LightSizes");
        private static readonly int LightAnglesID = Shader.PropertyToID("_LightAngles");
        private static readonly int LightSpotAnglesInnerID = Shader.PropertyToID("_SpotAnglesInner");
        private static readonly int LightSpotAnglesOuterID = Shader.PropertyToID("_SpotAnglesOuter");
        private static readonly int DistanceFalloffsPropertyID = Shader.PropertyToID("_DistanceFalloffs");
        private static readonly int DiffuseLightDepthFalloffsPropertyID = Shader.PropertyToID("_DiffuseLightDepthFalloffs");
        private static readonly int EdgeLightDepthFalloffsPropertyID = Shader.PropertyToID("_EdgeLightDepthFalloffs");
        private static readonly int RimLightDepthFalloffsPropertyID = Shader.PropertyToID("_RimLightDepthFalloffs");

        // Value buckets for per-light properties
        private Vector4[] lightColors = new Vector4[MaxLightCount];
        private Vector4[] lightPositions = new Vector4[MaxLightCount];
        private float[] lightSizes = new float[MaxLightCount];
        private float[] lightAngles = new float[MaxLightCount];
        private float[] spotAnglesInner = new float[MaxLightCount];
        private float[] spotAnglesOuter = new float[MaxLightCount];
        private float[] distanceFalloffs = new float[MaxLightCount];
        private float[] diffuseLightDepthFalloffs = new float[MaxLightCount];
        private float[] edgeLightDepthFalloffs = new float[MaxLightCount];
        private float[] rimLightDepthFalloffs = new float[MaxLightCount];

        public override void Start()
        {
            // Read before base.Start and before SetMaterial can replace it.
            basicMaterial = characterRenderer.sharedMaterial;
            base.Start();
        }

        private void OnDestroy()
        {
            Destroy(dynamicMaterialCopy);
        }

        public void LateUpdate()
        {
            // Runs before the early return, so turning the setting off still restores the basic
            // material. Turning it on creates the copy used below.
            SetMaterial();

            if (!KRSettings.DynamicLights || closestLights == null)
            {
                return;
            }

            // closestLights holds at most MaxLightCount entries (the base uses Take), so index i
            // stays within the arrays.
            for (int i = 0; i < closestLights.Count; i++)
            {
                var light = closestLights[i];
                lightColors[i] = light.color;
                lightPositions[i] = light.transform.position;
                lightSizes[i] = light.size;
                lightAngles[i] = light.GetAngle() * Mathf.Deg2Rad;

                if (light.isSpotLight)
                {
                    spotAnglesInner[i] = light.spotAngleInner * Mathf.Deg2Rad;
                    spotAnglesOuter[i] = light.spotAngleOuter * Mathf.Deg2Rad;
                }
                else
                {
                    // Non-spot lights store a fixed 360 in both spot slots rather than a converted
                    // angle.
                    spotAnglesInner[i] = 360.0f;
                    spotAnglesOuter[i] = 360.0f;
                }

                distanceFalloffs[i] = light.distanceFalloff;
                // The override's height, when set, is the one passed to the depth falloff queries
                // below.
                var origin = optionalOriginOverride != null ? optionalOriginOverride.position : transform.position;
                diffuseLightDepthFalloffs[i] = light.GetDiffuseLightStrength(origin.y);
                edgeLightDepthFalloffs[i] = light.GetEdgeLightStrength(origin.y);
                rimLightDepthFalloffs[i] = light.GetRimLightStrength(origin.y);
            }

            // Send data to shader
            dynamicMaterialCopy.SetInteger(LightsCountPropertyID, closestLights.Count);

            // With zero lights only the count is sent; the arrays on the material keep their
            // previous contents.
            if (closestLights.Count > 0)
            {
                dynamicMaterialCopy.SetVectorArray(LightColorsPropertyID, lightColors);
                dynamicMaterialCopy.SetVectorArray(LightPositionsPropertyID, lightPositions);
                dynamicMaterialCopy.SetFloatArray(LightSizesPropertyID, lightSizes);
                dynamicMaterialCopy.SetFloatArray(LightAnglesID, lightAngles);
                dynamicMaterialCopy.SetFloatArray(LightSpotAnglesInnerID, spotAnglesInner);
                dynamicMaterialCopy.SetFloatArray(LightSpotAnglesOuterID, spotAnglesOuter);
                dynamicMaterialCopy.SetFloatArray(DistanceFalloffsPropertyID, distanceFalloffs);
                dynamicMaterialCopy.SetFloatArray(DiffuseLightDepthFalloffsPropertyID, diffuseLightDepthFalloffs);
                dynamicMaterialCopy.SetFloatArray(EdgeLightDepthFalloffsPropertyID, edgeLightDepthFalloffs);
                dynamicMaterialCopy.SetFloatArray(RimLightDepthFalloffsPropertyID, rimLightDepthFalloffs);
            }
        }

        /// <summary>
        /// Two independent checks. On a frame where the setting and isUsingDynamic agree, neither
        /// branch runs.
        /// </summary>
        private void SetMaterial()
        {
            if (!KRSettings.DynamicLights && isUsingDynamic)
            {
                isUsingDynamic = false;
                characterRenderer.sharedMaterial = basicMaterial;
            }

            if (KRSettings.DynamicLights && !isUsingDynamic)
            {
                if (dynamicMaterialCopy == null)
                {
                    dynamicMaterialCopy = new Material(DynamicLightMaterial);
                }

                characterRenderer.sharedMaterial = dynamicMaterialCopy;
                isUsingDynamic = true;
            }
        }
    }
}
