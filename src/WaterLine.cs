/*
 * On enable, gives every RockSplash under RocksRoot a reference to this component. The water
 * height is a point between MaxPosition and MinPosition chosen by splashOffset.
 */
using UnityEngine;

public class WaterLine : MonoBehaviour
{
    public GameObject RocksRoot;
    public Transform MaxPosition;
    public Transform MinPosition;

    private void OnEnable()
    {
        foreach (RockSplash rock in RocksRoot.GetComponentsInChildren<RockSplash>())
        {
            rock.WaterLine = this;
        }
    }

    public bool HasHitWater(float rockY, float splashOffset)
    {
        // A rock counts as in the water once its y is below the water height for its offset.
        return rockY < WaterYPosition(splashOffset);
    }

    public Vector3 GetSplashPosition(Vector3 rockPosition, float splashOffset)
    {
        return new Vector3(rockPosition.x, WaterYPosition(splashOffset));
    }

    private float WaterYPosition(float splashOffset)
    {
        // An offset of 0 gives MaxPosition's y, 1 gives MinPosition's y and 0.5 gives halfway;
        // Vector2.Lerp clamps values outside 0 to 1.
        return Vector2.Lerp(MaxPosition.position, MinPosition.position, splashOffset).y;
    }
}
