/*
 * Pages through a list of RectTransforms, showing only the page at the index held in the
 * CurrentPage variable. The SecurityBook menu's previous and next buttons are shown or hidden
 * according to that index. The current page is reapplied after each finished load, and disabling
 * hides all pages.
 */
using System.Collections.Generic;
using UnityEngine;

public class SecurityBook : MonoBehaviour
{
    public AC.Variables Variables;
    public List<RectTransform> Pages;
    
    private AC.MenuButton previousButton;
    private AC.MenuButton nextButton;
    
    private AC.GVar CurrentPage => Variables.GetVariable("CurrentPage");
    
    private void OnEnable()
    {
        AC.KickStarter.eventManager.OnFinishLoading += LoadCurrentPage;
        
        previousButton = AC.PlayerMenus.GetElementWithName("SecurityBook", "PreviousPage") as AC.MenuButton;
        nextButton = AC.PlayerMenus.GetElementWithName("SecurityBook", "NextPage") as AC.MenuButton;
    }

    private void OnDisable()
    {
        AC.KickStarter.eventManager.OnFinishLoading -= LoadCurrentPage;
        DeactivatePages();
    }

    public void LoadFrontPage()
    {
        CurrentPage.IntegerValue = 0;
        LoadCurrentPage();
    }
    
    public void LoadCurrentPage()
    {
        // ChangePage does no clamping, so callers keep the index between 0 and Pages.Count - 1.
        var page = Pages[CurrentPage.IntegerValue];
        
        DeactivatePages();
        page.gameObject.SetActive(true);
        
        UpdateActivePaginationButtons();
    }

    public void ChangePage(int change)
    {
        CurrentPage.IntegerValue += change;
        
        LoadCurrentPage();
    }

    private void UpdateActivePaginationButtons()
    {
        var currentPage = CurrentPage.IntegerValue;
        // Page 0 is a front page with neither button, and Previous appears only from page 2.
        // Example with 5 pages: page 1 shows only Next, page 4 only Previous.
        previousButton.SetVisibility(currentPage > 1);
        nextButton.SetVisibility(currentPage != 0 && currentPage < Pages.Count - 1);
    }

    private void DeactivatePages()
    {
        foreach (var page in Pages)
            page.gameObject.SetActive(false);
    }
}
