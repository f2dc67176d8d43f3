/*
 * Tags a tool button with its tool and its pickup sound.
 */
using AC;
using UnityEngine;

public class ToolboxTool : MonoBehaviour
{
	public eTool toolID;
	public AudioClip pickupSound;
}
