/*
 * A toggle button that shows its child image named Selection only in the Selected state. While the
 * toggle is on, it skips the pressed transition, so a switched-on button keeps its current look.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElevatorButton : CustomToggle
{
    public Image SelectionImage;

    protected override void Start()
    {
        SelectionImage = gameObject.GetChild("Selection").GetComponent<Image>();
        base.Start();
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        if (SelectionImage)
        {
            SelectionImage.enabled = state == SelectionState.Selected;
        }

        if (state == SelectionState.Pressed && isOn)
        {
            return;
        }

        base.DoStateTransition(state, instant);
    }
}
