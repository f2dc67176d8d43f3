/*
 * Hides this Image while keyboard or controller input is active and shows it for mouse or touch.
 * It updates whenever Rewired reports an input method change.
 */
using AC;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CursorInputImageOnly : MonoBehaviour
{
    Image image;

    void Start()
    {
        image = GetComponent<Image>();
        InputChanged(KickStarter.settingsManager.inputMethod);
    }

    private void OnEnable()
    {
        // Connect the event to when input method is changed
        RewiredInputListener.InputMethodChanged += this.InputChanged;
        // On the first enable, Start hasn't fetched the image yet, so Start does the first sync
        // instead.
        if (image != null)
            InputChanged(KickStarter.settingsManager.inputMethod);
    }

    private void OnDisable()
    {
        RewiredInputListener.InputMethodChanged -= this.InputChanged;
    }

    void InputChanged(InputMethod newMethod)
    {
        image.enabled = newMethod != InputMethod.KeyboardOrController;
    }
}
