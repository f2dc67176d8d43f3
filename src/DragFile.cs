/*
 * Shows a custom drag visual for inventory items that ask for one. On the frame a drag starts, it
 * clones DragTemplate under this object and fills it with the item's texture and its label in the
 * current language. Each frame it moves the clone to the rounded cursor position, and it destroys
 * the clone when the drag ends. Nothing runs while the game is paused or the laptop's InfoModal is
 * visible, and the last seen drag state is kept, so a drag that ended in the meantime is cleaned
 * up on the next active frame.
 */
using UnityEngine;
using UnityEngine.UI;
using AC;

public class DragFile : MonoBehaviour
{
    public GameObject DragTemplate;

    private bool previouslyDragging;
    private GameObject drag;
    private MenuElement blockingPopup;

    private Vector3 CursorPosition {
        get {
            return UnityUICursor.GetCursorRect ().localPosition.RoundComponents ();
		}
    }

    public void Start() {
        blockingPopup = PlayerMenus.GetElementWithName("DormLaptop", "InfoModal");
    }

    public void Update() {
        if(KickStarter.stateHandler.gameState == GameState.Paused || blockingPopup.IsVisible) {
            return;
        }

        bool dragging = KickStarter.playerInput.IsInvItemActive();
        InvItem item = KickStarter.runtimeInventory.SelectedItem;
        // A visual is created only on the first frame of a drag and only for items with
        // useCustomDragVisuals; otherwise drag stays null or destroyed, and the position update
        // below is skipped.
        if(!previouslyDragging && dragging && item.useCustomDragVisuals) {
            drag = Instantiate(DragTemplate, transform);
            // The sprite spans the whole texture, with its pivot at the centre.
            drag.GetComponent<Image>().sprite = Sprite.Create(item.tex as Texture2D, new Rect(0, 0, item.tex.width, item.tex.height), new Vector2(0.5f, 0.5f));
            drag.GetComponentInChildren<Text>().text = item.GetLabel(Options.GetLanguage());
        } else if(previouslyDragging && !dragging) {
            Destroy(drag);
        }
        if(dragging && drag != null) {
            drag.transform.localPosition = CursorPosition;
        }
        previouslyDragging = dragging;
    }
}
