/*
 * Base for a selector that cycles through selectionCount options using a next and a previous menu
 * button. Left and right navigation press those buttons instead of moving focus. The resulting
 * menu click, received through OnMenuElementClick, steps the index and calls the subclass's
 * SetSelection.
 */
using AC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class HorizontalSelection : Selectable
{
    protected MenuButton next;
    protected MenuButton previous;
    protected int selectionIndex;
    protected int selectionCount;

    protected override void OnEnable()
    {
        base.OnEnable();

        if (Application.isPlaying)
        {
            KickStarter.eventManager.OnMenuElementClick += OnClick;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnMenuElementClick -= OnClick;
        }
    }

    protected abstract void SetSelection();

    protected void SetSelection(int newIndex)
    {
        // Wraps in both directions: with 3 options, going back from 0 gives (-1 + 3) % 3 = 2, and
        // going forward from 2 gives (3 + 3) % 3 = 0.
        selectionIndex = (newIndex + selectionCount) % selectionCount;
        SetSelection();
    }

    protected virtual void OnClick(Menu _menu, MenuElement _element, int _slot, int buttonpressed)
    {
        if (_element == next)
        {
            SetSelection(selectionIndex + 1);
        }
        else if (_element == previous)
        {
            SetSelection(selectionIndex - 1);
        }
    }

    public override void OnMove(AxisEventData eventData)
    {
        if (eventData.moveDir == MoveDirection.Right)
        {
            // Pressing the button instead of changing the index keeps one path, through OnClick,
            // for both navigation and clicks.
            PressButton(next);
        }
        else if (eventData.moveDir == MoveDirection.Left)
        {
            PressButton(previous);
        }
        else
        {
            // Up and down fall through to normal navigation.
            base.OnMove(eventData);
        }
    }

    public static void PressButton(MenuButton menuButton)
    {
        menuButton.uiButton.PressButton();
    }
}
