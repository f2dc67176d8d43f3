/*
 * Builds lists of name/description pairs from one of three enums, chosen by note type, and turns
 * names back into enum values. The list from GetAllNotes is what GetDescriptions and GetIndex
 * expect, and both keep the same positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public class EnumNote
{
    public string Name;
    public string Description;

    private EnumNote(string name, string description)
    {
        Name = name;
        Description = description;
    }

    public static List<EnumNote> GetAllNotes(eNoteType noteType) {
        Type enumType = noteType switch {
            eNoteType.Contact => typeof(ePhoneNumber),
            eNoteType.Clue => typeof(eClue),
            _ => typeof(eTask)
        };

        // Drops the last value that Enum.GetValues returns (its values are ordered by underlying
        // value), so that value never appears in the list. Each description comes from
        // Utility.GetEnumDesc.
        return Enum.GetValues(enumType).OfType<Enum>().SkipLast(1).Select(x => new EnumNote(x.ToString(), Utility.GetEnumDesc(x))).ToList();
    }

    public static List<string> GetDescriptions(List<EnumNote> notes)
    {
        return notes.Select(x => x.Description).ToList();
    }

    public static int GetIndex(List<EnumNote> notes, string name)
    {
        // Returns -1 when no note has exactly that case-sensitive name.
        return notes.FindIndex(x => x.Name == name);
    }

    public static eClue NoteFromString(string note)
    {
        return GetEnumFromString<eClue>(note);
    }

    public static ePhoneNumber NumberFromString(string number)
    {
        return GetEnumFromString<ePhoneNumber>(number);
    }

    public static eTask TaskFromString(string task)
    {
        return GetEnumFromString<eTask>(task);
    }

    private static T GetEnumFromString<T>(string note) where T : Enum
    {
        // Single throws when no value, or more than one, has a ToString equal to the input. The
        // cast through object converts the Enum to the generic T.
        return (T)(object)Enum.GetValues(typeof(T)).OfType<Enum>().Single(x => x.ToString() == note);
    }

    public static eNoteType GetNoteType(bool isPhoneNumber, bool isTask)
    {
        // Phone number takes precedence, so (true, true) gives Contact. Only (false, false) gives
        // Clue.
        return isPhoneNumber ? eNoteType.Contact : (isTask ? eNoteType.Task : eNoteType.Clue);
    }
}
