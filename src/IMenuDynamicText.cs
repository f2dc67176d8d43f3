/*
 * A component whose menu texts are refreshed by TextUpdate before they are shown. Components with
 * nothing to refresh keep the empty default.
 */
public interface IMenuDynamicText
{
	void TextUpdate()
	{
	}
}
