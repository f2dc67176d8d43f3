/*
 * Serializable shadow description: a sprite with its size and offset.
 */
using System;
using UnityEngine;

namespace AC
{
    [Serializable]
    public class ShadowInfo
    {
        public Sprite Sprite;
        public Vector2 Size;
        public Vector2 Offset;
    }
}
