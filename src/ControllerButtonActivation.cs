/*
 * Clicks the sibling Button when the named input button goes down, as long as the Button is
 * interactable and the game is not paused, unless ActivateWhenPaused allows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerButtonActivation : MonoBehaviour
{
    public string ButtonName;
    public bool ActivateWhenPaused;
    private Button button;

    void Start()
    {
        button = GetComponent<Button>();
    }

    void Update()
    {
        if (AC.KickStarter.playerInput.InputGetButtonDown(ButtonName, false))
        {
            bool isPaused = AC.KickStarter.stateHandler.gameState == AC.GameState.Paused;
            if ((ActivateWhenPaused || !isPaused) && button.IsInteractable())
            {
                button.onClick.Invoke();
            }
        }
    }
}
