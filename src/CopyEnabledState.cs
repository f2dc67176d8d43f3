/*
 * Mirrors copyFrom's enabled flag onto copyTo every frame.
 */
using UnityEngine;

public class CopyEnabledState : MonoBehaviour
{
    public SpriteRenderer copyFrom;
    public Behaviour copyTo;
    
    private void Update()
    {
        copyTo.enabled = copyFrom.enabled;
    }
}
