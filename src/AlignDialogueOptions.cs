/*
 * Restyles the dialogue option buttons each time the game enters the dialogue-options state, and
 * again whenever the input method changes. Each button that carries a VOText gets a font chosen by
 * device size and a bullet prefix chosen by language and device size. Chinese keeps its existing
 * font and gets an empty prefix. The event subscriptions exist only between OnEnable and
 * OnDisable, so restyling happens only while the component is enabled.
 */
using AC;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class AlignDialogueOptions : MonoBehaviour
{
    public Button[] OptionButtons = new Button[6];
    public Font regularFont;
    public Font bigFont;

    public void OnEnterGameState(GameState gameState)
    {
        if (gameState == GameState.DialogOptions)
        {
            foreach (var button in OptionButtons)
            {
                var textElement = button.GetComponent<VOText>();
                if (textElement)
                {
                    if (AC.Options.GetLanguageName() != "Chinese")
                        textElement.font = Utility.IsDevicePhoneSize ? bigFont : regularFont;

                    if (AC.Options.GetLanguageName() == "Chinese")
                    {
                        textElement.Prefix = "";
                    }
                    else if (Utility.IsDevicePhoneSize)
                    {
                        textElement.Prefix = "■ ";
                    }
                    else
                    {
                        textElement.Prefix = "◆ ";
                    }
                }
            }
        }
    }

    private void OnInputChanged(InputMethod newMethod)
    {
        // Re-runs the styling with the current game state, so it only has an effect while dialogue
        // options are showing.
        OnEnterGameState(KickStarter.stateHandler.gameState);
    }
    
    private void OnEnable()
    {
        KickStarter.eventManager.OnEnterGameState += OnEnterGameState;
        RewiredInputListener.InputMethodChanged += OnInputChanged;
    }

    private void OnDisable()
    {
        if (KickStarter.eventManager != null)
        {
            KickStarter.eventManager.OnEnterGameState -= OnEnterGameState;
        }
        RewiredInputListener.InputMethodChanged -= OnInputChanged;
    }
}
