/*
 * Points the arrow by swapping its image to the sprite for the input angle's 10-degree slice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArrowRotation : MonoBehaviour
{
    public List<Sprite> rotationSprites = new List<Sprite>();

    private Image arrowImage;
    private const float degreesPerSlice = 360f / 36;

    public void OnEnable()
    {
        arrowImage = GetComponent<Image>();
    }

    public void SetRotation(float inputAngle)
    {
        // Shifts -180..180 into 0..360 and rounds to the nearest slice. An angle of 93 gives index
        // 9, and -93 gives 267, so index 27. The list must not be empty, or the modulo throws.
        int rotationIndex = Mathf.RoundToInt((inputAngle + 360) % 360f / degreesPerSlice);
        arrowImage.sprite = rotationSprites[rotationIndex % rotationSprites.Count];
    }
}
