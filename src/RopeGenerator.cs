/*
 * Builds a hinged rope between two rigidbodies. It spawns copies of a segment prefab along the
 * straight line from RopeStart toward RopeEnd, links each hinge to the next body and stretches
 * each sprite to the segment length. GenerateRope does nothing while segments from an earlier call
 * exist. After generation, FixedUpdate resizes each segment's sprite on every physics step to
 * match the current gap to the body it is joined to.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RopeGenerator : MonoBehaviour
{
    public GameObject RopePrefab;
    public float Length;
    public float SegmentMaxLength;
    public float Overlap = 0.1f;
    public Rigidbody2D RopeStart;
    public Rigidbody2D RopeEnd;
    public int SortingOrder;

    private List<RopeSegment> generatedSegments = new List<RopeSegment>();

    public void GenerateRope()
    {
        if (generatedSegments.Count > 0)
        {
            // Already generated
            return;
        }

        // For example, a Length of 5 and a SegmentMaxLength of 2 give 3 segments of about 1.667
        // each.
        float segments = Mathf.Ceil(Length / SegmentMaxLength);
        float segmentLength = Length / segments;

        // Generate all segments and add to list
        List<HingeJoint2D> joints = new List<HingeJoint2D>();
        HingeJoint2D first = RopeStart.GetComponent<HingeJoint2D>();
        joints.Add(first);
        Vector3 direction = (RopeEnd.transform.position - RopeStart.transform.position).normalized;
        for (int i = 0; i < segments; i++)
        {
            GameObject o = Instantiate(RopePrefab, transform);
            o.name = $"Segment {i}";
            // Segments are spaced by segmentLength minus Overlap, so neighbours overlap slightly;
            // with 1.667 and 0.1, segment 2 starts 3.133 from RopeStart.
            o.transform.position = RopeStart.transform.position + (i * direction * (segmentLength - Overlap));
            joints.Add(o.GetComponent<HingeJoint2D>());
        }

        // First:
        joints[0].connectedBody = joints[1].attachedRigidbody;

        // Middle:
        // Last:
        // --Order:
        // 1. Set Y scale to fit
        // 2. Set Y offset to fit
        // 3. Set connected body to next
        {
            var end = joints[joints.Count - 1];
            // The last spawned segment joins RopeEnd, and the loop then joins each segment from 1
            // to the second-last to the one after it.
            this.ConnectToNext(end, RopeEnd, segmentLength);

            for (int i = 1; i < joints.Count - 1; i++)
            {
                var current = joints[i];
                var next = joints[i + 1].attachedRigidbody;
                this.ConnectToNext(current, next, segmentLength);
            }

            // Only joints whose objects carry a RopeSegment are kept for the per-step resize.
            generatedSegments = joints
                .Select(s => s.GetComponent<RopeSegment>())
                .Where(x => x != null)
                .ToList();
        }
    }

    private void ConnectToNext(HingeJoint2D joint, Rigidbody2D next, float segmentLength)
    {
        var spriteRenderer = joint.GetComponentInChildren<SpriteRenderer>();

        if (spriteRenderer)
        {
            // The scale is the segment length divided by the sprite's height; for example, 1.667
            // over a sprite 0.5 high gives 3.33.
            var width = spriteRenderer.sprite.bounds.size.y;
            var scale = segmentLength / width;
            spriteRenderer.transform.localScale = spriteRenderer.transform.localScale.WithY(scale);
            spriteRenderer.sortingOrder = this.SortingOrder;

            // The anchor sits one spawn step along the hinge's negative local Y, matching the
            // spacing, and meets the next body at its origin.
            joint.anchor = new Vector2(0, -(segmentLength - Overlap));
            joint.connectedAnchor = Vector2.zero;
        }

        joint.connectedBody = next;
    }

    private void FixedUpdate()
    {
        foreach (RopeSegment segment in generatedSegments)
        {
            var currentTransform = segment.transform;
            var connectedTransform = segment.Joint.connectedBody.transform;

            var distance = (connectedTransform.position - currentTransform.position).magnitude;

            // The sprite height follows the live gap plus Overlap, so neighbouring sprites keep
            // overlapping as the rope stretches.
            segment.SpriteRenderer.size = segment.SpriteRenderer.size.WithY(distance + this.Overlap);
        }
    }
}
