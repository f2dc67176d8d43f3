/*
 * Turns off the menu that owns the given canvas on the frame the drag state changes to inventory
 * dragging. Because it only acts on a change, the menu can be reopened during the same drag.
 */
using UnityEngine;
using AC;
public class CursorLabel : MonoBehaviour
{
    public Canvas canvas;
    private DragState LastDragState;
    private void Update() {
        DragState currentState = KickStarter.playerInput.GetDragState();
        if(LastDragState != currentState) {
            LastDragState = currentState;
            if(currentState == DragState.Inventory) {
                KickStarter.playerMenus.GetMenuWithCanvas(canvas).ForceOff(false);
            }
        }
    }
}
