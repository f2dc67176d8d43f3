/*
 * Stores solved-puzzle flags as bits in three AC global integer variables, with IDs 2, 3 and 71.
 * Each variable holds 31 flags, and the index is the ePuzzleFlag value. The string overloads map a
 * flag's description to its index by scanning GetLabels, and the int overloads do the bit work.
 */
using System.Collections.Generic;
using AC;

/// <summary>
/// Different flags that we want to know quickly if a puzzle has been solved.
/// </summary>
public static class PuzzleFlags
{
    /// <summary>
    /// Labels are built in enum order, so a label's list index equals its flag value. The list is
    /// rebuilt on every call.
    /// </summary>
    public static List<string> GetLabels()
    {
        List<string> values = new List<string>();
        for (int i = 0; i < (int)ePuzzleFlag.TOTAL_PUZZLE_FLAGS; i++)
        {
            values.Add(((ePuzzleFlag)i).GetEnumDesc());
        }
        return values;
    }

    /// <summary>
    /// An unknown name sets nothing. If labels are duplicated, every match gets set.
    /// </summary>
    public static void SetSolved(string puzzleName)
    {
        var puzzleStrings = GetLabels();
        for (int i = 0; i < puzzleStrings.Count; i++)
        {
            if (puzzleStrings[i] == puzzleName)
            {
                SetSolved(i);
            }
        }
    }

    public static void SetSolved(int puzzleFlag)
    {
        int puzzleFlags1 = GlobalVariables.GetIntegerValue(2);
        int puzzleFlags2 = GlobalVariables.GetIntegerValue(3);
        int puzzleFlags3 = GlobalVariables.GetIntegerValue(71);
        // Flags 0 to 30 go to variable 2, 31 to 61 to variable 3, and the rest to 71. For flag 40
        // that is bit 9 of variable 3, and for flag 70 bit 8 of variable 71.
        if (puzzleFlag < 31)
        {
            // Flags are only ever set here; nothing in this class clears them.
            GlobalVariables.SetIntegerValue(2, puzzleFlags1 | 1 << puzzleFlag);
        }
        else if (puzzleFlag < 62)
        {
            GlobalVariables.SetIntegerValue(3, puzzleFlags2 | 1 << puzzleFlag - 31);
        }
        else
        {
            GlobalVariables.SetIntegerValue(71, puzzleFlags3 | 1 << puzzleFlag - 62);
        }

    }

    /// <summary>
    /// Unlike SetSolved, an unknown name throws here.
    /// </summary>
    public static bool IsSolved(string name)
    {
        var puzzleStrings = GetLabels();
        for (int i = 0; i < puzzleStrings.Count; i++)
        {
            if (puzzleStrings[i] == name)
            {
                return IsSolved(i);
            }
        }
        throw new System.Exception("Puzzle " + name + " doesn't exist!");
    }

    public static bool IsSolved(int puzzleFlag)
    {
        var puzzleFlags1 = GlobalVariables.GetIntegerValue(2);
        var puzzleFlags2 = GlobalVariables.GetIntegerValue(3);
        var puzzleFlags3 = GlobalVariables.GetIntegerValue(71);
        bool solved;
        if (puzzleFlag < 31)
        {
            // The bit split is the same as in SetSolved. Flag 5 tests bit 5 of variable 2.
            solved = (puzzleFlags1 & (1 << puzzleFlag)) > 0;
        }
        else if (puzzleFlag < 62)
        {
            solved = (puzzleFlags2 & (1 << puzzleFlag - 31)) > 0;
        }
        else
        {
            solved = (puzzleFlags3 & (1 << puzzleFlag - 62)) > 0;
        }
        return solved;
    }
}
