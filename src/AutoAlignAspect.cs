/*
 * Pins the RectTransform's anchored x to the value captured in Awake, reapplying it each frame in
 * play mode while y is left free. UpdateAspect returns early in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class AutoAlignAspect : MonoBehaviour {
	private float m_OrgX;
	public Align m_Align;

	public enum Align{
		AlignDownLeft,
		AlignDownRight,
		AlignUpLeft,
		AlignUpRight,
	}

	/// <summary>
	/// Call after moving the rect on purpose, or the next Update snaps x back to the old value.
	/// </summary>
	public void RefreshOrgOffset()
	{
		m_OrgX = gameObject.GetComponent<RectTransform>().anchoredPosition.x;
	}

	void Awake(){
		RefreshOrgOffset();
	}

	void Start(){
		UpdateAspect ();
	}

	public void Update(){
		if(Application.isPlaying){
			UpdateAspect();
		}
	}

	void UpdateAspect(){
		if(!Application.isPlaying){
			return;
		}

		RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
		rectTransform.anchoredPosition = new Vector2 (m_OrgX, rectTransform.anchoredPosition.y);
	}
}
