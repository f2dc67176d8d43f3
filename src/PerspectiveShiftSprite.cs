/*
 * Every frame, sends the sprite's own material a shift amount based on its horizontal distance
 * from the main camera, shaped by ShiftCurve and scaled by MaxShift. It also sends the sprite's
 * world position as _OriginPosition.
 */
using UnityEngine;

public class PerspectiveShiftSprite : MonoBehaviour
{
    //Variables
    public float ShiftModifier = 1f;
    public float MaxShift = 1f;
    public AnimationCurve ShiftCurve;

    private SpriteRenderer spriteRenderer;
    private Camera cam;
    private Material material;

    //Methods

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        material = spriteRenderer.material;
        cam = Cameras.GetCamMain();
    }

    private void OnDestroy()
    {
        Destroy(material);
    }

    private void Update()
    {
        float camX = cam.transform.position.x;
        float posX = transform.position.x;
        float diff = camX - posX;
        // Example: camera 50 units to the right with ShiftModifier 1 samples the curve at 0.5; a
        // curve value of 0.4 with MaxShift 2 gives 0.8.
        float t = ShiftCurve.Evaluate(0.01f * diff * ShiftModifier) * MaxShift;

        material.SetFloat("_Shifting", t);
        material.SetVector("_OriginPosition", transform.position);
    }
}
