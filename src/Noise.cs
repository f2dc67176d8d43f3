/*
 * Computes 2D gradient noise on the CPU using small helpers that do shader-style per-component
 * math. cnoise hashes the four grid corners around the point with a polynomial modulo 289 and
 * turns each hash into a normalized gradient. It takes the dot product of each gradient with the
 * offset to its corner and blends the four results with a quintic fade. cnoise01 maps the result
 * through x * 0.5 + 0.5.
 */
using UnityEngine;

public static class Noise {
    private static Vector4 floor(Vector4 a)
    {
        return new Vector4(
            Mathf.Floor(a.x),
            Mathf.Floor(a.y),
            Mathf.Floor(a.z),
            Mathf.Floor(a.w)
        );
    }

    private static Vector4 multiply(Vector4 a, Vector4 b)
    {
        return new Vector4(
            a.x * b.x,
            a.y * b.y,
            a.z * b.z,
            a.w * b.w
        );
    }

    private static Vector4 multiply(Vector4 a, float b)
    {
        return multiply(a, Vector4.one * b);
    }

    private static Vector2 multiply(Vector2 a, float b)
    {
        return new Vector2(a.x * b, a.y * b);
    }

    private static Vector4 divide(Vector4 a, Vector4 b)
    {
        return new Vector4(
            a.x / b.x,
            a.y / b.y,
            a.z / b.z,
            a.w / b.w
        );
    }

    private static Vector4 divide(Vector4 a, float b)
    {
        return divide(a, Vector4.one * b);
    }

    private static Vector4 abs(Vector4 a)
    {
        return new Vector4(
            Mathf.Abs(a.x),
            Mathf.Abs(a.y),
            Mathf.Abs(a.z),
            Mathf.Abs(a.w)
        );
    }

    private static Vector4 frac(Vector4 a)
    {
        return new Vector4(
            frac(a.x), 
            frac(a.y), 
            frac(a.z), 
            frac(a.w)
        );
    }

    private static float frac(float a)
    {
        // Always returns a non-negative fraction, even for negative input: frac(-1.25) = 0.75.
        return a - Mathf.Floor(a);
    }

    private static Vector4 v4 { get { return Vector4.one; } }

    private static Vector2 v2 { get { return Vector2.one; } }

    private static Vector4 mod289(Vector4 x)
    {
        // Float modulo: 300 gives 300 - floor(300/289) * 289 = 11, and negatives wrap upward, so
        // -1 gives 288.
        return x - multiply(floor(divide(x, 289.0f)), 289);
    }

    private static Vector4 permute (Vector4 x) 
    {
        // Hash step (34x + 1) * x reduced modulo 289; for x = 1 this gives 35.
        return mod289(multiply(multiply(x, 34.0f) + v4 * 1.0f, x));
    }
        
     private static Vector4 taylorInvSqrt(Vector4 r) {
         // Linear approximation of 1/sqrt(r) that avoids a square root; at r = 0.7 it gives about
         // 1.195, close to the exact value.
         return v4 * 1.79284291400159f - multiply(r, 0.85373472095314f);
     }

    private static Vector2 fade (float x, float y) {
        var t = new Vector2(x, y);
          // Per component 6t^5 - 15t^4 + 10t^3, giving 0 at 0, 0.5 at 0.5 and 1 at 1, with a flat
          // slope at both ends.
          return t * t * t * (t * (multiply(t, 6) - v2 * 15) + v2 * 10);
    }

    /// <summary>
    /// Returns noise between [0, 1]
    /// </summary>
    /// <param name="x">X position</param>
    /// <param name="y">Y position</param>
    public static float cnoise01(float x, float y)
    {
        return cnoise(x, y) * 0.5f + 0.5f;
    }

    /// <summary>
    /// Returns noise between [-1, 1]
    /// </summary>
    /// <param name="x">X position</param>
    /// <param name="y">Y position</param>
    public static float cnoise(float x, float y)
    {
        return cnoise(new Vector2(x, y));
    }

    /// <summary>
    /// Returns noise between [-1, 1]
    /// </summary>
    /// <param name="P">2d position vector</param>
    public static float cnoise(Vector2 P){
		Vector4 Pi = new Vector4(P.x, P.y, P.x, P.y);
        // Offsets from the lower corner (xy) and the upper corner (zw); for P = (2.25, 3.5) this
        // is (0.25, 0.5, -0.75, -0.5).
        Vector4 Pf = frac(Pi) - new Vector4(0f, 0f, 1f, 1f);
        // For the same P the corner indices become (2, 3, 3, 4) before the modulo.
        Pi = floor(Pi) + new Vector4(0f, 0f, 1f, 1f);
		Pi = mod289(Pi);
		
		var ix = new Vector4(Pi.x, Pi.z, Pi.x, Pi.z); // Integer part for x
		var iy = new Vector4(Pi.y, Pi.y, Pi.w, Pi.w); // Integer part for y
		var fx = new Vector4(Pf.x, Pf.z, Pf.x, Pf.z); // Fractional part for x
		var fy = new Vector4(Pf.y, Pf.y, Pf.w, Pf.w); // Fractional part for y

	    // One hash per corner, in the order (x0,y0), (x1,y0), (x0,y1), (x1,y1).
	    var i = permute(permute(ix) + iy);

		// gx falls in -1..1, and gy is |gx| - 0.5 taken before gx is wrapped into -0.5..0.5 by
		// subtracting floor(gx + 0.5).
		var gx = frac(divide(i, 41)) * 2 - v4 * 1; // 2 * (i%41/41-0.5)
		var gy = abs(gx) - v4 * 0.5f;
		var tx = floor(gx + v4 * 0.5f);
		gx -= tx;

		var g00 = new Vector2(gx.x, gy.x);
		var g10 = new Vector2(gx.y, gy.y);
		var g01 = new Vector2(gx.z, gy.z);
        var g11 = new Vector2(gx.w, gy.w);

		// The dot products are packed as g00, g01, g10, g11, so norm.y pairs with g01 and norm.z
		// with g10.
		var norm = taylorInvSqrt(new Vector4(Vector2.Dot(g00, g00), Vector2.Dot(g01, g01), Vector2.Dot(g10, g10), Vector2.Dot(g11, g11)));
		g00 *= norm.x;
		g01 *= norm.y;
		g10 *= norm.z;
        g11 *= norm.w;
        
        // Each corner's gradient is dotted with the point's offset from that same corner.
        var n00 = Vector2.Dot(g00, new Vector2(fx.x, fy.x));
        var n10 = Vector2.Dot(g10, new Vector2(fx.y, fy.y));
		var n01 = Vector2.Dot(g01, new Vector2(fx.z, fy.z));
        var n11 = Vector2.Dot(g11, new Vector2(fx.w, fy.w));
		
		var fade_xy = fade(Pf.x, Pf.y);
        // Blends along x first (n00 to n10, n01 to n11), then along y.
        var n_x = Vector2.Lerp(new Vector2(n00, n01), new Vector2(n10, n11), fade_xy.x);
        var n_xy = Mathf.Lerp(n_x.x, n_x.y, fade_xy.y);
		
		return 2.3f * n_xy;
	}
}
