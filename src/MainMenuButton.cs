/*
 * Hides the "MenuButton" element of the "InGame" menu on non-mobile builds, rechecking in Awake,
 * OnEnable and Start. It opens the "Pause" menu when a left click lands on that button's rect
 * while the virtual keyboard is closed.
 */
using UnityEngine;

public class MainMenuButton : MonoBehaviour
{  
    private void RefreshButton()
    {
        if (AC.PlayerMenus.GetElementWithName("InGame", "MenuButton") is AC.MenuButton button && !Utility.IsMobileBuild())
        {
            button.Hide(0f);
        }
    }

    public void OnEnable()
    {
        RefreshButton();
    }
    
    public void Start()
    {
        RefreshButton();
    }
    
    public void Awake()
    {
        RefreshButton();
    }

    public void Update()
    {
        if (Input.GetMouseButtonDown(0) && !AC.PlayerMenus.IsMenuEnabled("VirtualKeyboard"))
        {
            if (AC.PlayerMenus.GetElementWithName("InGame", "MenuButton") is AC.MenuButton button)
            {
                var rect = button.GetRectTransform(0);
                var point = AC.KickStarter.playerInput.GetInvertedMouse();
                // The inverted mouse position is converted to UI space and tested against the
                // button rect using the menu canvas's world camera.
                var isHit = UnityEngine.RectTransformUtility.RectangleContainsScreenPoint(rect, AC.Menu.ConvertScreenPosToUIPos(point, true), button.ParentMenu.LoadedRuntimeCanvas.worldCamera);

                // A pause menu that is still fading is left alone, so clicks during its fade do
                // not turn it on again.
                if (isHit && AC.PlayerMenus.GetMenuWithName("Pause") is AC.Menu pauseMenu && !pauseMenu.IsFading())
                {
                    pauseMenu.TurnOn(true, 0f);
                }
            }
        }
    }
}
