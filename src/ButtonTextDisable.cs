/*
 * Colours a button's text with DisabledColor while the button is not interactable, and with the
 * text's starting colour otherwise. Interactability is polled every frame, and the text is
 * repainted only when it changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonTextDisable : ExternallySetColor
{
    Button button;

    Color initialColor;

    public Color DisabledColor;

    bool hasSetNormalColor = false;

    public override Color CurrentColor { get => Text.color; set { Text.color = value; } }

    private void Start()
    {
        button = GetComponent<Button>();
        initialColor = Text.color;

        SetTextColor();
    }

    private void OnEnable()
    {
        // The button is still null before Start has run, so the first enable leaves the colouring
        // to Start.
        if (button != null)
        {
            SetTextColor();
        }
    }

    private void Update()
    {
        // hasSetNormalColor holds the last applied state, so the colour is written only when that
        // state changes.
        if (hasSetNormalColor != button.IsInteractable())
        {
            SetTextColor();
        }
    }

    void SetTextColor()
    {
        Text.color = button.IsInteractable() ? initialColor : DisabledColor;
        hasSetNormalColor = button.IsInteractable();
    }
}
