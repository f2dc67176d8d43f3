/*
 * Base for components whose colour is read and written through CurrentColor. It gives subclasses
 * the first Text found on this object or its children, fetched on first use and then cached.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class ExternallySetColor : MonoBehaviour
{
    public abstract Color CurrentColor { get; set; }

    Text text;

    protected Text Text
    {
        get
        {
            // Unity's object check also fetches the Text again after the cached one has been
            // destroyed.
            if (!text)
                return text = GetComponentInChildren<Text>();
            else
                return text;
        }
    }
}
