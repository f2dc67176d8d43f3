/*
 * Copies another Text's string and font every LateUpdate, after that frame's Update changes.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent (typeof (Text))]
public class CopyText : MonoBehaviour
{
	public Text target;

	private Text text;

    public void Start()
	{
		text = GetComponent<Text>();
	}
	

	void LateUpdate()
	{
		text.text = target.text;
		text.font = target.font;
	}
	

}
