/*
 * Lets a controller's horizontal stick step through the recap gallery by clicking the Recap menu's
 * neighbouring PolaroidButton element, so controller scrolling runs the same menu action as a
 * mouse click.
 */
using AC;
using UnityEngine;

public class RecapControllerScrolling : MonoBehaviour
{
    public RecapGallery gallery;
    private bool waitForJoystickReturn;
    
    private void Update()
    {
        if (KickStarter.settingsManager.inputMethod != InputMethod.KeyboardOrController || KickStarter.stateHandler.gameState == GameState.Paused)
        {
            return;
        }
        
        float inputAxis = KickStarter.playerInput.InputGetAxis("Horizontal");
        // One step per push: the stick must drop back within 0.5 before another step fires.
        bool isBeyondDeadzone = Mathf.Abs(inputAxis) > 0.5f;
        if (isBeyondDeadzone && !waitForJoystickReturn)
        {
            waitForJoystickReturn = true;
            ScrollToAdjacent(inputAxis);
        }
        else if (!isBeyondDeadzone)
        {
            waitForJoystickReturn = false;
        }
    }

    private void ScrollToAdjacent(float change)
    {
        var recapMenu = PlayerMenus.GetMenuWithName("Recap");
        // For example, on photo 3, pushing left builds PolaroidButton2; if no element has that
        // name, nothing happens.
        var buttonName = $"PolaroidButton{gallery.CurrentPolaroidNumber + (int)Mathf.Sign(change)}";
        if (recapMenu.GetElementWithName(buttonName) is MenuButton button)
        {
            button.ProcessClick(recapMenu, 0, MouseState.SingleClick);
        }
    }
}
