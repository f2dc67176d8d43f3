/*
 * Animates a bike's shadow from the first active light pole whose x lies strictly between
 * StartPoint and EndPoint. The pole's fractional position along that span picks an animated shadow
 * sprite and cross-fades the animated shadow against a static one. Both alphas are scaled by each
 * renderer's starting alpha, which Start captures.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BikeShadowMovement : MonoBehaviour
{
    public Transform StartPoint, EndPoint;
    public SpriteRenderer AnimatedShadow, StaticShadow;

    public List<Transform> LightPoles = new List<Transform>();
    public List<Sprite> ShadowSprites = new List<Sprite>();
    
    private float maxAnimatedAlpha, maxStaticAlpha;

    void Start()
    {
        maxAnimatedAlpha = AnimatedShadow.color.a;
        maxStaticAlpha = StaticShadow.color.a;
    }

    private void Update()
    {
        var activeLightPole = LightPoles.FirstOrDefault(x => x.gameObject.activeInHierarchy && IsInRange(x.position.x));

        if (activeLightPole == null) return;

        // Fraction of the way from StartPoint to EndPoint; it stays between 0 and 1 because
        // IsInRange excludes the ends. For example, start 0, end 10 and a pole at 2.5 give 0.25.
        var completePercentage = (activeLightPole.position.x - StartPoint.position.x) / (EndPoint.position.x - StartPoint.position.x);
        // With 5 sprites, 0.25 * 4 = 1 selects the second sprite.
        AnimatedShadow.sprite = ShadowSprites[Mathf.RoundToInt(completePercentage*(ShadowSprites.Count-1))];

        // Peaks at 1 midway and falls to 0 at either end, so 0.25 gives 0.5. The static shadow
        // takes the complement.
        var animatedShadowAlpha = 1 - Mathf.Abs(completePercentage - .5f) * 2;
        AnimatedShadow.SetAlpha(animatedShadowAlpha * maxAnimatedAlpha);
        StaticShadow.SetAlpha((1 - animatedShadowAlpha) * maxStaticAlpha);
    }

    private bool IsInRange(float polePositionX)
    {
        return polePositionX > StartPoint.position.x && polePositionX < EndPoint.position.x;
    }
}
