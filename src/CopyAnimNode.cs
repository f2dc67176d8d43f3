/*
 * Pins this object to one SpriteAnimNodes node each frame, on the axes CopySettings enables.
 */
using PowerTools;
using UnityEngine;

public class CopyAnimNode : MonoBehaviour
{
    public SpriteAnimNodes Target;
    public int NodeIndex;
    public CopySettings CopySettings;

    void LateUpdate()
    {
        // An invalid node index or an absent or disabled target leaves the position unchanged for
        // this frame.
        if (Target == null || Target.enabled == false || NodeIndex < 0 || NodeIndex >= SpriteAnimNodes.NUM_NODES)
            return;

        Vector3 oldPos = transform.position;
        Vector3 newPos = Target.GetPosition(NodeIndex);

        transform.position = CopySettings.CopyChosenAxis(newPos, oldPos);
    }
}
