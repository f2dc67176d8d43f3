/*
 * Enables the toggle's target graphic only while isOn equals SpriteOnIfTrue, updating on enable
 * and on every value change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleSpriteSwap : MonoBehaviour
{
	public bool SpriteOnIfTrue;

	Toggle toggle;
	public void Awake()
	{
		toggle = GetComponent<Toggle>();
	}

	private void OnEnable()
	{
		toggle.onValueChanged.AddListener(OnTargetToggleValueChanged);
		UpdateGraphic();
	}

	private void OnDisable()
	{
		toggle.onValueChanged.RemoveListener(OnTargetToggleValueChanged);
	}

	void OnTargetToggleValueChanged(bool on)
	{
		UpdateGraphic();
	}

	void UpdateGraphic()
	{
		// With SpriteOnIfTrue false, the graphic shows only when the toggle is off.
		toggle.targetGraphic.enabled = (SpriteOnIfTrue && toggle.isOn) || (!SpriteOnIfTrue && !toggle.isOn);
	}

}
