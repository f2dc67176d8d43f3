/*
 * Works out the shadow size and offset for a character sprite. The static GetShadowInfo is the
 * entry point. It returns the zero-size NoShadow for a missing sprite and DefaultShadow when there
 * is no data asset. Otherwise it tries the Overrides list first, in list order, and falls back to
 * a name-keyed lookup over Shadows. That lookup is built lazily on first use and cached.
 * PrepareCalculation empties Shadows and drops the cache, so the next lookup rebuilds it from
 * whatever Shadows then holds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AC
{
    [CreateAssetMenu(fileName = "CharacterShadowData", menuName = "Telvora/Character Shadow Data")]
    public class CharacterShadowData : ScriptableObject
    {
        public Vector2 GeneralOffset = Vector2.zero;
        public string TextureFolder;
        public List<ShadowOverride> Overrides = new List<ShadowOverride>();
        public List<ShadowInfo> Shadows = new List<ShadowInfo>();
        /// <summary>
        /// Fallback used when there is no data asset, or when a sprite has neither an override nor
        /// a matching Shadows entry.
        /// </summary>
        public static readonly ShadowInfo DefaultShadow = new ShadowInfo
        {
            Size = new Vector2(20, 15)
        };
        /// <summary>
        /// Zero size, returned for a null sprite or when an override with NoShadowIfUndefined
        /// claims the sprite's texture.
        /// </summary>
        private static readonly ShadowInfo NoShadow = new ShadowInfo
        {
            Size = new Vector2(0, 0)
        };

        /// <summary>
        /// Cache built from Shadows on first lookup. Any change to Shadows is not seen until
        /// PrepareCalculation resets this to null.
        /// </summary>
        private Dictionary<string, ShadowInfo> spriteToShadowData;

        public static ShadowInfo GetShadowInfo(CharacterShadowData shadowData, Sprite sprite)
        {
            if (sprite == null)
            {
                return NoShadow;
            }

            if (shadowData == null)
            {
                return DefaultShadow;
            }

            // Overrides take precedence; a null from GetOverride falls through to the name lookup.
            return shadowData.GetOverride(sprite) ?? shadowData.GetShadowInfo(sprite);
        }

        private ShadowInfo GetOverride(Sprite sprite)
        {
            foreach (var shadowOverride in Overrides)
            {
                var overrideInfo = GetOverride(sprite, shadowOverride);
                if (overrideInfo != null)
                {
                    return overrideInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks one override in three steps. First it looks for an exact sprite reference match.
        /// Next it uses the override's DefaultShadow if that sprite shares a texture with the
        /// requested sprite. Last it returns NoShadow if NoShadowIfUndefined is set and the texture
        /// matches. Null means this override does not apply.
        /// </summary>
        private ShadowInfo GetOverride(Sprite sprite, ShadowOverride shadowOverride)
        {
            Texture2D fromTexture = null;
            foreach (var spriteShadow in shadowOverride.SpriteShadows)
            {
                if (fromTexture == null)
                {
                    // Only the first entry's texture is recorded. It stands for the texture the
                    // whole override list belongs to.
                    fromTexture = spriteShadow.Sprite.texture;
                }

                if (spriteShadow.Sprite == sprite)
                {
                    return spriteShadow;
                }
            }

            if (shadowOverride.DefaultShadow != null &&
                shadowOverride.DefaultShadow.Sprite != null && 
                shadowOverride.DefaultShadow.Sprite.texture == sprite.texture)
            {
                return shadowOverride.DefaultShadow;
            }

            if (fromTexture != null && fromTexture == sprite.texture && shadowOverride.NoShadowIfUndefined)
            {
                return NoShadow;
            }

            return null;
        }

        private ShadowInfo GetShadowInfo(Sprite sprite)
        {
            if (spriteToShadowData == null)
            {
                spriteToShadowData = CreateMappingDictionary();
            }

            ShadowInfo shadowData;

            // Matching is by sprite name, not reference, so different sprites with equal names
            // share one entry.
            if (sprite != null && spriteToShadowData.TryGetValue(sprite.name, out shadowData))
            {
                return shadowData;
            }

            return DefaultShadow;
        }

        private Dictionary<string, ShadowInfo> CreateMappingDictionary()
        {
            // The Dictionary constructor throws if two kept entries have the same sprite name.
            // Names ending in "_n" are excluded first, so they never collide.
            return new Dictionary<string, ShadowInfo>(
                Shadows
                // Ignore sprites without shadow data or the normal image
                .Where(x => x.Sprite != null && !x.Sprite.name.EndsWith("_n"))
                .Select(x => KeyValuePair.Create(x.Sprite.name, x))
                .ToList());
        }

        public void PrepareCalculation()
        {
            Shadows.Clear();
            spriteToShadowData = null;
        }

        public void CleanOutRemovedSprites()
        {
            // Does not reset the cache; null-sprite entries are already skipped when the cache is
            // built.
            Shadows.RemoveAll(x => x.Sprite == null);
        }
    }
}
