/*
 * Lets the font of the Text on this object be set from outside.
 */
using UnityEngine;

public class SetTextFont : ExternallySetFont
{
	public override Font CurrentFont { get => Text.font; set { Text.font = value; } }
}
