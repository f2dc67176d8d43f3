/*
 * Holds the hinge and renderer that RopeGenerator resizes on each physics step.
 */
using UnityEngine;

public class RopeSegment : MonoBehaviour
{
    public HingeJoint2D Joint;
    public SpriteRenderer SpriteRenderer;
}
