/*
 * Lets the colour of the Text on this object or its children be set from outside.
 */
using UnityEngine;

public class SetTextColor : ExternallySetColor
{
	public override Color CurrentColor { get => Text.color; set { Text.color = value; } }
}
