/*
 * Fires an action list once, either when the player presses any key outside a cutscene or when a
 * menu element titled "Return" is clicked. After firing it stays inactive until the component is
 * enabled again. OnEnable decides whether it starts active from the sibling Button's interactable
 * flag, and subscribes the click handler that OnDisable removes. Each frame it also turns off the
 * sibling Image's raycast target while the scene is named "MainMenu".
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckAnyKey : MonoBehaviour
{
    public CallAL actionList;
    private bool active;
    public string ignoredButton;
    private Image image;

    private void Update()
    {
        image.raycastTarget = AC.UnityVersionHandler.GetCurrentSceneName() != "MainMenu";

        // IsValidInput is checked last, so the axis and button tests only run once some key is
        // already down and no cutscene is playing.
        if (!AC.KickStarter.stateHandler.IsInCutscene() && active && AC.KickStarter.playerInput.InputAnyKey() && IsValidInput())
        {
            // Cleared before Call so a held key fires the list once rather than every frame; only
            // OnEnable sets it back to true.
            active = false;
            actionList.Call("Call");
        }
    }
    /// <summary>
    /// Rejects the press if the ignored button or "EndCutscene" is held, or if any movement or
    /// cursor axis is off zero, so navigation input does not count as "any key".
    /// </summary>
    private bool IsValidInput()
    {
        return !AC.KickStarter.playerInput.InputGetButton(ignoredButton)
            && !AC.KickStarter.playerInput.InputGetButton("EndCutscene")
            && Mathf.Approximately(AC.KickStarter.playerInput.InputGetAxis("Horizontal"), 0)
            && Mathf.Approximately(AC.KickStarter.playerInput.InputGetAxis("Vertical"), 0)
            && Mathf.Approximately(AC.KickStarter.playerInput.InputGetAxis("CursorHorizontal"), 0)
            && Mathf.Approximately(AC.KickStarter.playerInput.InputGetAxis("CursorVertical"), 0);
    }

    public void OnMenuElementClick(AC.Menu _menu, AC.MenuElement _element, int _slot, int _buttonPressed)
    {
        if (_menu && _element.title == "Return" && active)
        {
            active = false;
            actionList.Call("Call");
        }
    }

    private void OnEnable()
    {
        var button = GetComponent<Button>();
        // With no Button on the object it is always active; with one, it follows interactable as
        // it stood at enable time only.
        active = !button || button.interactable;

        image = GetComponent<Image>();

        AC.KickStarter.eventManager.OnMenuElementClick += OnMenuElementClick;
    }

    private void OnDisable()
    {
        if (AC.KickStarter.eventManager) AC.KickStarter.eventManager.OnMenuElementClick -= OnMenuElementClick;
    }
}
