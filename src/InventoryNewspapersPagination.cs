/*
 * Pages through newspaper articles tied to inventory items, showing only the articles the player
 * carries. The current article and page live in two variables, ArticleInventoryID and ArticlePage
 * (0 or 1), so the position lasts outside this component. GetNewspaperData resolves those
 * variables to a page GameObject. ChangePage first flips between the two pages of one article, and
 * only at an article's edge searches Newspapers for the next carried entry. The CanChange methods
 * use the same search to decide which navigation directions exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AC;
using UnityEngine;

[Serializable]
public class InventoryNewspaper
{
    /// <summary>
    /// Matched against the ArticleInventoryID variable and against the runtime inventory when
    /// deciding whether this article is available.
    /// </summary>
    public int InventoryID;
    public GameObject PaperPage1;
    /// <summary>
    /// May be null for single-page articles. ChangePage and DeactivateNewspapers check for this.
    /// </summary>
    public GameObject PaperPage2;
}

public class InventoryNewspapersPagination : NewspaperPagination
{
    public Variables Variables;
    public List<InventoryNewspaper> Newspapers;

    [Tooltip("Inventory ID for the item that represents all of the gathered articles on days 2+. Be sure this matches the ID in the inventory manager.")]
    public int AllArticlesItemID;

    private GVar InventoryIDVariable
    {
        get { return Variables.GetVariable("ArticleInventoryID"); }
    }

    private GVar PageNumberVariable
    {
        get { return Variables.GetVariable("ArticlePage"); }
    }

    public override void ShowPage()
    {
        // Resets the page to the first one but keeps the current article, so showing reopens the
        // same article at its front.
        PageNumberVariable.IntegerValue = 0;
    }

    public override GameObject GetNewspaperData()
    {
        int inventoryID = InventoryIDVariable.IntegerValue;
        InventoryNewspaper newspaperData = GetNewspaperData(inventoryID);

        int pageNumber = PageNumberVariable.IntegerValue;

        if (newspaperData == null)
        {
            // The caller catches this exception and logs it. The page on screen then stays
            // unchanged.
            throw new Exception($"No newspaper found for inventory ID {inventoryID}!");
        }

        return pageNumber == 0
            ? newspaperData.PaperPage1
            : newspaperData.PaperPage2;
    }

    public override void ChangePage(int change, GameObject currentPaper)
    {
        InventoryNewspaper data = GetNewspaperData(InventoryIDVariable.IntegerValue);
        int currentIndex = GetCurrentIndex();
        int pageNumber = PageNumberVariable.IntegerValue;

        // currentPaper is the GameObject on screen, so comparing it with the article's pages tells
        // which half of a two-page article is showing.
        if (change > 0 && currentPaper == data.PaperPage1 && data.PaperPage2 != null)
        {
            pageNumber = 1;
        }
        else if (change < 0 && currentPaper == data.PaperPage2 && data.PaperPage1 != null)
        {
            pageNumber = 0;
        }
        else
        {
            int availableIndex = GetAvailableArticleIndex(change, currentIndex);
            // When no carried article lies in that direction, the index comes back unchanged, and
            // the article and page stay as they were.
            if (availableIndex != currentIndex)
            {
                // A move forward lands on the new article's first page. A move backward lands on
                // its second page when it has one, so stepping back reads in reverse order.
                pageNumber = change > 0 || Newspapers[availableIndex].PaperPage2 == null ? 0 : 1;
                currentIndex = availableIndex;
            }
        }

        InventoryIDVariable.IntegerValue = Newspapers[currentIndex].InventoryID;
        PageNumberVariable.IntegerValue = pageNumber;
    }

    private int GetCurrentIndex()
    {
        int inventoryID = InventoryIDVariable.IntegerValue;
        InventoryNewspaper newspaperData = GetNewspaperData(inventoryID);
        return Newspapers.IndexOf(newspaperData);
    }

    private int GetAvailableArticleIndex(int change, int currentIndex)
    {
        // Carrying the all-articles item makes every entry count as available.
        bool IsCarryingArticle(int i) =>
            KickStarter.runtimeInventory.IsCarryingItem(Newspapers[i].InventoryID) ||
            KickStarter.runtimeInventory.IsCarryingItem(AllArticlesItemID);

        int previousIndex;
        int index = currentIndex;

        do
        {
            previousIndex = index;
            // Clamping pins the index at the list ends. Once a clamped step no longer moves, index
            // equals previousIndex and the loop stops. For example, with 4 entries, starting at 1
            // with change +1, it checks 2 and then 3. If neither is carried, the next step clamps
            // back to 3 and the loop exits, returning 1.
            index = Mathf.Clamp(index + change, 0, Newspapers.Count - 1);

            // Inside a do-while, continue jumps to the loop condition, so an uncarried entry just
            // lets the search go on.
            if (!IsCarryingArticle(index)) continue;
            currentIndex = index;
            break;
        } while (index != previousIndex);

        return currentIndex;
    }

    public override void DeactivateNewspapers()
    {
        foreach (InventoryNewspaper paper in Newspapers)
        {
            paper.PaperPage1.SetActive(false);
            if (paper.PaperPage2 != null) paper.PaperPage2.SetActive(false);
        }        
    }

    public override bool CanChangeToPrevious()
    {
        int currentIndex = GetCurrentIndex();
        // Previous is offered while the second page shows, or when a carried article exists at a
        // lower index.
        return PageNumberVariable.IntegerValue == 1
               || GetAvailableArticleIndex(-1, currentIndex) != currentIndex;
    }

    public override bool CanChangeToNext()
    {
        int currentIndex = GetCurrentIndex();
        // Next is offered whenever the first page shows, or when a carried article exists at a
        // higher index.
        return PageNumberVariable.IntegerValue == 0
               || GetAvailableArticleIndex(1, currentIndex) != currentIndex;
    }

    private InventoryNewspaper GetNewspaperData(int inventoryID)
    {
        // SingleOrDefault returns null when no entry has the ID and throws when two entries share
        // it.
        return Newspapers.SingleOrDefault(x => x.InventoryID == inventoryID);
    }
}
