/*
 * Runs the action list on a UI pointer click counted as the second or later in a quick series.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CallALOnUnityDoubleClick : CallAL, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.clickCount >= 2)
        {
            Call("Double clicked " + name);
        }
    }
}
