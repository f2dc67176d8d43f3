/*
 * Publishes this object's color and up direction as global shader values every frame, in the
 * editor as well, and draws the direction as parallel rays in the scene view.
 */
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class SunDirectionalLight : MonoBehaviour
{
    [ColorUsageAttribute(true, true)]
    public Color LightColor;

    public void OnDrawGizmos()
    {
        Gizmos.color = LightColor;
        int rayCount = 5;
        float width = 1.5f;
        float length = 5;
        Vector3 start = transform.position + -transform.right * (width / 2);
        // Five rays spread over 1.5 units: a step of 1.5 / 4 = 0.375 runs from -0.75 to +0.75
        // along the right axis, and each ray is 5 long, pointing down the object's local up.
        Vector3 increment = transform.right * width / (rayCount - 1);
        for (int i = 0; i < rayCount; i++)
        {
            Gizmos.DrawRay(start + increment * i, -transform.up * length);
        }
        Gizmos.DrawIcon(transform.position, "light_v2", true);
    }

    public void Update()
    {
        Shader.SetGlobalVector("_SunColor", LightColor);
        var sunDirectionNormal = transform.up.normalized;
        // The direction is sent with w set to 0.
        Shader.SetGlobalVector("_SunDirection", new Vector4(sunDirectionNormal.x, sunDirectionNormal.y, sunDirectionNormal.z));
    }
}
