/*
 * Draws a custom blinking caret for a CustomInputField in place of the built-in one. Each frame it
 * hides the caret unless the field is focused, is selected through the event system under
 * non-mouse input, or is showing the virtual keyboard. Otherwise it sizes and places the caret
 * from the field's caret position, using a separate height and offset for Chinese, and blinks it
 * at CaretBlinkRate.
 */
using AC;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InputField))]
public class CustomCaret : MonoBehaviour
{
    private RectTransform CaretRectTransform;
    private Text Text;
    private CustomInputField InputField;
    private float _blinkStartTime;
    private bool _refocus;
    private List<RectTransform> caretChildren = new List<RectTransform>();
    [SerializeField][Range(0f, 4f)] public float CaretBlinkRate = 0.85f;
    public GameObject Caret;
    public RectTransform CaretContainer;
    public float Width;
    public float Height;
    public float HeightChinese;
    public Vector2 Offset;
    public Vector2 OffsetChinese;

    void Start()
    {
        InputField = GetComponent<CustomInputField>();
        Text = InputField.GetComponentInChildren<Text>();
        CaretRectTransform = Caret.GetComponent<RectTransform>();
        // Child rects get the same size as the caret, so multi-part caret graphics scale together.
        this.caretChildren = Caret.GetChildren()
            .Select(x => x.GetComponent<RectTransform>())
            .ToList();
        SetCaretSize(Width, Height);
    }

    private void SetCaretSize(float width, float height)
    {
        CaretRectTransform.sizeDelta = new Vector2(width, height);
        foreach (RectTransform child in caretChildren)
        {
            child.sizeDelta = new Vector2(width, height);
        }
    }

    void Update()
    {
        bool usingMouse = KickStarter.settingsManager.inputMethod == InputMethod.MouseAndKeyboard;

        if (!InputField.isFocused
            && (usingMouse || gameObject != KickStarter.playerMenus.EventSystem.currentSelectedGameObject)
            && !InputField.IsShowingVirtualKeyboard)
        {
            if (Caret.activeSelf)
            {
                // Flags that the blink cycle restarts from visible when the caret next appears.
                _refocus = true;
                Caret.SetActive(false);
            }
            return;
        }

        if (_refocus)
        {
            _blinkStartTime = Time.unscaledTime;
            _refocus = false;
        }

        bool chinese = Options.GetLanguageName() == "Chinese";
        float height = chinese ? HeightChinese : Height;
        
        if(CaretContainer != null)
            CaretContainer.localPosition = CaretContainer.localPosition.WithY(chinese ? OffsetChinese.y : Offset.y);
        SetCaretSize(Width, height);

        Vector2 caretPosition = InputField.GetCaretPosition();
        CaretRectTransform.anchoredPosition = new Vector2(caretPosition.x + (chinese ? OffsetChinese.x : Offset.x), 0);
        
        if (CaretBlinkRate > 0)
        {
            var delay = 1 / CaretBlinkRate;
            // Visible for the first half of each period. At rate 0.85 the period is about 1.18 s,
            // shown for 0.59 s, then hidden. Unscaled time keeps it blinking while time scale is
            // zero.
            var showCaret = ((Time.unscaledTime - _blinkStartTime) % delay) < delay / 2;
            if (Caret.activeSelf != showCaret)
                Caret.SetActive(showCaret);
        }
    }
}
