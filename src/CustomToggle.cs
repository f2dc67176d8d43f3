/*
 * A Toggle with two outside effects. While the pointer is over it, it can replace the menu cursor
 * with overrideCursorID. Its selection state is also mirrored onto a Hotspot on the same object,
 * and explicit navigation targets take priority over automatic ones.
 */
using AC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CustomToggle : Toggle
{
    public bool isHighlighted;
    /// <summary>
    /// -1 means no override, and the same value clears the override in PlayerMenus.
    /// </summary>
    public int overrideCursorID = -1;

    protected override void OnDisable()
    {
        if (isHighlighted)
        {
            // Clears the cursor override if the pointer was over the toggle when it was disabled,
            // whether or not overrideCursorID is set.
            KickStarter.playerMenus.overrideElementOverCursorID = -1;
            isHighlighted = false;
        }
        base.OnDisable();
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        base.DoStateTransition(state, instant);

        Hotspot hotspot = GetComponent<Hotspot>();
        if (hotspot != null)
        {
            // Every state other than Selected, including Highlighted and Pressed, deselects the
            // Hotspot.
            if (state == SelectionState.Selected)
            {
                hotspot.Select();
            }
            else
            {
                hotspot.Deselect();
            }
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        isHighlighted = true;
        if (overrideCursorID != -1)
        {
            KickStarter.playerMenus.overrideElementOverCursorID = overrideCursorID;
        }
        base.OnPointerEnter(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        isHighlighted = false;
        if (overrideCursorID != -1)
        {
            KickStarter.playerMenus.overrideElementOverCursorID = -1;
        }
        base.OnPointerExit(eventData);
    }

    public override Selectable FindSelectableOnUp()
    {
        // An explicitly set neighbor wins; otherwise the base lookup is used. The other three
        // directions follow the same rule.
        return navigation.selectOnUp == null ? base.FindSelectableOnUp() : navigation.selectOnUp;
    }

    public override Selectable FindSelectableOnDown()
    {
        return navigation.selectOnDown == null ? base.FindSelectableOnDown() : navigation.selectOnDown;
    }

    public override Selectable FindSelectableOnLeft()
    {
        return navigation.selectOnLeft == null ? base.FindSelectableOnLeft() : navigation.selectOnLeft;
    }

    public override Selectable FindSelectableOnRight()
    {
        return navigation.selectOnRight == null ? base.FindSelectableOnRight() : navigation.selectOnRight;
    }
}
