/*
 * Asset holding a set of button sprites: the normal image plus highlighted, pressed, selected and
 * disabled states. ReadStates captures a Button's current sprites into a new instance, and
 * CopyStates writes a stored set onto a Button, so a button's look can be swapped and later
 * restored.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "OverrideSpriteStates", menuName = "Telvora/Override Sprite States")]
public class OverrideSpriteStates : ScriptableObject
{
    [SerializeField] private Sprite Normal;
    [SerializeField] private Sprite Highlighted;
    [SerializeField] private Sprite Pressed;
    [SerializeField] private Sprite Selected;
    [SerializeField] private Sprite Disabled;

    public void CopyStates(Button button)
    {
        button.image.sprite = Normal;
        // Replaces the whole SpriteState, so every state sprite is overwritten, with null wherever
        // a field is empty.
        button.spriteState = new SpriteState()
        {
            highlightedSprite = Highlighted,
            pressedSprite = Pressed,
            selectedSprite = Selected,
            disabledSprite = Disabled
        };
    }

    public static OverrideSpriteStates ReadStates(Button button)
    {
        // Created in memory with CreateInstance, not loaded from an asset.
        var states = CreateInstance<OverrideSpriteStates>();

        states.Normal = button.image.sprite;

        var spriteState = button.spriteState;
        states.Highlighted = spriteState.highlightedSprite;
        states.Pressed = spriteState.pressedSprite;
        states.Selected = spriteState.selectedSprite;
        states.Disabled = spriteState.disabledSprite;

        return states;
    }
}
