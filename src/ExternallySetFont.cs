/*
 * Font counterpart of ExternallySetColor, except that it caches a Text from this object only, not
 * from its children.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class ExternallySetFont : MonoBehaviour
{
	public abstract Font CurrentFont { get; set; }

	Text text;

	protected Text Text
	{
		get
		{
			if (!text)
				return text = GetComponent<Text>();
			else
				return text;
		}
	}
}
