/*
 * Defines the operations a paginator must supply so the newspaper viewer can show, page through
 * and hide newspapers.
 */
using UnityEngine;

public abstract class NewspaperPagination : MonoBehaviour
{
    public abstract void ShowPage();
    public abstract GameObject GetNewspaperData();
    public abstract void ChangePage(int change, GameObject currentPaper);
    public abstract bool CanChangeToPrevious();
    public abstract bool CanChangeToNext();
    public abstract void DeactivateNewspapers();
}
