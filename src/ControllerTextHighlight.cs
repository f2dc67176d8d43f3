/*
 * Base for selectables whose Highlight object appears on select and hides on deselect or disable.
 * Subclasses fill it through UpdateHighlight, which runs before Show.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AC;

public abstract class ControllerTextHighlight : MonoBehaviour, ISelectHandler, IDeselectHandler
{
	public Transform Highlight;
	protected Text Text;

	public abstract void UpdateHighlight();

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
		Hide();
	}

	/// <summary>
	/// Requires Highlight to hold a Text in its children, which subclasses write through Text.
	/// </summary>
	public virtual void Start()
	{
		Text = Highlight.GetComponentInChildren<Text>();
	}

	public void OnSelect(BaseEventData eventData)
	{
		UpdateHighlight();
		Show();
	}

	public void OnDeselect(BaseEventData eventData)
	{
		Hide();
	}

	/// <summary>
	/// Shows the highlight only with keyboard or controller input, while Hide always hides it.
	/// </summary>
	protected virtual void Show()
	{
		if(KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController)
		{
			Highlight.gameObject.SetActive(true);
		}
	}

	protected void Hide()
	{
		Highlight.gameObject.SetActive(false);
	}
}
