/*
 * Lets a controller's cancel button press the return arrow on this canvas's menu. It also sets the
 * arrow button's transition to sprite swap under mouse and keyboard and to none otherwise. While
 * the static OtherMenuAbove flag is set, the cancel shortcut is blocked.
 */
using UnityEngine;
using AC;

public class ExitArrowControllerInput : MonoBehaviour
{
    public static bool OtherMenuAbove;
    void Update()
    {
        // The cancel press is forwarded only in normal gameplay, with no exit-arrow override, no
        // controller-selected inventory item and the "Demo" menu hidden. The menu found from this
        // object's Canvas must hold an "ArrowIcon" MenuButton.
        if (!OtherMenuAbove && KickStarter.playerInput.InputGetButtonDown("UICancel") && !PlayerMenus.overrideExitArrow && KickStarter.stateHandler.gameState == GameState.Normal && !KickStarter.runtimeInventory.HasControllerSelectedInventory && !PlayerMenus.GetMenuWithName("Demo").IsVisible()) {
            (KickStarter.playerMenus.GetMenuWithCanvas(GetComponent<Canvas>()).GetElementWithName("ArrowIcon") as MenuButton).uiButton.PressButton();
        }
    }

    public void OnInputChanged(InputMethod method) {
        var arrow = PlayerMenus.GetMenuWithName("ReturnArrow");
        if (arrow) {
            var elem = arrow.GetElementWithName("ArrowIcon") as MenuButton;
            if (elem && elem.uiButton)
                elem.uiButton.transition = method == InputMethod.MouseAndKeyboard ? UnityEngine.UI.Selectable.Transition.SpriteSwap : UnityEngine.UI.Selectable.Transition.None;
        }
    }

    void OnEnable() {
        RewiredInputListener.InputMethodChanged += OnInputChanged;
        // Applies the current input method at once, so the transition is right before the first
        // change event arrives.
        OnInputChanged(KickStarter.settingsManager.inputMethod);
    }

    void OnDisable() {
        RewiredInputListener.InputMethodChanged -= OnInputChanged;
    }
}
