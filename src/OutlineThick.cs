/*
 * An outline effect for UI graphics. It draws eight copies of the mesh in effectColor around the
 * original, each one unit away horizontally, vertically or diagonally. When UseParentCanvasAlpha
 * is set, Start looks up a parent CanvasGroup.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

[ExecuteInEditMode]
public class OutlineThick : Shadow
{
    public bool UseParentCanvasAlpha;

    private CanvasGroup canvasGroup = null;

    protected override void Start()
    {
        if (UseParentCanvasAlpha)
        {
            canvasGroup = GetComponentInParent<CanvasGroup>();
        }
        base.Start();
    }

    /// <summary>
    /// Modify the Mesh base on the effect.
    /// </summary>
    /// <param name="vh"></param>
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        var verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);

        var neededCpacity = verts.Count * 5;
        if (verts.Capacity < neededCpacity)
            verts.Capacity = neededCpacity;

        int start = 0;
        int end = verts.Count;

        // Each pass recolors and shifts its range in place and appends unshifted copies. After the
        // two vertical passes the list holds shadows at (0,1) and (0,-1), followed by the
        // original. The horizontal passes then place all three groups at x+1 and x-1 and keep one
        // unshifted set last. A quad of 6 vertices becomes 54, with the original drawn on top.
        ApplyShadowZeroAllocDecreasedAlpha(verts, start, verts.Count, 0f, 1f);

        int start2 = end;
        end = verts.Count;

        ApplyShadowZeroAllocDecreasedAlpha(verts, start2, verts.Count, 0f, -1f);

        start = 0;
        end = verts.Count;

        ApplyShadowZeroAllocDecreasedAlpha(verts, start, verts.Count, 1f, 0f);

        start2 = end;
        end = verts.Count;

        ApplyShadowZeroAllocDecreasedAlpha(verts, start2, verts.Count, -1f, 0f);

        vh.Clear();
        vh.AddUIVertexTriangleStream(verts);
    }

    /// <summary>
    /// Apply shadow effect to target vertices
    /// </summary>
    /// <param name="x">X-axis offset</param>
    /// <param name="y">Y-axis offset</param>
    protected void ApplyShadowZeroAllocDecreasedAlpha(List<UIVertex> verts, int start, int end, float x, float y)
    {
        UIVertex vt;

        var neededCapacity = verts.Count + end - start;
        if (verts.Capacity < neededCapacity)
            verts.Capacity = neededCapacity;

        for (var i = start; i < end; ++i)
        {
            vt = verts[i];
            verts.Add(vt);

            var v = vt.position;
            v.x += x;
            v.y += y;
            vt.position = v;
            var newColor = effectColor;
            // The effectColor alpha is scaled by the source vertex's alpha as a fraction of 255.
            if (useGraphicAlpha)
                newColor.a = (newColor.a * verts[i].color.a) / (255);
            vt.color = newColor;
            verts[i] = vt;
        }
    }

    private float GetParentAlpha()
    {
        if (canvasGroup == null)
        {
            return 1f;
        } else
        {
            return canvasGroup.alpha;
        }
    }
}
