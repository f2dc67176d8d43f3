/*
 * A CustomToggle that handles deselection with a delay: it waits until no key or mouse button is
 * held, then a short real-time pause, and only then switches off and runs the base deselect. A
 * pointer click that leaves it off also clears the selection.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RadialToggle : CustomToggle
{
    public override void OnDeselect(BaseEventData eventData)
    {
        StartCoroutine(WaitAndThenHide(eventData));
    }

    private IEnumerator WaitAndThenHide(BaseEventData eventData)
    {
        while (Input.anyKey)
            yield return null;
        
        // Real-time wait, so it also elapses while the time scale is zero.
        yield return new WaitForSecondsRealtime(0.01f);
        isOn = false;
        base.OnDeselect(eventData);
    }

    // Deselect when clicked for non-keyboard users
    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        
        // If this toggle is the selected object, clearing the selection sends it OnDeselect and so
        // starts the delayed hide.
        if (IsInteractable() && !isOn)
            EventSystem.current.SetSelectedGameObject(null);
    }
}
