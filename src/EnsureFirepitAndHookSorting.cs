/*
 * When the character stands lower than the firepit, places the hook one sorting order behind the
 * character and the firepit two behind. It turns off the firepit's FollowSortingMap so that
 * component doesn't overwrite the order. ResetSorting turns that component back on but leaves the
 * hook's order as set.
 */
using AC;
using UnityEngine;

public class EnsureFirepitAndHookSorting : MonoBehaviour
{
    public SpriteRenderer Andrea;
    public SpriteRenderer Firepit;
    public SpriteRenderer Hook;
    
    public void SetupSorting()
    {
        if (Andrea.transform.position.y < Firepit.transform.position.y)
        {
            Hook.sortingOrder = Andrea.sortingOrder - 1;
            Firepit.GetComponent<FollowSortingMap>().enabled = false;
            Firepit.sortingOrder = Andrea.sortingOrder - 2;
        }
    }

    public void ResetSorting()
    {
        Firepit.GetComponent<FollowSortingMap>().enabled = true;
    }
}
