/*
 * Highlights a desktop icon while the event system has it selected, switching its image to a fixed
 * highlight colour and enabling the optional text outline. Once the icon is deselected, the image
 * goes back to the colour it had at Start and the outline is turned off.
 */
using AC;
using UnityEngine;
using UnityEngine.UI;

public class DesktopProgram : MonoBehaviour
{
    public Image Image;
    public OutlineThick TextOutline;
    private bool isSelected;
    private Color initialColor;

    private void Start() {
        initialColor = Image.color;
    }

    private void Update() {
        isSelected = KickStarter.playerMenus.IsEventSystemSelectingObject(gameObject);
        if(TextOutline != null) {
            TextOutline.enabled = isSelected;
        }
        Image.color = isSelected ? Extensions.CreateColor(0xffdc7e) : initialColor;
    }
}
