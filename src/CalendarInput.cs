/*
 * Builds a month grid for a fixed year from the Month and StartDay variables. It fills each
 * CalendarDate under DatesParent, in child order, with a clickable day number, a special-date
 * text, a note text and a moon symbol. Clicking a day stores its formatted date in parameter 0 and
 * calls the "Selected calendar date" action list. Text and moon lookups always use the unlocalized
 * M/D/98 key, while the clicked value is localized only when LocalizeClickDates is set.
 */
using System;
using AC;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class CalendarInput : CallAL
{
    public Variables Variables;
    public GameObject DatesParent;
    public int FirstDayInWeekOverride = -1;
    public Text MonthDate;
    public TranslationTexts MonthTexts;
    public TranslationTexts SpecialDatesTexts;
    public TranslationTexts DateNoteTexts;
    public MoonSymbolDates MoonSymbolDates;
    public bool LocalizeClickDates;

    private int ActiveMonth => Variables.GetVariable("Month").IntegerValue;
    private int StartDay => Variables.GetVariable("StartDay").IntegerValue;

    public void GenerateCalendar()
    {
        var date = new DateTime(1998, ActiveMonth, StartDay);
        // DayOfWeek counts Sunday as 0, so this is the grid column where StartDay falls. An
        // override of 0 or more replaces it.
        var firstDayInWeek = (int)date.DayOfWeek;
        if (FirstDayInWeekOverride >= 0) firstDayInWeek = FirstDayInWeekOverride;
        var daysInCurrentMonth = DateTime.DaysInMonth(1998, ActiveMonth);
        var days = DatesParent.GetComponentsInChildren<CalendarDate>();
        for (var i = 0; i < days.Length; i++)
        {
            var calendarDate = days[i];
            // Clearing first stops listeners from piling up when the calendar is regenerated.
            calendarDate.button.onClick.RemoveAllListeners();
            // For example, firstDayInWeek 3 and StartDay 1 give day 1 in cell 3 and day 8 in cell
            // 10. Earlier cells get zero or negative values.
            var dayValue = i - firstDayInWeek + StartDay;

            // Cells before the start column or past the month's last day are blanked and made
            // unclickable.
            if (i >= firstDayInWeek && dayValue <= daysInCurrentMonth)
            {
                SetDayButton(calendarDate.button, calendarDate.dayText, dayValue, LocalizeClickDates);
            }
            else
            {
                ClearDayButton(calendarDate.button, calendarDate.dayText);
            }

            // Runs for every cell, including blanked ones, using the computed day value even when
            // it lies outside the month.
            var formattedDate = GetDateString(dayValue, false);
            SetSpecialDateText(calendarDate.specialDateText, formattedDate);
            SetNoteText(calendarDate.noteText, formattedDate);
            SetMoonText(calendarDate.moonText, formattedDate);
        }

        var monthIndex = date.Month - 1;
        // Month texts are indexed from 0, so month 1 reads entry 0.
        if (MonthDate != null) MonthDate.text = MonthTexts.Translated[monthIndex].GetTranslatedText() ?? "";
    }

    private void SetSpecialDateText(Text textElement, string date)
    {
        SetElementText(textElement, SpecialDatesTexts.GetTranslation(date));
    }

    private void SetNoteText(Text textElement, string date)
    {
        SetElementText(textElement, DateNoteTexts.GetTranslation(date));
    }

    private void SetMoonText(Text textElement, string date)
    {
        if (textElement == null) return;
        if (MoonSymbolDates == null)
        {
            textElement.gameObject.SetActive(false);
            return;
        }

        var symbol = MoonSymbolDates.GetSymbolForDate(date);
        textElement.gameObject.SetActive(!string.IsNullOrEmpty(symbol));
        textElement.text = symbol;
    }

    private void SetElementText(Text textElement, TranslatedText text)
    {
        // A null translation hides the element instead of leaving old text visible.
        var hasText = text != null;
        textElement.gameObject.SetActive(hasText);
        if (hasText)
        {
            textElement.text = text.GetTranslatedText();
        }
    }

    private void SetDayButton(Button button, Text textElement, int day, bool localize)
    {
        if (textElement != null)
        {
            textElement.text = day.ToString();
        }

        button.enabled = true;
        button.image.raycastTarget = true;
        // The lambda captures this cell's own day, so each button reports its own date.
        button.onClick.AddListener(() => { OnDayClicked(day, localize); });
    }

    private static void ClearDayButton(Button button, Text textElement)
    {
        if (textElement != null) textElement.text = "";
        button.enabled = false;
        button.image.raycastTarget = false;
    }

    private void OnDayClicked(int day, bool localize)
    {
        SetParameter(0, GetDateString(day, localize));
        Call("Selected calendar date");
    }

    private string GetDateString(int day, bool localize = true)
    {
        if (localize)
        {
            var languageName = Options.GetLanguageName();
            // Zero-padded day-first formats for German and French; for example, day 5 of month 3
            // starts "05.03" in German. All other languages fall through to the default.
            if (languageName == "German") return day.ToString("D2") + "." + ActiveMonth.ToString("D2") + ".1998";
            if (languageName == "French") return day.ToString("D2") + "/" + ActiveMonth.ToString("D2") + "/98";
        }

        // Unpadded month/day format, for example 3/5/98. This is also the key used for the text
        // and moon lookups.
        return $"{ActiveMonth}/{day}/98";
    }
}
