/*
 * Asset holding an erase clip and key press clips.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "KeyboardInputSounds", menuName = "Telvora/Keyboard Input Sounds")]
public class KeyboardInputSounds : ScriptableObject
{
	public AudioClip Erase;
	public AudioClip[] Press;

	public AudioClip GetRandomPress()
	{
		// The int overload excludes the upper bound, so the index stays inside Press.
		return Press[Random.Range(0, Press.Length)];
	}
}
