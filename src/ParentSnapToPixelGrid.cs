/*
 * Collects the ChildSnapToPixelGrid components under it once in Start, then snaps each one in
 * LateUpdate so the snapping comes after this frame's Update movement.
 */
using UnityEngine;

public class ParentSnapToPixelGrid : MonoBehaviour
{
    //Variable

    ChildSnapToPixelGrid[] children;

    //Methods

    public void Start()
    {
        children = GetComponentsInChildren<ChildSnapToPixelGrid>();
    }

    public void LateUpdate()
    {
        foreach(var child in children)
        {
            child.Snap();
        }
    }
}
