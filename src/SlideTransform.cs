/*
 * Tweens this object to another object's current world position over the given seconds.
 */
using DG.Tweening;
using UnityEngine;

public class SlideTransform : MonoBehaviour
{
    public void Slide(GameObject target, float time)
    {
        transform.DOMove(target.transform.position, time);
    }
}
