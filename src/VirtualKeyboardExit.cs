using AC;
using DG.Tweening;
using UnityEngine;

/// Monobehavior associated with main keyboard object.
/// The keyboard object (friendly UIX's Keyboard class) and associated keyboard display (KeyRepeater(s))
/// are inside "SwitchingKeyboards," which is a child of the Canvas in KeyboardOverlayMenu.
public class VirtualKeyboardExit : MonoBehaviour
{

    //--------------------------------------
    // Events
    //--------------------------------------

    void OnEnable()
    {
        KickStarter.eventManager.OnEnterGameState += OnEnterGameState;
        RewiredInputListener.InputMethodChanged += OnInputChanged;
    }

    void OnDisable()
    {
        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnEnterGameState -= OnEnterGameState;
        }
        RewiredInputListener.InputMethodChanged -= OnInputChanged;
    }

    private void OnEnterGameState(GameState gamestate)
    {
        if (gamestate == GameState.Paused)
        {
            CloseKeyboard(true);
        }
    }

    private void OnInputChanged(InputMethod newmethod)
    {
        if (newmethod != InputMethod.KeyboardOrController)
        {
            CloseKeyboard(true);
        }
    }

    void Update()
    {
        if (KickStarter.playerInput.InputGetButtonDown("UICancel") || KickStarter.playerInput.InputGetButtonDown("Menu"))
        {
            CloseKeyboard();
        }
    }

    /// <summary>
    /// Sends an event to close the keyboard.
    /// </summary>
    /// <param name="force">If true, this will result in the keyboard closing immediately, ignoring transitions or animations.</param>
    public void CloseKeyboard(bool force = false)
    {
        KickStarter.playerMenus.GetMenuWithCanvas(GetComponent<Canvas>()).TurnOff(!force);
    }
}
