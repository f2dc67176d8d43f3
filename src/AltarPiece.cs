/*
 * Represents one movable altar piece. Start hides its selection highlight at once, remembers its
 * starting local position and copies the AC ConstantID that save data uses to find it again.
 * Moving only sets transform.localPosition, either back to that start or to a slot position plus
 * SlotOffset.
 */
using UnityEngine;
using AC;
using UnityEngine.UI;

public class AltarPiece : MonoBehaviour
{
    public Sprite ImageSprite;
    public Sprite ShadeSprite;
    public Sprite ClickSprite;
    public Cutscene Inspection;

    public Image Image;
    public Image Shade;
    public Image ClickArea;
    public ImageFader Selection;
    
    public Vector3 SlotOffset;
    private Vector3 originalPosition;
    public int ConstantID { get; private set; }

    private void Start()
    {
        this.Selection.Fade(FadeType.fadeOut, 0f, true);
        // Captured once in Start, so MoveToStartPosition returns the piece to wherever it sat when
        // it started.
        this.originalPosition = this.transform.localPosition;
        this.ConstantID = this.GetComponent<ConstantID>().constantID;
    }

    public void Select()
    {
        this.Selection.Fade(FadeType.fadeIn, 0f, false);
    }

    public void Deselect(bool instant=false)
    {
        this.Selection.Fade(FadeType.fadeOut, instant ? 0f : 0f, false);
    }

    public void MoveToStartPosition()
    {
        this.MoveTo(this.originalPosition);
    }

    public void MoveToSlot(Vector3 position)
    {
        this.MoveTo(position + SlotOffset);
    }

    private void MoveTo(Vector3 position)
    {
        this.transform.localPosition = position;
    }

    public void Inspect()
    {
        Inspection.Interact();
    }
}
