/*
 * Stores the local offset captured in Awake. When Snap is called, it places the object at the
 * parent's position plus that offset scaled per axis by the parent's local scale, rounded through
 * Utility.SnapToPixels.
 */
using UnityEngine;

public class ChildSnapToPixelGrid : MonoBehaviour
{
    //Variables

    private Vector3 offset;

    //Methods

    public void Awake()
    {
        offset = transform.localPosition;
    }

    public void Snap()
    {
        var s = transform.parent.localScale;
        var scaled = new Vector3(offset.x * s.x, offset.y * s.y, offset.z * s.z);
        transform.position = Utility.SnapToPixels(transform.parent.position + scaled);
    }
}
