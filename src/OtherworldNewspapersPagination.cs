/*
 * Pages through a fixed list of newspaper GameObjects, storing the current index in the
 * ArticlePage variable. No inventory check applies, so every entry can be reached.
 */
using System.Collections.Generic;
using AC;
using UnityEngine;

public class OtherworldNewspapersPagination : NewspaperPagination
{
    public Variables Variables;
    public List<GameObject> Newspapers;

    private GVar PageNumberVariable
    {
        get { return Variables.GetVariable("ArticlePage"); }
    }

    public override void ShowPage()
    {
        PageNumberVariable.IntegerValue = 0;
    }

    public override GameObject GetNewspaperData()
    {
        int pageNumber = PageNumberVariable.IntegerValue;
        // The stored page number must be a valid index into Newspapers, or the list indexer
        // throws.
        return Newspapers[pageNumber];
    }

    public override void ChangePage(int change, GameObject currentPaper)
    {
        int pageNumber = PageNumberVariable.IntegerValue + change;
        // Wraps the index around the list ends. For example, with 3 papers, page 0 and change -1
        // gives (-1 + 3) % 3 = 2. The CanChange methods report no way past either end, though, so
        // the buttons hide there.
        PageNumberVariable.IntegerValue = (pageNumber + Newspapers.Count) % Newspapers.Count;
    }

    public override bool CanChangeToPrevious()
    {
        return PageNumberVariable.IntegerValue > 0;
    }

    public override bool CanChangeToNext()
    {
        return PageNumberVariable.IntegerValue < Newspapers.Count - 1;
    }

    public override void DeactivateNewspapers()
    {
        foreach (GameObject paper in Newspapers)
        {
            paper.SetActive(false);
        }
    }
}
