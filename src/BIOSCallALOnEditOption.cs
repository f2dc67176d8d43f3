using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
[RequireComponent(typeof(CallAL))]
public class BIOSCallALOnEditOption : CustomButton
{
    CallAL OnValueChange = null;
    protected override void Awake() {
        OnValueChange = GetComponent<CallAL>();
        base.Awake();
    }
    public override void OnMove(AxisEventData eventData) {
        if(eventData.moveDir == MoveDirection.Up || eventData.moveDir == MoveDirection.Down) {
            // replaces normal move event with other events since this should not fire until OnValueChange is called
            OnValueChange.Call("Value edited");
        } else {
            base.OnMove(eventData);
        }
    }
    // replace regular interact event
    public override void OnPointerClick(PointerEventData eventData) {
    }
}
