/*
 * Holds two BIOS menu controls. BIOSListIterableOption cycles through its translated option list,
 * keeps the chosen position in its SelectedIndex variable and shows the matching translation; both
 * up/down navigation and a pointer press step to the next entry. BIOSOptionTitle has no left or
 * right neighbour and ignores clicks unless AllowClicks is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using AC;

[RequireComponent(typeof(Text))]
[RequireComponent(typeof(TranslationTexts))]
[RequireComponent(typeof(Variables))]
public class BIOSListIterableOption : CustomButton
{
    Text text;
    TranslationTexts iterableOptions;
    Variables variables;
    GVar indexVariable;
    protected override void Awake() {
        text = GetComponent<Text>();
        iterableOptions = GetComponent<TranslationTexts>();
        variables = GetComponent<Variables>();
        base.Awake();
    }
    protected override void Start() {
		// The index variable is only read in play mode, so UpdateText never runs outside it.
		if (Application.isPlaying) {
            indexVariable = variables.GetVariable("SelectedIndex");
            UpdateText();
		}

		base.Start();
	}
    /// <summary>
    /// Up and Down both advance by one and wrap; with 3 options, index 2 becomes 0. Left and right
    /// moves are dropped because base.OnMove is never called.
    /// </summary>
    public override void OnMove(AxisEventData eventData) {
        if(eventData.moveDir == MoveDirection.Up || eventData.moveDir == MoveDirection.Down) {
            indexVariable.SetValue((indexVariable.IntegerValue + 1) % iterableOptions.Translated.Count, SetVarMethod.SetValue);
            UpdateText();
        }
    }
    void UpdateText() {
        TranslatedText currentValue = iterableOptions.Translated[indexVariable.IntegerValue];
        text.text = currentValue.GetTranslatedText();
    }
    // override mouse clicks to increment value
    public override void OnPointerDown(PointerEventData eventData) {
        // A press is turned into a Down move, so a click steps the option just as a key press
        // does.
        OnMove(new AxisEventData(EventSystem.current) { moveDir = MoveDirection.Down });
        base.OnPointerDown(eventData);
    }
    // replace regular interact event
    public override void OnPointerClick(PointerEventData eventData) {
    }
}
public class BIOSOptionTitle : CustomButton
{
	public bool AllowClicks = false;
    /// <summary>
    /// Returning null here and on the left leaves no horizontal neighbour, so left/right navigation
    /// stays on this title.
    /// </summary>
    public override Selectable FindSelectableOnRight()
    {
        return null;
    }
    public override Selectable FindSelectableOnLeft()
    {
        return null;
    }
    public override void OnPointerClick(PointerEventData eventData) {
        if(AllowClicks) {
            base.OnPointerClick(eventData);
        }
    }
}
