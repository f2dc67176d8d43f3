/*
 * Holds three pairs of normal and highlight sprites and uses them to switch a button between its
 * notebook-inquiry, notebook-return and inquiry-only-close looks. Each public method passes one
 * pair to the shared helper.
 */
using UnityEngine;
using UnityEngine.UI;

public class HotspotInquiryImages : MonoBehaviour
{
    public Sprite NotebookInquiry;
    public Sprite NotebookInquiryHighlight;
    public Sprite NotebookReturn;
    public Sprite NotebookReturnHighlight;
    public Sprite InquiryOnlyClose;
    public Sprite InquiryOnlyCloseHighlight;

    public void SetNotebookInquiryImages(Button inquiryButton) {
        SetImages(inquiryButton, NotebookInquiry, NotebookInquiryHighlight);
    }

    public void SetNotebookReturnImages(Button inquiryButton) {
        SetImages(inquiryButton, NotebookReturn, NotebookReturnHighlight);
    }

    public void SetInquiryOnlyCloseImages(Button inquiryButton) {
        SetImages(inquiryButton, InquiryOnlyClose, InquiryOnlyCloseHighlight);
    }

    private static void SetImages(Button inquiryButton, Sprite normal, Sprite highlight) {
        inquiryButton.image.sprite = normal;
        // SpriteState is a struct, so it is copied, edited and assigned back; editing the copy
        // alone would leave the button unchanged. The pressed and highlighted states get the same
        // sprite.
        SpriteState spriteState = inquiryButton.spriteState;
        spriteState.pressedSprite = highlight;
        spriteState.highlightedSprite = highlight;
        inquiryButton.spriteState = spriteState;
    }
}
