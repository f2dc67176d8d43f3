/*
 * Generic list of unlocked notes of one enum type, plus a record of removed notes. Saving writes
 * each list as one byte per enum value, and loading turns the bytes back into enum values, so
 * every value must fit in a byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AC;
using UnityEngine;

public abstract class Notes<T> : INotes where T : Enum, IConvertible
{
    public List<T> All = new List<T>();

    public List<T> Removed = new List<T>();

    public abstract eNoteType GetNoteType();

    protected abstract string GetPrintableTypeName();

    #region INotes Interface

    public List<Enum> GetAll() => All.Cast<Enum>().ToList();

    #endregion

    public int SubPage { get; set; } = 0; // For notebook page changes
    public int AllCount => All.Count;

    public void Init()
    {
        SubPage = 0;
        Clear();
    }

    public void Clear()
    {
        All.Clear();
        Removed.Clear();
    }

    public void Add(T note)
    {
        All.Add(note);
    }

    /// <summary>
    /// Removed records the note even if All did not hold it, and removing twice records it twice.
    /// </summary>
    public void Remove(T note)
    {
        All.Remove(note);
        Removed.Add(note);
    }

    public bool IsNoteAvailable(T note) => All.Contains(note);
    public bool HasNoteBeenRemoved(T note) => Removed.Contains(note);

    public byte[] GetAllSaveData()
    {
        return GetBytes(All);
    }

    public byte[] GetRemovedSaveData()
    {
        return GetBytes(Removed);
    }

    /// <summary>
    /// ToByte throws for values outside 0 to 255, such as 300.
    /// </summary>
    private byte[] GetBytes(List<T> list) => list.Select(x => x.ToByte(null)).ToArray();

    public void LoadAll(byte[] data)
    {
        if (data == null)
        {
            All.Clear();
            return;
        }
        // Replaces the list instance, so references taken earlier from All stop seeing changes.
        All = GetEnums(data);
    }

    public void LoadRemoved(byte[] data)
    {
        if (data == null)
        {
            Removed.Clear();
            return;
        }

        Removed = GetEnums(data);
    }
    
    List<T> GetEnums(byte[] bytes)
    {
        var enumType = typeof(T);
        return bytes.Select(x => (T)Enum.ToObject(enumType, x)).ToList();
    }

    public void DebugUnlockAll()
    {
        if (!Debug.isDebugBuild) return;
        Debug.Log($"Unlocking all {GetPrintableTypeName().ToLower()}s!");
        var enumList = Enum.GetValues(typeof(T));
        // Stops one short of the last enum value, so that value is never unlocked; values with a
        // non-null GetEnumVariable result are skipped too.
        for (var i = 0; i < enumList.Length - 1; i++)
        {
            var note = (T)enumList.GetValue(i);
            var name = Utility.GetEnumVariable(note);
            if (All.Contains(note) || name != null) continue;
            All.Add(note);
        }
    }
}
