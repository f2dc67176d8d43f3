using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using UnityEngine.EventSystems;
using AC;
using DG.Tweening;

/// This class is used on the buttons of the virtual keyboard. This class is what allows
/// holding down the buttons to continuously type. It allows for different operations
/// on the input field, such as toggling uppercase.
public class VirtualKeyboardInput : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    //--------------------------------------
    // Fields
    //--------------------------------------

    public string ShortcutInputName;
    public bool IsRepeatable;

    private Button button;
    private float initialWaitBeforeRepeat = 0.5f;
    private float repeatDelay = 0.11f;
    private bool isSelected;

    private bool hasStartedPress;
    private float nextRepeatTime;

    void Start()
    {
        button = GetComponent<Button>();
    }

    void Update()
    {
        // registers a shortcut button press
        bool shortcutWasTyped = !string.IsNullOrEmpty(ShortcutInputName) && KickStarter.playerInput.InputGetButton(ShortcutInputName);

        // registers mouse hover release
        bool isSelectingButton = isSelected && KickStarter.playerInput.InputGetButton("UISubmit");

        // Handles the first input in a press. Only happens if it's not already in progression
        if (!hasStartedPress && shortcutWasTyped)
        {
            button.PressButton();
        }

        // Handles subsequent inputs while the button is held.
        if (isSelectingButton || shortcutWasTyped)
        {
            // Creates a timer countdown for presses before starting to repeat them (if repeating)
            if (IsRepeatable)
            {
                UpdateRepeatingPress();
            }
            // This is ensure that a button press only takes one key event if this isn't repeatable
            else
            {
                hasStartedPress = true;
            }
        }
        else
        {
            hasStartedPress = false;
        }
    }

    /// Creates a timer countdown for presses before starting to repeat them (if repeating)
    private void UpdateRepeatingPress()
    {
        if (!hasStartedPress)
        {
            nextRepeatTime = Time.unscaledTime + initialWaitBeforeRepeat;
            hasStartedPress = true;

            return;
        }

        if (Time.unscaledTime > nextRepeatTime)
        {
            nextRepeatTime = Time.unscaledTime + repeatDelay;
            button.PressButton();
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        isSelected = true;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        isSelected = false;
    }

    void OnDisable()
    {
        isSelected = false;
    }
}
