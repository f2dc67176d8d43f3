/*
 * Applies a full-screen material to this camera's image while a strength value is above zero.
 * Callers raise or lower TargetStrength, and Update eases the shown strength toward it and passes
 * it to the material. The effect switches on once the target is positive and off once the target
 * reaches zero.
 */
using UnityEngine;

public class ScreenEffect : MonoBehaviour
{
    public Material Material;

    public float StrengthIncreasePerSecond = 0.05f;

    private Camera renderCamera;
    private float currentStrength;

    public bool IsOn { get; private set; }
    public float TargetStrength { get; set; }

    void Start()
    {
        renderCamera = GetComponent<Camera>();
    }

    void OnEnable()
    {
        // Re-enabling the component starts again from zero strength.
        currentStrength = TargetStrength = 0.0f;
    }

    private void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if (IsOn)
            Graphics.Blit(src, dest, Material);
        else
            Graphics.Blit(src, dest);
    }

    public void Activate()
    {
        IsOn = true;
        renderCamera.Render();
    }

    public void Deactivate()
    {
        IsOn = false;
        // Switching off sets both strengths to zero, so when the target drops to zero the effect
        // stops at once instead of easing down.
        currentStrength = TargetStrength = 0.0f;
        renderCamera.Render();
    }

    public void AddStrength(float change)
    {
        TargetStrength = Mathf.Clamp01(TargetStrength + change);
    }

    public void AddStrengthInstant(float change)
    {
        AddStrength(change);
        currentStrength = TargetStrength;
    }

    private void UpdateEffectState()
    {
        if (TargetStrength > 0.0f && !IsOn)
        {
            Activate();
        }
        else if (TargetStrength <= 0.0f && IsOn)
        {
            Deactivate();
        }
    }

    void Update()
    {
        // The strength moves by at most StrengthIncreasePerSecond each second; at 0.05, going from
        // 0 to 1 takes 20 seconds.
        currentStrength = Mathf.MoveTowards(currentStrength, TargetStrength, StrengthIncreasePerSecond * Time.deltaTime);
        if (IsOn)
        {
            Material.SetFloat("_Strength", currentStrength);
        }

        UpdateEffectState();
    }
}
