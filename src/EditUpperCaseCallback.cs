using UnityEngine;

/// <summary>
/// Edit step that upper-cases text, so "abc" becomes "ABC".
/// </summary>
public class EditUpperCaseCallback : EditInputCallback
{
	public override string OnInputChanged(string input)
	{
		return input.ToUpper();
	}
}
