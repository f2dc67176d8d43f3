/*
 * Saves and restores the PasswordValidator history lines through Adventure Creator's Remember save
 * system, and tags them with the language they were written in.
 */
using AC;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(PasswordValidator))]
public class RememberPasswordEntries : Remember
{
    [System.Serializable]
    public class PasswordData : RememberData
    {
        public string[] historyEntries;
        public int language = 0;
    }

    public override string SaveData()
    {
        PasswordData passwordData = new PasswordData();
        passwordData.objectID = constantID;
        passwordData.savePrevented = savePrevented;

        var passwordValidator = GetComponent<PasswordValidator>();
        // The first child is the newest entry, so reversing stores the entries oldest first.
        // LoadData then adds each one to the top, which puts the newest back on top.
        passwordData.historyEntries = passwordValidator.historyEntriesParent.gameObject.GetChildren().Select(t => t.GetComponent<Text>().text).Reverse().ToArray();
        passwordData.language = Options.GetLanguage();
        return Serializer.SaveScriptData<PasswordData>(passwordData);
    }

    public override void LoadData(string stringData, bool restoringSaveFile)
    {
        PasswordData passwordData = Serializer.LoadScriptData<PasswordData>(stringData);
        if (passwordData == null)
        {
            return;
        }

        SavePrevented = passwordData.savePrevented;
        if (savePrevented)
        {
            return;
        }

        // History saved under another language is dropped, which matches the way a language change
        // clears the list.
        if (passwordData.language != Options.GetLanguage())
        {
            return;
        }

        PasswordValidator passwordValidator = GetComponent<PasswordValidator>();
        foreach (string entry in passwordData.historyEntries)
        {
            passwordValidator.AddHistoryEntry(entry);
        }
    }
}
