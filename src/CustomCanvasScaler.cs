/*
 * A CanvasScaler whose scale-with-screen-size mode measures the canvas camera's pixel size when a
 * camera is set, so a split-screen viewport scales against its own area. Displays other than the
 * main one use their rendering resolution. The scale factor then comes from comparing that size
 * with the reference resolution in the chosen match mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class CustomCanvasScaler : UnityEngine.UI.CanvasScaler
{
    private Canvas m_RootCanvas;

    protected override void OnEnable()
    {
        // The canvas is cached before the base enable runs, so it is known for any scaling pass
        // started from there.
        m_RootCanvas = GetComponent<Canvas>();
        base.OnEnable();
    }

    protected override void HandleScaleWithScreenSize()
    {
        Vector2 screenSize;
        if (m_RootCanvas.worldCamera != null)
        {
            // if there's a camera, it may be a split screen, so use its size instead
            screenSize = new Vector2(m_RootCanvas.worldCamera.pixelWidth, m_RootCanvas.worldCamera.pixelHeight);
        }
        else
        {
            screenSize = Utility.GetScreenSize();
        }

        // We need to use the rendering resolution instead of the screen resolution because
        // the screen resolution is different on certain devices, for example iPhone 6 and 6+
        // where the rendering resolution is independent from the screen resolution, and all
        // rendering is done at a fixed resolution and then scaled to the screen.
        // In those cases, we need to use the rendering resolution to compute the canvas scaling.
        // However, we need to use the screen DPI in order to set the dots per inch.
        Display disp;
        int displayIndex = m_RootCanvas.targetDisplay;
        // Display 0 is left out here, so the main display keeps the camera or screen size.
        if (displayIndex > 0 && displayIndex < Display.displays.Length)
        {
            disp = Display.displays[displayIndex];
            screenSize = new Vector2(disp.renderingWidth, disp.renderingHeight);
        }

        float scaleFactor = 0;
        switch (m_ScreenMatchMode)
        {
            case ScreenMatchMode.MatchWidthOrHeight:
            {
                // We take the log of the relative width and height before taking the average.
                // Then we transform it back in the original space.
                // the reason to transform in and out of logarithmic space is to have better behavior.
                // If one axis has twice resolution and the other has half, it should even out if widthOrHeight value is at 0.5.
                // In normal space the average would be (0.5 + 2) / 2 = 1.25
                // In logarithmic space the average is (-1 + 1) / 2 = 0
                float logWidth = Mathf.Log(screenSize.x / m_ReferenceResolution.x, kLogBase);
                float logHeight = Mathf.Log(screenSize.y / m_ReferenceResolution.y, kLogBase);
                // Example: reference 1920x1080, screen 3840x540, match 0.5 give logWidth 1,
                // logHeight -1, average 0, and a scale of 2^0 = 1.
                float logWeightedAverage = Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight);
                scaleFactor = Mathf.Pow(kLogBase, logWeightedAverage);
                break;
            }
            case ScreenMatchMode.Expand:
            {
                // Expand fits the whole reference inside the screen: 1280x1080 against 1920x1080
                // gives min(0.667, 1) = 0.667.
                scaleFactor = Mathf.Min(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y);
                break;
            }
            case ScreenMatchMode.Shrink:
            {
                // Shrink covers the screen instead: the same sizes give max(0.667, 1) = 1.
                scaleFactor = Mathf.Max(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y);
                break;
            }
        }

        SetScaleFactor(scaleFactor);
        SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
    }

    /// <summary>
    /// Base 2 makes each doubling or halving of an axis one log step.
    /// </summary>
    private const float kLogBase = 2;
}
