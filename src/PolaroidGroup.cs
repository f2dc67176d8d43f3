/*
 * Animates a set of photo images between a spread layout and a gathered row. Start records each
 * child's local position as its spread position and gathers instantly. Distribute tweens each
 * image back to that position at SelectedSize and SelectedColor. Gather lines the images up around
 * the origin at DeselectedSize and DeselectedColor. Both return a sequence in which each image's
 * tween starts IndividualDelay later than the one before it.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PolaroidGroup : MonoBehaviour
{
    public GameObject ImagesParent;
    public float AnimationTime;
    public float IndividualDelay;
    public Color SelectedColor;
    public float SelectedSize;
    public Color DeselectedColor;
    public float DeselectedSize;
    public Vector3 GatheredSpacing;

    private List<GameObject> polaroids;
    private List<Vector3> positions;

    private void Start()
    {
        polaroids = ImagesParent.GetChildren();
        positions = polaroids.Select(x => x.transform.localPosition).ToList();
        Gather(true);
    }

    public Sequence Distribute()
    {
        var sequence = DOTween.Sequence();
        for (int i = 0; i < polaroids.Count; i++)
        {
            var individualSequence = DOTween.Sequence();
            individualSequence.AppendInterval(i * IndividualDelay);

            var polaroid = polaroids[i];
            individualSequence.Append(polaroid.transform.DOScale(SelectedSize, AnimationTime));
            individualSequence.Join(polaroid.transform.DOLocalMove(positions[i], AnimationTime).SetEase(Ease.OutCubic));
            individualSequence.Join(polaroid.GetComponent<Image>().DOColor(SelectedColor, AnimationTime));
            // Joined, so all per-image sequences run in parallel and the staggering comes only
            // from each one's leading interval.
            sequence.Join(individualSequence);
        }
        return sequence;
    }
    
    public Sequence Gather(bool instant = false)
    {
        var sequence = DOTween.Sequence();
        float duration = instant ? 0 : AnimationTime;
        
        // Centres the row. For example, with spacing (10,0,0) and 4 images, the offset is
        // (-20,0,0) and the images sit at x = -20, -10, 0 and 10.
        var offset = -GatheredSpacing * polaroids.Count / 2;
        for (int i = 0; i < polaroids.Count; i++)
        {
            var individualSequence = DOTween.Sequence();
            if (!instant)
            {
                individualSequence.AppendInterval(i * IndividualDelay);
            }

            var polaroid = polaroids[i];
            individualSequence.Append(polaroid.transform.DOScale(DeselectedSize, duration));
            individualSequence.Join(polaroid.transform.DOLocalMove(offset + GatheredSpacing * i, duration).SetEase(Ease.OutCubic));
            individualSequence.Join(polaroid.GetComponent<Image>().DOColor(DeselectedColor, duration));
            sequence.Join(individualSequence);
        }
        
        return sequence;
    }
}
