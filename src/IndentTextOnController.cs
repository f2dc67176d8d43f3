/*
 * Moves this element's anchored x to ControllerIndentation while the input method is
 * keyboard-or-controller, and back to its starting x otherwise. It updates on enable and on each
 * change of input method.
 */
using AC;
using UnityEngine;

public class IndentTextOnController : MonoBehaviour
{
    public int ControllerIndentation;

    private RectTransform rectTransform;
    private float? originalX;

    private void OnEnable() {
        rectTransform = GetComponent<RectTransform>();

        // Captured only on the first enable, so a later enable still restores the original x and
        // not an indented one.
        originalX ??= rectTransform.anchoredPosition.x;

        RewiredInputListener.InputMethodChanged += OnInputChanged;
        SetIndent(KickStarter.settingsManager.inputMethod);
    }

    private void OnDisable() {
        RewiredInputListener.InputMethodChanged -= OnInputChanged;
    }

    private void OnInputChanged(InputMethod newMethod) {
        SetIndent(newMethod);
    }

    private void SetIndent(InputMethod newMethod) {
        rectTransform.anchoredPosition = rectTransform.anchoredPosition.WithX(newMethod == InputMethod.KeyboardOrController ? ControllerIndentation : (float)originalX);
    }
}
