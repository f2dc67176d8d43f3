/*
 * Handles codes typed in the PagerPuzzle menu. AddSentCode reveals a SentCode button and passes
 * its title and the code to AC variables. VerifySentCode grades a code and returns the name of an
 * eCodeResult value. The buttons are collected by title, in menu order, on each enable.
 */
using UnityEngine;
using AC;
using System.Collections.Generic;
using System.Linq;

public class SentCodesList : MonoBehaviour
{
    public Variables Variables;

    private List<MenuButton> codeElements;

    private void OnEnable()
    {
        codeElements = AC.PlayerMenus.GetMenuWithName("PagerPuzzle")
            .elements
            .Where(x => x.title.StartsWith("SentCode"))
            .Select(x => x as MenuButton)
            .ToList();
    }

    private readonly string[] tenCodes = {
        "104", "106", "107", "108", "109", "1010", "1011", "1012", "1013", "1015",
        "1016", "1017", "1019", "1020", "1022", "1023", "1024", "1025", "1027",
        "1028", "1029", "1031", "1033", "1036", "1038", "1050", "1064", "1074",
        "1076", "1077"
    };
    private readonly string[] correctSequences = { "", "12121025", "12121111:121210201111", "12121400:121210361400:121210771400" };

    public void AddSentCode(int codeIndex, string code)
    {
        // codeIndex is 1-based here: 1 picks the first SentCode button, and anything outside 1 to
        // the button count throws.
        int elemIndex = codeIndex - 1;
        if (elemIndex < 0 || elemIndex >= codeElements.Count)
        {
            throw new System.Exception($"Invalid code number for code menu element: {codeIndex}");
        }
        MenuButton el = codeElements[elemIndex];
        el.IsVisible = true;
        el.lineID = -1;
        el.IgnoreTranslation = true;
        // WriteTextAnimation reads variables with these same names to find the button and the text
        // to animate in.
        Variables.GetVariable("TextButtonName").TextValue = el.title;
        Variables.GetVariable("NewText").TextValue = code;
    }

    string SamePrefix = "1011";
    string CorrectPrefix = "1212";
    public string VerifySentCode(int codeIndex, string code)
    {
        // Checks run in order: a non-digit gives ContainsLetters, the 1011 prefix gives
        // UsesIncomingPrefix, and no 1212 prefix gives UsesInvalidPrefix. An exact match with one
        // of the ':'-separated entries for codeIndex gives FullyCorrect. Otherwise the digits
        // after the prefix are looked up in tenCodes, so for index 1, 12121050 gives
        // SequenceCorrect and 1212999 gives WrongSequence. A codeIndex of 4 or more keeps
        // FullyCorrect.
        eCodeResult result = eCodeResult.FullyCorrect;

        if (ContainsLetters(code))
        {
            result = eCodeResult.ContainsLetters;
        } else if (code.StartsWith(SamePrefix))
        {
            result = eCodeResult.UsesIncomingPrefix;
        } else if (!code.StartsWith(CorrectPrefix))
        {
            result = eCodeResult.UsesInvalidPrefix;
        } else 
        {
            // codeIndex is 0 indexed, sentCodeIndex is 1 indexed

            if (codeIndex < correctSequences.Length)
            {
                string[] correctSingleCodes = correctSequences[codeIndex].Split(':');
                // Check full code
                bool sequenceCorrect = false;
                foreach (string correct in correctSingleCodes)
                {
                    if (correct == code)
                    {
                        sequenceCorrect = true;
                        break;
                    }
                }
                if (sequenceCorrect)
                {
                    return result.ToString();
                } else
                {
                    // Check if it is a valid code from the 10th code menu

                    code = code.Substring(4);

                    if (tenCodes.Any(tenCode => code == tenCode))
                    {
                        sequenceCorrect = true;
                    }

                result = sequenceCorrect ? eCodeResult.SequenceCorrect : eCodeResult.WrongSequence;
                }
            }

        }

        return result.ToString();
    }

    private bool ContainsLetters(string str)
    {
        return str.Any(c => !char.IsDigit(c));
    }
}
