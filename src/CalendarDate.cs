/*
 * Holds the UI references for one calendar cell, which CalendarInput.GenerateCalendar fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class CalendarDate : MonoBehaviour
{
    public Button button;
    public Text dayText;
    public Text specialDateText;
    public Text noteText;
    public Text moonText;
}
