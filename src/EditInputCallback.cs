/*
 * Base for input field edit steps, each returning a rewritten copy of the text.
 */
using UnityEngine;

public abstract class EditInputCallback : MonoBehaviour
{
	public abstract string OnInputChanged(string input);
}
