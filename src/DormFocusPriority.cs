/*
 * Keeps navigation focus on the right computer screen while the DormDesk menu is enabled and on
 * the current navigation order. Menus are looked up by name once in Start. On every menu element
 * selection, CurrentlyShownComputer picks the stationary or the laptop list. The first visible
 * menu in that list that offers an element to select gets the focus; if none does, the selection
 * is cleared.
 */
using System.Collections.Generic;
using AC;
using System.Linq;

public class DormFocusPriority : LateEnabledBehaviour
{
    public Variables DeskVariables;
    /// <summary>
    /// List order sets priority; for example, a visible DormMemoryUtility takes focus ahead of
    /// DormLaptop.
    /// </summary>
    private List<string> LaptopMenuNames = new List<string>{
        "DormMemoryUtility",
        "DormPassDecrypt",
        "DormLaptop"
    };
    private List<string> StationaryMenuNames = new List<string>{
        "DormComputerBoot",
        "DormComputerBIOS",
        "DormStationaryDesktop",
        "DormTextEditor"
    };
    private List<Menu> LaptopMenus;
    private List<Menu> StationaryMenus;

    protected override void Start()
    {
        LaptopMenus = LaptopMenuNames.Select(PlayerMenus.GetMenuWithName).ToList();
        StationaryMenus = StationaryMenuNames.Select(PlayerMenus.GetMenuWithName).ToList();
        base.Start();
    }

    protected override void OnLateEnable()
    {
        KickStarter.eventManager.OnSelectMenuElement += FocusCorrectMenu;
    }
    protected override void OnLateDisable()
    {
        KickStarter.eventManager.OnSelectMenuElement -= FocusCorrectMenu;
    }

    private bool FocusCorrectMenu() {
        Menu dormMenu = PlayerMenus.GetMenuWithName("DormDesk");
        if(!dormMenu.IsEnabled() || dormMenu.navigationOrder != KickStarter.playerMenus.currentNavigationOrder) {
            return false;
        }
        GVar currentComputerVariable = DeskVariables.GetVariable("CurrentlyShownComputer");
        // The integer value indexes the variable's pop-up labels, and any label other than
        // "Stationary" selects the laptop menus.
        string currentComputer = currentComputerVariable.popUps[currentComputerVariable.IntegerValue];
        if(!SelectVisibleMenu(currentComputer == "Stationary" ? StationaryMenus : LaptopMenus)) {
            // When no listed menu offers an element, the selection is cleared rather than left
            // where the selection event put it.
            KickStarter.playerMenus.SelectUIElement(null);
        }
        return true;
    }

    private static bool SelectVisibleMenu(List<Menu> menus) {
        foreach(Menu menu in menus) {
            if(menu.IsVisible()) {
                var elementToSelect = menu.GetObjectToSelect();
                if(elementToSelect != null) {
                    KickStarter.playerMenus.SelectUIElement(elementToSelect);
                    return true;
                }
            }
        }
        return false;
    }
}
