/*
 * Drives the shader on a character's shadow sprite and an optional reflection shadow. Each
 * LateUpdate looks up the shadow size and offset for the character's current sprite. It computes a
 * projection angle and shadow value for each nearby light and uploads both to per-renderer
 * materials. It also moves the shadow renderers to the configured offset, mirrored when the
 * character sprite is flipped.
 */
using UnityEngine;

namespace AC
{
    public class DynamicShadow : DynamicLightsBase
    {
        // Shader property ids
        private static readonly int WidthPropertyID = Shader.PropertyToID("_Width");
        private static readonly int HeightPropertyID = Shader.PropertyToID("_Height");
        private static readonly int AnglesPropertyID = Shader.PropertyToID("_Angles");
        private static readonly int DistancesPropertyID = Shader.PropertyToID("_Distances");

        public CharacterShadowData ShadowData;
        public SpriteRenderer characterShadow;
        public SpriteRenderer reflectionShadow;

        /// <summary>
        /// Taken through renderer.material in Start, which gives each renderer its own material
        /// instance. They are destroyed in OnDestroy.
        /// </summary>
        private Material characterMaterial;
        private Material reflectionMaterial;

        /// <summary>
        /// Fixed length for the same reason as the light arrays: uploaded whole, with only the
        /// first count entries meaningful.
        /// </summary>
        private float[] calculatedAngles = new float[MaxLightCount];
        private float[] calculatedDistances = new float[MaxLightCount];

        public override void Start()
        {
            base.Start();

            if (characterShadow != null)
            {
                characterMaterial = characterShadow.material;
            }

            if (reflectionShadow != null)
            {
                reflectionMaterial = reflectionShadow.material;
            }
        }

        private void OnDestroy()
        {
            Destroy(characterMaterial);
            Destroy(reflectionMaterial);
        }

        public void LateUpdate()
        {
            var shadowInfo = CharacterShadowData.GetShadowInfo(ShadowData, characterRenderer.sprite);
            // Local function that captures shadowInfo, so both shadow renderers get the size of
            // the same sprite.
            void UpdateMaterialFields(SpriteRenderer sr, Material m)
            {
                // Send values to shadow material
                m.SetInteger(LightsCountPropertyID, closestLights.Count);
                m.SetFloat(WidthPropertyID, shadowInfo.Size.x);
                m.SetFloat(HeightPropertyID, shadowInfo.Size.y);
                m.SetFloatArray(AnglesPropertyID, calculatedAngles);
                m.SetFloatArray(DistancesPropertyID, calculatedDistances);

                // Without a data asset the renderer positions are left untouched.
                if (ShadowData != null)
                {
                    // Example: GeneralOffset (0, -2) plus a sprite offset (3, 0) gives (3, -2).
                    // With flipX set this becomes (-3, -2).
                    var offset = ShadowData.GeneralOffset + shadowInfo.Offset;
                    if (characterRenderer.flipX)
                    {
                        offset.x = -offset.x;
                    }

                    sr.transform.localPosition = offset;
                }
            }

            // Make sure lights are ready for calculation
            if (closestLights == null)
            {
                return;
            }

            // Calculate values for shadow projection
            for (int i = 0; i < closestLights.Count; i++)
            {
                calculatedAngles[i] = CalculateAngle(closestLights[i]);
                calculatedDistances[i] = CalculateDistance(closestLights[i]);
            }

            // Send values to shadow material
            UpdateMaterialFields(characterShadow, characterMaterial);

            // Ready reflection shadow
            if (reflectionShadow != null)
            {
                // The reflection takes its scale from the character renderer's parent; that parent
                // must exist.
                reflectionShadow.transform.localScale = characterRenderer.transform.parent.localScale;
                UpdateMaterialFields(reflectionShadow, reflectionMaterial);
            }
        }

        /// <summary>
        /// Returns the direction from the light, or its shadowCenterOverride, to the character. It
        /// is a signed angle from world up in radians, using x and y only. Example: a character
        /// directly right of the light gives normal (1, 0), SignedAngle gives -90 degrees, and the
        /// result is about -1.571.
        /// </summary>
        private float CalculateAngle(CliffLight light)
        {
            var lightPosition = light.midpoint.transform.position;
            if (light.shadowCenterOverride != null)
            {
                lightPosition = light.shadowCenterOverride.position;
            }
            var normal = (transform.position - lightPosition).normalized;
            var angleZ = Mathf.Deg2Rad * Vector2.SignedAngle(Vector2.up, normal);
            return angleZ;
        }

        /// <summary>
        /// Combines three factors in the 0 to 1 range: spot cone, distance and height. It returns
        /// one minus their product, so 0 means full strength and 1 means none. Spot example: inner
        /// 30, outer 90, and a character 30 degrees off the light's up axis give (30 - 15) / 30 =
        /// 0.5, so a factor of 0.5. Distance example: half the light's size gives 1 - 0.25 = 0.75.
        /// </summary>
        private float CalculateDistance(CliffLight light)
        {
            var position = transform.position;
            var direction = position - light.transform.position;
            var lightToCharacterAngle = Vector2.Angle(light.transform.up, direction.normalized);
            float directionAngleMultiplier = 1.0f;

            if (light.isSpotLight)
            {
                // Within half the inner angle the factor is 1. Beyond half the outer angle it is
                // 0, with a linear ramp between.
                directionAngleMultiplier = (Mathf.Abs(lightToCharacterAngle) - light.spotAngleInner * 0.5f) / ((light.spotAngleOuter - light.spotAngleInner) * 0.5f);
                directionAngleMultiplier = 1.0f - Mathf.Clamp01(directionAngleMultiplier);
            }
            
            // Quadratic falloff that reaches 0 at light.size and stays 0 beyond it.
            float distanceMultiplier = Mathf.Clamp01(1.0f - Mathf.Pow((direction.magnitude / light.size), 2.0f));
            float heightMultiplier = light.GetShadowStrength(position.y);
            float shadowMultiplier = directionAngleMultiplier * distanceMultiplier * heightMultiplier;

            return 1.0f - shadowMultiplier;
        }
    }
}
