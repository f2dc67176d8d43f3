/*
 * Renders a SimulatedMemory as text rows of hex bytes and of ISO-8859-1 characters, and highlights
 * in red each cell of every match of a search string. UpdateFilter must run first: it sets the
 * mode and records the matching cells. The mode decides whether the hex or the character column
 * gets the highlight. In Hex mode the search text is converted to characters first, so both modes
 * compare character codes against the stored cell values.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Linq;
public class MemoryFilter
{
    private readonly SimulatedMemory memory;
    private readonly HashSet<int> filteredTextIndexes = new HashSet<int>();
    /// <summary>
    /// ISO-8859-1 maps each byte from 0 to 255 to the character with the same code, so each cell
    /// decodes to exactly one character.
    /// </summary>
    private Encoding ANSIEncoding = Encoding.GetEncoding("ISO-8859-1");
    private readonly byte[] encodingBytes = new byte[1];
    private MemoryFilterMode filterMode;

    public MemoryFilter(SimulatedMemory simulatedMemory) {
        memory = simulatedMemory;
    }

    public string GetRowMemory(int row) {
        string rowMemory = "";
        for(int c = 0; c < SimulatedMemory.Columns; c++) {
            // Each cell prints as two uppercase hex digits plus a tab; for example, 10 becomes
            // "0A" followed by a tab.
            string value = memory.GetValue(row, c).ToString("X2");
            if(filterMode == MemoryFilterMode.Hex) {
                value = AddHighlightIfFiltered(row, c, value);
            }
            rowMemory += value + '\t';
        }
        return rowMemory;
    }

    public string GetRowANSI(int row, Font font) {
        string rowANSI = "";
        for(int c = 0; c < SimulatedMemory.Columns; c++) {
            encodingBytes[0] = (byte)memory.GetValue(row, c);
            char[] decodedChar = ANSIEncoding.GetChars(encodingBytes);
            // Characters the font lacks, and whitespace, show as a dot, so each cell stays one
            // visible character.
            string text = (IsDrawableCharacter(font, decodedChar[0])) ? decodedChar[0].ToString() : ".";
            if(filterMode == MemoryFilterMode.ASCII) {
                text = AddHighlightIfFiltered(row, c, text);
            }
            rowANSI += text;
        }
        return rowANSI;
    }

    public bool HasFilteredTexts() {
        return filteredTextIndexes.Count > 0;
    }

    private string AddHighlightIfFiltered(int row, int column, string text) {
        if(filteredTextIndexes.Contains(SimulatedMemory.GetIndex(row, column))) {
            // These are Unity rich-text colour tags, so the target Text shows red text only with
            // rich text enabled.
            text = "<color=#FF0000FF>" + text + "</color>";
        }
        return text;
    }

    private static bool IsDrawableCharacter(Font font, char character) {
        return font.HasCharacter(character) && !char.IsWhiteSpace(character);
    }

    public void UpdateFilter(string filterText, MemoryFilterMode filterMode) {
        this.filterMode = filterMode;
        if(this.filterMode == MemoryFilterMode.Hex) {
            filterText = Utility.ConvertHexStringToCharacters(filterText);
        }
        filteredTextIndexes.Clear();
        // An empty or null search leaves no highlights, because the earlier matches were just
        // cleared.
        if(string.IsNullOrEmpty(filterText)) {
            return;
        }
        int searchIndex = 0;
        int startIndex = -1;
        for(int i = 0; i < SimulatedMemory.MemorySize; i++) {
            // The scan runs over the flat index, so a match can cross a row end. After a partial
            // match fails, i goes back to the partial match's start, and the loop's i++ retries
            // from the next cell. Example: for cells 41 41 42 and a search of 41 42, cell 1 fails
            // as the second byte, the scan resumes at cell 1, and cells 1 and 2 are marked. After
            // a full match the scan continues past it, so matches never overlap.
            if(memory.GetValue(i) == filterText[searchIndex]) {
                if(startIndex == -1) {
                    startIndex = i;
                }
                searchIndex++;
                if(searchIndex == filterText.Length) {
                    for(int j = 0; j < filterText.Length; j++) {
                        filteredTextIndexes.Add(i - (filterText.Length - 1) + j);
                    }
                    startIndex = -1;
                    searchIndex = 0;
                }
            } else {
                if(startIndex != -1) {
                    i = startIndex;
                }
                startIndex = -1;
                searchIndex = 0;
            }
        }
    }

}
