/*
 * A light that adds itself to the static Lights list while enabled and gives diffuse, edge, rim
 * and shadow strengths for an object at a given world y. Each strength is its base value times a
 * curve sampled at the object's position relative to the midpoint, with the curve result clamped
 * to 0..1. Objects above the midpoint map to 0..-1 across the back range, and objects below it map
 * to 0..1 across the front range.
 */
using UnityEngine;

public class CliffLight : MonoBehaviour
{
	public Color color = new Color(0.5f, 0.5f, 0.5f, 1);
	public float size = 5;
	public bool isSpotLight = true;
	public float spotAngleInner = 360;
	public float spotAngleOuter = 360;
	public float distanceFalloff = 1.5f;

	public float diffuseLightStrength = 1f;
    public float edgeLightStrength = 1f;
    public float rimLightStrength = 1f;
    public float shadowStrength = 1f;

	public AnimationCurve diffuseDepthFalloff = new AnimationCurve(new Keyframe(-1, 0), new Keyframe(1, 1));
	public AnimationCurve edgeDepthFalloff = new AnimationCurve(new Keyframe(-1, 0), new Keyframe(1, 1));
	public AnimationCurve shadowDepthFalloff = new AnimationCurve(new Keyframe(-1, 0), new Keyframe(1, 1));
	public AnimationCurve rimLightEffect = new AnimationCurve(new Keyframe(-1, 0), new Keyframe(1, 1));

	public Transform shadowCenterOverride;
	public Transform midpoint;
	public Transform backEdge;
	public Transform frontEdge;

	public float GetAngle() {
		// Adds 90 degrees to the local z rotation, so a rotation of 0 returns 90.
		return transform.localRotation.eulerAngles.z + 90;
	}

	/// <summary>
	/// Shared by all instances; it holds every enabled light, and OnDisable removes a light from
	/// it.
	/// </summary>
	public static readonly System.Collections.Generic.List<CliffLight> Lights = new System.Collections.Generic.List<CliffLight>();

	public void OnEnable()
	{
		Lights.Add(this);
	}

	void OnDisable()
	{
		Lights.Remove(this);
	}

	public float GetDiffuseLightStrength(float objectY)
    {
        // With the default curve, which rises from 0 at -1 to 1 at 1, an object exactly at the
        // midpoint samples 0 and gets half of diffuseLightStrength.
        return diffuseLightStrength * Mathf.Clamp01(diffuseDepthFalloff.Evaluate(GetRelativeLightPosition(objectY)));
    }

    public float GetEdgeLightStrength(float objectY)
    {
        return edgeLightStrength * Mathf.Clamp01(edgeDepthFalloff.Evaluate(GetRelativeLightPosition(objectY)));
    }

	public float GetRimLightStrength(float objectY)
    {
        return rimLightStrength * Mathf.Clamp01(rimLightEffect.Evaluate(GetRelativeLightPosition(objectY)));
    }

	public float GetShadowStrength(float objectY)
    {
        return shadowStrength * Mathf.Clamp01(shadowDepthFalloff.Evaluate(GetRelativeLightPosition(objectY)));
    }

	private float GetRelativeLightPosition(float objectY)
    {
        var posY = midpoint.transform.position.y;
        // An object exactly at the midpoint takes this branch and yields 0.
        if (objectY >= posY)
        {
            // Example: midpoint y 0, back edge y 4 and object y 2 give -0.5; objects past the back
            // edge clamp to -1.
            return -Mathf.Clamp01((objectY - posY) / GetBackRange());
        }
        else if (objectY <= posY)
        {
            // Example: midpoint y 0, front edge y -2 and object y -1 give 0.5; objects past the
            // front edge clamp to 1.
            return Mathf.Clamp01((posY - objectY) / GetFrontRange());
        }
        else
        {
            return 0f;
        }
    }

    private float GetBackRange()
    {
        return Mathf.Abs(midpoint.transform.position.y - backEdge.transform.position.y);
    }

    private float GetFrontRange()
    {
        return Mathf.Abs(frontEdge.transform.position.y - midpoint.transform.position.y);
    }
}
