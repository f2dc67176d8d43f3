/*
 * An Image that, with RetainSpriteSize on, draws its sprite at the sprite's own pixel size,
 * centred in the rect and shifted by Offset, instead of stretching it; otherwise it draws as a
 * standard Image.
 */
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

namespace UnityEngine.UI
{
	public class CustomImage : Image
	{
		public bool RetainSpriteSize = false;
		public Vector2 Offset;

		private Vector4 GetDrawingDimensions()
		{
			var padding = overrideSprite == null ? Vector4.zero : DataUtility.GetPadding(overrideSprite);
			var size = overrideSprite == null ? Vector2.zero : new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);

			var r = GetPixelAdjustedRect();

			int spriteW = Mathf.RoundToInt(size.x);
			int spriteH = Mathf.RoundToInt(size.y);
	
			// Turns the sprite's transparent padding into fractions of its size: 2 px of left
			// padding on a 32 px sprite gives 0.0625.
			var v = new Vector4(
				padding.x / spriteW,
				padding.y / spriteH,
				(spriteW - padding.z) / spriteW,
				(spriteH - padding.w) / spriteH);
	
			// Rounds to whole pixels; a 100 px wide rect with a 32 px sprite moves x by 34, plus
			// Offset.x.
			r.x += Mathf.Round((r.width - size.x)/2f) + Offset.x;
			r.y += Mathf.Round((r.height - size.y)/2f) + Offset.y;
			r.width = size.x;
			r.height = size.y;

			// Maps the padding fractions onto the native-size rect, giving the left, bottom, right
			// and top edges.
			v = new Vector4(
				r.x + r.width * v.x,
				r.y + r.height * v.y,
				r.x + r.width * v.z,
				r.y + r.height * v.w
			);

			return v;
		}

		protected override void OnPopulateMesh(VertexHelper toFill)
		{
			if(RetainSpriteSize)
			{
				Vector4 v = GetDrawingDimensions();
				// Builds one quad with bottom-left, top-left, top-right and bottom-right corners,
				// matched to the sprite's outer UVs and split into two triangles.
				var uv = (overrideSprite != null) ? DataUtility.GetOuterUV(overrideSprite) : Vector4.zero;

				var color32 = color;
				toFill.Clear();
				toFill.AddVert(new Vector3(v.x, v.y), color32, new Vector2(uv.x, uv.y));
				toFill.AddVert(new Vector3(v.x, v.w), color32, new Vector2(uv.x, uv.w));
				toFill.AddVert(new Vector3(v.z, v.w), color32, new Vector2(uv.z, uv.w));
				toFill.AddVert(new Vector3(v.z, v.y), color32, new Vector2(uv.z, uv.y));

				toFill.AddTriangle(0, 1, 2);
				toFill.AddTriangle(2, 3, 0);
			}
			else
			{
				base.OnPopulateMesh(toFill);
			}
		}
	}
}
