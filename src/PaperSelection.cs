/*
 * Coordinates the newspaper viewer. It asks the NewspaperPagination strategy which page to show,
 * activates only that page, hands it to PaperScrolling, and sets the visibility of the Previous
 * and Next menu buttons from the strategy's answers. ShowPage and ChangePage first update the
 * strategy's stored position and then call LoadCurrentPage. That same method also runs after a
 * save finishes loading, which rebuilds the view from the restored variables.
 */
using System;
using AC;
using UnityEngine;

public class PaperSelection : MonoBehaviour
{
    public string MenuName;
    public PaperScrolling PaperScrolling;
    public Variables Variables;
    public NewspaperPagination Pagination;

    private GameObject currentPaper;
    private MenuButton previousButton;
    private MenuButton nextButton;
    /// <summary>
    /// Read once per enable from the global IsDemo variable. A missing variable counts as false.
    /// </summary>
    private bool isDemo;
    
    private GVar GetArticleShownVariable
    {
        get { return Variables.GetVariable("ArticleShown"); }
    }

    void OnEnable()
    {
        // Reloading after a save load rebuilds the view from the page variables the load restores.
        KickStarter.eventManager.OnFinishLoading += LoadCurrentPage;
        // The buttons are looked up by the fixed names Previous and Next inside the menu named
        // MenuName.
        previousButton = PlayerMenus.GetElementWithName(MenuName, "Previous") as MenuButton;
        nextButton = PlayerMenus.GetElementWithName(MenuName, "Next") as MenuButton;

        GVar isDemoVariable = AC.GlobalVariables.GetVariable("IsDemo");
        isDemo = isDemoVariable != null && isDemoVariable.BooleanValue;
    }

    void OnDisable()
    {
        KickStarter.eventManager.OnFinishLoading -= LoadCurrentPage;
        DeactivateNewspapers();
    }

    public void ShowPage()
    {
        Pagination.ShowPage();
        LoadCurrentPage();
    }

    private void LoadCurrentPage()
    {
        try
        {
            // When the strategy throws, such as for an unknown inventory ID, the error is logged
            // and the previous page, buttons and scroll stay as they were.
            currentPaper = Pagination.GetNewspaperData();
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
            return;
        }

        // Every page is hidden before the chosen one is shown, so only one is active at a time.
        DeactivateNewspapers();
        currentPaper.SetActive(true);
        PaperScrolling.SetPage(currentPaper);

        GVar arrowShown = GetArticleShownVariable;
        // The variable records that the scroll hint has been shown, so the arrows appear only once
        // until it is reset.
        if (!arrowShown.BooleanValue)
        {
            PaperScrolling.ShowArrows();
            arrowShown.BooleanValue = true;
            arrowShown.Upload();
        }

        if (isDemo)
        {
            // Demo builds hide a child named PostIt on the page, when the page has one.
            Transform postIt = currentPaper.transform.Find("PostIt");
            if (postIt)
            {
                postIt.gameObject.SetActive(false);
            }
        }

        UpdateActivePaginationButtons();
    }

    public void ChangePage(int change)
    {
        // The page on screen is passed along so a two-page article can tell which half it is on.
        Pagination.ChangePage(change, currentPaper);
        LoadCurrentPage();
    }

    private void UpdateActivePaginationButtons()
    {
        previousButton.SetVisibility(Pagination.CanChangeToPrevious());
        nextButton.SetVisibility(Pagination.CanChangeToNext());
    }

    private void DeactivateNewspapers()
    {
        Pagination.DeactivateNewspapers();
    }
}
