/*
 * Serializable shadow settings for a texture name: a default shadow, per-sprite shadows and a
 * fallback flag.
 */
using System;
using UnityEngine;

namespace AC
{
    [Serializable]
    public class ShadowOverride
    {
        [ReadOnly]
        public string TextureName;
        public bool NoShadowIfUndefined;
        public ShadowInfo DefaultShadow;
        public ShadowInfo[] SpriteShadows;
    }
}
