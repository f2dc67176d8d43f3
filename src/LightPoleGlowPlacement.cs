using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Used on LightPoleGlow, which can be seen in the Room where the player exits the train, 
/// and in the Vehicle interior. Moves the glow around before it fades out on passing the vehicle's headlights. 
/// </summary>
public class LightPoleGlowPlacement : MonoBehaviour
{
    /// <summary>
    /// Determines how far it will move by the time it's just above the vehicle's headlights.
    /// In order to assign this script on multiple Prefabs, we can't reference scene objects. 
    /// </summary>
    [FormerlySerializedAs("MaxMove")] public float EndOffset = 1;

    /// <summary>
    /// This gets applied to the sprite renderer of the glow effect.
    /// </summary>
    [FormerlySerializedAs("MinAlpha")] public float EndAlpha = 0.1f;

    public float ScaleModifier = 0.5f;
    public AnimationCurve ChangeCurve;

    private SpriteRenderer spriteRenderer;
    private Vector3 startPosition;
    private float startAlpha;

    void Start ()
	{
	    spriteRenderer = GetComponent<SpriteRenderer>();
	    startPosition = transform.localPosition;
	    startAlpha = spriteRenderer.color.a;
    }

    void LateUpdate ()
	{
	    var changePercent = ChangeCurve.Evaluate(1 - transform.parent.localScale.x);
	    var position = Vector3.Lerp(Vector3.zero, new Vector3(EndOffset, EndOffset, 0), changePercent);
	    transform.localPosition = startPosition + position;
	    spriteRenderer.SetAlpha(Mathf.Lerp(startAlpha, EndAlpha, changePercent));
	}
}
