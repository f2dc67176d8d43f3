/*
 * Scrolls a horizontal row of PolaroidGroups. ScrollTo takes a 1-based number and gathers the
 * current group's photos. It then slides the whole row so the new group comes into view, and a
 * quarter of SlideTime later it spreads the new group's photos.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RecapGallery : MonoBehaviour
{
    public float SlideTime;

    public int CurrentPolaroidNumber => currentPolaroidIndex + 1;
    
    private GameObject gallery;
    private int currentPolaroidIndex;
    private float spacing;

    private PolaroidGroup[] polaroidGroups;
    
    private void Start()
    {
        gallery = gameObject;
        currentPolaroidIndex = 0;
        spacing = GetComponent<HorizontalLayoutGroup>().spacing;
        polaroidGroups = gallery.GetComponentsInChildren<PolaroidGroup>();
    }

    public void ScrollTo(int index)
    {
        // Converts the 1-based number to a 0-based index and clamps it; for example, 0 maps to
        // index 0, and numbers past the end map to the last group.
        int newIndex = Mathf.Clamp(index - 1, 0, polaroidGroups.Length - 1);
        if (newIndex == currentPolaroidIndex)
        {
            return;
        }
        var sequence = DOTween.Sequence();
        sequence.Append(polaroidGroups[currentPolaroidIndex].Gather());
        currentPolaroidIndex = newIndex;
        sequence.Join(gallery.transform.DOLocalMoveX(currentPolaroidIndex * -spacing, SlideTime)
            .SetEase(Ease.OutQuint));
        sequence.Join(DOTween.Sequence().AppendInterval(SlideTime * 0.25f).Append(polaroidGroups[currentPolaroidIndex].Distribute()));
        sequence.Play();
    }

    public void MagnifyAndShadeCurrentPolaroid()
    {
        polaroidGroups[currentPolaroidIndex].Distribute();
    }
}
