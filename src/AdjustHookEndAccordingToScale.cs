/*
 * Lowers each listed transform by (1 − the character's vertical scale) × Modifier. For example,
 * scale 0.6 with Modifier 0.5 moves each element down 0.2, and every further call shifts the
 * elements again.
 */
using AC;
using UnityEngine;

public class AdjustHookEndAccordingToScale : MonoBehaviour
{
    public float Modifier = 0.5f;
    public Transform[] Elements;
    public Char Andrea;

    public void Adjust()
    {
        float andreaScale = Andrea.transform.localScale.y;
        
        foreach (Transform element in Elements)
        {
            element.localPosition -= new Vector3(0f, ((1f - andreaScale) * Modifier), 0f);
        }
    }
}
