// Stand-in for Unity's Texture, Texture2D, RenderTexture, Sprite, Graphics and Sprites.DataUtility: blank placeholders holding sizes (engine stand-in; see README).
using System;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public enum SpriteMeshType { FullRect, Tight }

    public partial class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public partial class Texture2D : Texture
    {
        Color[] pixels;

        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mip arguments are ignored; Unity creates the texture in that format with
        /// those mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, int mipCount, bool linear) : this(width, height) { }

        internal Color[] Pixels
        {
            get
            {
                if (pixels == null || pixels.Length != width * height)
                {
                    pixels = new Color[width * height];
                }
                return pixels;
            }
        }

        public void SetPixel(int x, int y, Color color) { Pixels[y * width + x] = color; }
        public void Apply() { }

        // The stand-in keeps sizes, not pixels: the bytes are a JPEG frame header (SOI, SOF0 with the sizes, EOI).
        public byte[] EncodeToJPG(int quality = 75)
        {
            return new byte[] { 0xFF, 0xD8, 0xFF, 0xC0, 0, 11, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 1, 1, 0x11, 0, 0xFF, 0xD9 };
        }

        // Reads the image's sizes from a PNG or JPEG header; the pixels stay blank.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24)
            {
                return false;
            }
            if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                pixels = null;
                return true;
            }
            if (data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }
            for (int i = 2; i + 8 < data.Length; )
            {
                if (data[i] != 0xFF)
                {
                    return false;
                }
                byte marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = (data[i + 5] << 8) | data[i + 6];
                    width = (data[i + 7] << 8) | data[i + 8];
                    pixels = null;
                    return true;
                }
                i += 2 + ((data[i + 2] << 8) | data[i + 3]);
            }
            return false;
        }
    }

    public partial class RenderTexture : Texture
    {
        internal RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        /// <summary>
        /// The format is ignored; Unity gives the render texture that colour format.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }

        public int depth { get; set; }
        public bool autoGenerateMips { get; set; } = true;

        // Nothing is drawn, so there is nothing to make or free.
        public bool Create() { return true; }
        public void Release() { }
    }

    public partial class Sprite : Object
    {
        internal Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }

        // Local bounds in units: the rect around the pivot, as Unity gives them.
        public Bounds bounds
        {
            get
            {
                Vector2 size = rect.size / pixelsPerUnit;
                Vector2 center = (rect.size * 0.5f - pivot) / pixelsPerUnit;
                return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0.2f));
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
        }

        /// <summary>
        /// extrude and meshType are ignored, as no sprite mesh is built; Unity uses them to shape
        /// one.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            return new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit, border = border };
        }
    }

    public static partial class Graphics
    {
        /// <summary>
        /// Copies only between two Texture2D of the same size and does nothing otherwise; Unity
        /// also copies render textures.
        /// </summary>
        public static void CopyTexture(Texture src, Texture dst)
        {
            if (src is Texture2D a && dst is Texture2D b && a.width == b.width && a.height == b.height)
            {
                Array.Copy(a.Pixels, b.Pixels, a.Pixels.Length);
            }
        }

        /// <summary>
        /// Draws nothing; Unity renders source into dest, through the material's shader in the
        /// overload that takes one.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}

namespace UnityEngine.Sprites
{
    public static partial class DataUtility
    {
        // The stand-in's sprites are never trimmed, so there is no padding.
        public static Vector4 GetPadding(Sprite sprite) { return Vector4.zero; }

        public static Vector4 GetOuterUV(Sprite sprite)
        {
            Texture2D t = sprite.texture;
            if (t == null || t.width == 0 || t.height == 0)
            {
                return new Vector4(0f, 0f, 1f, 1f);
            }
            Rect r = sprite.rect;
            return new Vector4(r.xMin / t.width, r.yMin / t.height, r.xMax / t.width, r.yMax / t.height);
        }
    }
}
