using UnityEngine;

public class InfoAttribute : PropertyAttribute
{
    /// <summary>
    /// The text to display with the help box in the inspector.
    /// </summary>
    public readonly string Text;

    /// <summary>
    /// Indicates if add a warning icon in the editor.
    /// </summary>
    public readonly bool ShowIcon;

    public InfoAttribute(string text, bool showIcon = true) : base()
    {
        this.Text = text;
        this.ShowIcon = showIcon;
    }
}
