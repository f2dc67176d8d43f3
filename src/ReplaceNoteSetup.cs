/*
 * Empties the NewText variable before a removal and restores its saved text before an add, so
 * SetupRemove must run first.
 */
using AC;
using UnityEngine;

public class ReplaceNoteSetup : MonoBehaviour
{
	public Variables Variables;

	private string storedAdd;

	public void SetupRemove()
	{
		GVar variable = Variables.GetVariable("NewText");
		storedAdd = variable.TextValue;
		variable.TextValue = "";
	}

	public void SetupAdd()
	{
		Variables.GetVariable("NewText").TextValue = storedAdd;
	}
}
