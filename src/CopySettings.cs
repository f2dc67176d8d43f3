/*
 * Per-axis switches: CopyChosenAxis keeps oldPos on each disabled axis, so with X off, new (5,2,0)
 * and old (1,1,1) give (1,2,0).
 */
using UnityEngine;

[System.Serializable]
public class CopySettings
{
    public bool X = true;
    public bool Y = true;
    public bool Z = true;

    public Vector3 CopyChosenAxis(Vector3 newPos, Vector3 oldPos)
    {
        if (!X)
            newPos.x = oldPos.x;

        if (!Y)
            newPos.y = oldPos.y;

        if (!Z)
            newPos.z = oldPos.z;
        return newPos;
    }
}
