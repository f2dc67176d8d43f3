/*
 * Mirrors OtherImage's sprite onto this object's SpriteRenderer every LateUpdate, so both
 * renderers must exist.
 */
using UnityEngine;

public class CopySprite : MonoBehaviour
{
    public SpriteRenderer OtherImage;

    private SpriteRenderer thisImage;

    private void Start()
    {
        thisImage = GetComponent<SpriteRenderer>();
    }

    private void LateUpdate()
    {
        thisImage.sprite = OtherImage.sprite;
    }
}
