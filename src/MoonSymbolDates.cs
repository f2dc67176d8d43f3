/*
 * Maps date strings to moon phase symbols. Each MoonSymbol entry pairs a date with a phase type,
 * and GetSymbolForDate returns the string configured for that phase.
 */
using System.Linq;
using UnityEngine;

public class MoonSymbolDates : MonoBehaviour
{
    public MoonSymbol[] Dates;
    public string NewMoon;
    public string FirstHalf;
    public string LastHalf;
    public string FullMoon;
    
    public string GetSymbolForDate(string date)
    {
        // The first exact string match wins, so callers must use the same format as the stored
        // entries. No match returns an empty string.
        var moon = Dates.FirstOrDefault(moonSymbolDate => moonSymbolDate.Date == date);
        if (moon == null) return string.Empty;
        return moon.Symbol switch
        {
            MoonSymbol.MoonSymbolType.NewMoon => NewMoon,
            MoonSymbol.MoonSymbolType.FirstHalf => FirstHalf,
            MoonSymbol.MoonSymbolType.LastHalf => LastHalf,
            MoonSymbol.MoonSymbolType.FullMoon => FullMoon,
            _ => ""
        };
    }
}

[System.Serializable]
public class MoonSymbol
{
    public string Date;
    public MoonSymbolType Symbol;

    public enum MoonSymbolType
    {
        NewMoon,
        FirstHalf,
        LastHalf,
        FullMoon
    }
}
