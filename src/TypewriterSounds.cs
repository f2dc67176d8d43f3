/*
 * Holds key and spacebar audio clips, set in the inspector.
 */
using AC;
using UnityEngine;
using UnityEngine.U2D;

public class TypewriterSounds : MonoBehaviour
{
	public AudioClip KeySound;
	public AudioClip SpacebarSound;
}
