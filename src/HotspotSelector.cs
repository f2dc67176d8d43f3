/*
 * Picks the hotspot that best matches an input angle around a center point. Each hotspot gets an
 * angle measured clockwise from up, and the list is reordered into a greedy path by a distance
 * cost. The sorted angle values are then reassigned along that path, and angles that are too close
 * are pushed apart to a minimum slice. GetSelected returns the hotspot whose adjusted angle is
 * nearest the input angle within the allowed distance, or null if none is.
 */
using System.Collections.Generic;
using System.Linq;
using AC;
using HeathenEngineering.POOL.CodeGenerated;
using UnityEngine;

public class HotspotSelector {
    /// <summary>
    /// Pairs a hotspot with its working angle; later passes adjust this angle in place.
    /// </summary>
    class HotspotAngle {
        public readonly Hotspot hotspot;
        public float signedAngle;
        /// <summary>
        /// Uses the custom controller icon position when set, otherwise the highlight transform.
        /// </summary>
        public Vector2 position {
            get {
                return this.hotspot.customControllerIconPos != null ?
                    this.hotspot.customControllerIconPos.position.ToVector2() :
                    this.hotspot.highlight.transform.position.ToVector2();
            }
        }

        public float unsignedAngle => Mathf.Abs(this.signedAngle);

        public HotspotAngle(Hotspot hotspot, Vector2 center) {
            this.hotspot = hotspot;
            var diff = (this.position - center).normalized;
            // Angle from the direction to up, in the range -180 to 180: a hotspot straight right
            // of center gets 90, and one straight left gets -90.
            this.signedAngle = Vector2.SignedAngle(diff, Vector2.up);
        }

        public void AddAngle(float diff) {
            this.signedAngle += diff;
        }

        public float AngleDiffTo(float angle) {
            // DeltaAngle wraps around, so 170 and -170 count as 20 degrees apart.
            return Mathf.Abs(Mathf.DeltaAngle(this.signedAngle, angle));
        }
    }

    readonly float minSliceSizeInDegrees;
    readonly float maxDistanceInDegrees;

    List<HotspotAngle> angles;
    public HotspotSelector(float minSliceSizeInDegrees, float maxDistanceInDegrees) {
        this.maxDistanceInDegrees = maxDistanceInDegrees;
        this.minSliceSizeInDegrees = minSliceSizeInDegrees;
    }

    public Hotspot GetSelected(List<Hotspot> hotspots, Vector2 center, float inputAngle) {
        this.angles = hotspots
            .Select(x => new HotspotAngle(x, center))
            .OrderBy(x => x.signedAngle)
            .ToList();

        ReorderBasedOnDistance();

        SpaceOut();

        // Only hotspots within maxDistanceInDegrees of the input count, and the nearest one wins.
        // Null comes back when none qualifies or the list is empty.
        var closest = this.angles.Where(x => x.AngleDiffTo(inputAngle) <= this.maxDistanceInDegrees).OrderBy(x => x.AngleDiffTo(inputAngle)).FirstOrDefault();
        return closest?.hotspot;
    }

    /// <summary>
    /// Starts from the smallest angle and repeatedly steps to the remaining hotspot with the lowest
    /// cost. The cost is the angle difference, plus 9 times the XAxisDistance term, plus 4 times
    /// the straight-line distance.
    /// </summary>
    void ReorderBasedOnDistance() {
        if (angles.Count <= 1)
            return;

        var todo = angles.Skip(1).ToList();
        var current = angles.First();

        var newOrder = new List<HotspotAngle> {current};
        while (todo.Count > 0) {
            var next = todo.Select(x => new {x, y = x.signedAngle - current.signedAngle + XAxisDistance(current, x) * 9 + Vector2.Distance(current.position, x.position) * 4}).ToList().OrderBy(x => x.y).Select(x => x.x).First();
            newOrder.Add(next);
            todo.Remove(next);
            current = next;
        }

        this.angles = newOrder;
        UpdateAnglesBasedOnOrder();
    }

    /// <summary>
    /// Horizontal gap faded out by the vertical gap. With threshold 3, an x gap of 2 and a y gap of
    /// 1.5 give 2 * 0.5 = 1; a y gap of 3 or more gives 0, because Lerp clamps.
    /// </summary>
    static float XAxisDistance(HotspotAngle current, HotspotAngle next) {
        var threshold = 3;
        return Mathf.Abs(current.position.x - next.position.x) * (1 - Mathf.Lerp(0, 1, Mathf.Abs(current.position.y - next.position.y) / threshold));
    }

    /// <summary>
    /// Bubble sorts only the angle values along the new order. List order stays as chosen, and the
    /// smallest angles go to the earliest hotspots on the path.
    /// </summary>
    void UpdateAnglesBasedOnOrder() {
        var hadChanges = true;
        while (hadChanges) {
            hadChanges = false;
            for(int i = 0; i < this.angles.Count - 1; i++) {
                var prev = this.angles[i];
                var next = this.angles[i + 1];
                if (next.signedAngle < prev.signedAngle) {
                    var tmp = prev.signedAngle;
                    prev.signedAngle = next.signedAngle;
                    next.signedAngle = tmp;
                    hadChanges = true;
                }
            }
        }
    }

    /// <summary>
    /// Walks the angles in ascending order and pushes any angle closer than minSliceSizeInDegrees
    /// to its predecessor up to exactly that gap. For example, with a slice of 30, angles 0, 10, 20
    /// become 0, 30, 60.
    /// </summary>
    void SpaceOut() {
        if (this.angles.Count == 0)
            return;
        var ordered = this.angles.OrderBy(x => x.signedAngle).ToList();
        var prev = ordered.First();
        float totalSpacing = 0;
        for (int i = 1; i < ordered.Count; i++) {
            var next = ordered[i];
            var diff = next.signedAngle - prev.signedAngle;
            if (diff < minSliceSizeInDegrees) {
                totalSpacing = minSliceSizeInDegrees - diff;
                next.AddAngle(totalSpacing);
            }
            prev = next;
        }
        // totalSpacing holds the push from the last adjusted pair only, and every angle shifts
        // back by half of it, so the example ends at -20, 10, 40.
        var halfSpacing = -totalSpacing / 2;
        foreach (var x in ordered) {
            x.AddAngle(halfSpacing);
        }

        this.angles = ordered;
    }
}
