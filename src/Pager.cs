/*
 * Keeps a list of number strings and shows one of them in a Text, jumping to the newest whenever
 * the component is enabled. Next and Previous step without passing either end, and AC's Remember
 * saving stores both the list and the shown index.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using AC;
using System.Linq;

public class Pager : Remember
{
    public Text Display;
    public List<string> Numbers;
    private int index;

    protected override void OnEnable()
    {
        base.OnEnable();
        // With an empty list the index is -1 and the display shows an empty string. Next and
        // Previous both refuse to move then, so ChangeVisible never takes a modulo of zero.
        index = Numbers.Count - 1;
        UpdateDisplay();
    }

    public void Next()
    {
        if (index < Numbers.Count - 1)
            ChangeVisible(1);
    }

    public void Previous()
    {
        if (index > 0)
            ChangeVisible(-1);
    }

    public void AddNumber(string newNumber)
    {
        // A number equal to the last one is ignored; any other number is appended and shown.
        if (Numbers.Count > 0 && Numbers[Numbers.Count - 1] == newNumber)
            return;
        Numbers.Add(newNumber);
        index = Numbers.Count - 1;
        UpdateDisplay();
    }

    private void ChangeVisible(int change)
    {
        index = (index + change + Numbers.Count) % Numbers.Count;
        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        Display.text = index < 0 ? "" : Numbers[index];
    }

    [System.Serializable]
    public class PagerNumbersData : RememberData
    {
        public string[] Numbers;
        public int SelectedIndex;
    }

    public override string SaveData()
    {
        PagerNumbersData data = new PagerNumbersData();
        data.objectID = constantID;
        data.savePrevented = savePrevented;

        data.Numbers = Numbers.ToArray();
        data.SelectedIndex = index;

        return Serializer.SaveScriptData<PagerNumbersData>(data);
    }

    public override void LoadData(string stringData, bool restoringSaveFile)
    {
        PagerNumbersData data = Serializer.LoadScriptData<PagerNumbersData>(stringData);
        if (data == null)
            return;

        SavePrevented = data.savePrevented;
        if (savePrevented)
            return;

        Numbers = data.Numbers.ToList();
        index = data.SelectedIndex;
        UpdateDisplay();
    }

}
