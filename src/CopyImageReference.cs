/*
 * Copies another UI Image's sprite onto this object's Image every Update, so otherImage must be
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class CopyImageReference : MonoBehaviour
{
    public Image otherImage;
    private Image thisImage;

    // Use this for initialization
    void Start()
    {
        thisImage = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        thisImage.sprite = otherImage.sprite;
    }
}
