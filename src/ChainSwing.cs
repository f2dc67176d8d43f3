/*
 * Each frame, passes the material a sine-based wind value, the object's world position and the
 * sprite's height, so a shader can bend the chain.
 */
using UnityEngine;

public class ChainSwing : MonoBehaviour
{
    [Range(0f, 4f)] public float Strength;
    [Range(0f, 10f)] public float Frequency;
    [Range(0f, 3f)] public float TimeOffset;

    private SpriteRenderer spriteRenderer;
    private Material material;

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Reading .material gives this renderer its own material instance, which OnDestroy
        // destroys.
        material = spriteRenderer.material;
    }

    private void OnDestroy()
    {
        Destroy(material);
    }

    private void Update()
    {
        // Adding the world x to the phase puts chains at different positions out of step.
        material.SetFloat("_Wind", Strength * Mathf.Sin(Time.time * Frequency + transform.position.x + TimeOffset));
        material.SetVector("_Origin", transform.position);
        material.SetFloat("_Height", spriteRenderer.sprite.bounds.size.y);
    }
}
