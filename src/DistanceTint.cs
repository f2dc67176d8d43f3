/*
 * Writes _TintRatio on this sprite's material each frame, from how far the object is from
 * StartPosition compared with the StartPosition-to-EndPosition distance, shaped by TintCurve.
 * Materials come through WeatherFields<Material>: the renderer's first material is copied into
 * Default. Each material passed to SetWeather is copied, so the tint is written on a private
 * instance.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class DistanceTint : WeatherFields<Material>
{
    public Transform StartPosition;
    public Transform EndPosition;

    public AnimationCurve TintCurve = AnimationCurve.Constant(0, 1, 1);

    private SpriteRenderer spriteRenderer;
    private Material currentMaterial;
    private Material materialCopy;

    protected override void OnEnable()
    {
        // The null check makes Default get created only on the first enable. It has to exist
        // before base.OnEnable runs.
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            Default = new Material(spriteRenderer.material);
        }
        base.OnEnable();
    }

    void Update()
    {
        // No copy exists until SetWeather has run, so there is nothing to tint yet.
        if (materialCopy == null)
        {
            return;
        }

        var ownPos = transform.position - StartPosition.position;
        var endPos = EndPosition.position - StartPosition.position;

        // Plain distance ratio, not a projection onto the line. At 3 units from start with the
        // ends 6 apart, the curve gets 0.5; off-axis positions count too.
        var lengthFromStart = ownPos.magnitude / endPos.magnitude;
        var tintValue = TintCurve.Evaluate(lengthFromStart);

        materialCopy.SetFloat("_TintRatio", tintValue);
    }

    protected override void OnDestroy()
    {
        Destroy(materialCopy);
        Destroy(Default);
        base.OnDestroy();
    }

    protected override void SetWeather(Material weatherMaterial)
    {
        // Getting the same material again keeps the current copy instead of making a new one.
        if (currentMaterial == weatherMaterial)
        {
            return;
        }

        currentMaterial = weatherMaterial;
        if (materialCopy != null)
            Destroy(materialCopy);

        materialCopy = new Material(currentMaterial);
        spriteRenderer.sharedMaterial = materialCopy;
    }
}
