/*
 * While the button is held, moves this object by ShiftAmount; otherwise it returns the object to
 * its rest position.
 */
using AC;
using DG.Tweening;
using UnityEngine;

public class ShiftOnButtonPress : MonoBehaviour
{
    public CustomButton Button;
    public Vector2 ShiftAmount = Vector2.zero;

    Vector3 localOffset;

    void OnEnable()
    {
        // Recorded on every enable, so moving the object while it is disabled changes where it
        // rests.
        localOffset = transform.localPosition;
    }

    void LateUpdate()
    {
        if (Button.IsPressed)
        {
            transform.localPosition = localOffset + (Vector3)ShiftAmount;
        }
        else
        {
            transform.localPosition = localOffset;
        }
    }
}
