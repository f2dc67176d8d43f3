/*
 * Follows a target Transform each LateUpdate on the axes copySettings enables.
 */
using UnityEngine;

public class CopyPosition : MonoBehaviour
{
    public Transform target;
    public bool offsetLocalPosition;
    public CopySettings copySettings;

    private Vector3 localOffset;

    public void Start()
    {
        localOffset = transform.localPosition;
    }

    private void LateUpdate()
    {
        if (target == null)
            return;
        Vector3 oldPos = transform.position;
        // The local position captured in Start is added as a world-space offset, so a local
        // (0,1,0) keeps this object one unit above the target.
        Vector3 byOffset = offsetLocalPosition ? localOffset : Vector3.zero;

        transform.position = copySettings.CopyChosenAxis(target.position + byOffset, oldPos);
    }
}
