/*
 * Turns each PoemOptions entry's chosen option into an integer code stored in local variables. It
 * also starts a poem reading by spawning the PoemRead prefab and passing it every entry's selected
 * text and end separator. CancelPerformance stops the most recently spawned reading, if one
 * exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PoemLines : MonoBehaviour
{
    public List<PoemOptions> PoemOptions = new List<PoemOptions>();
    
    public GameObject PoemReadPrefab;
    
    private PoemRead poemRead;

    private int GetSegmentTypeFor(PoemOptions poemOptions)
    {
        // The option key maps to a code: "Human" 0, "Nonconform" 1, "Struggle" 2, "None" 3,
        // anything else (including "Not set") 4.
        if (poemOptions.SelectedOption == "Human") return 0;
        if (poemOptions.SelectedOption == "Nonconform") return 1;
        if (poemOptions.SelectedOption == "Struggle") return 2;
        if (poemOptions.SelectedOption == "None") return 3;
        return 4;
    }
    
    public void UpdatePoemVariables()
    {
        AC.GVar GetLocalVar(string varName)
        {
            return AC.LocalVariables.GetVariable(varName);
        }
        // Indexed by position, so the list needs at least five entries; entries 0, 2, 3 and 4 are
        // copied to variables, while every entry counts toward AllPoemOptionsSet.
        var poemSegmentTypes = PoemOptions.Select(GetSegmentTypeFor).ToList();
        GetLocalVar("Poem1A").IntegerValue = poemSegmentTypes[0];
        GetLocalVar("Poem2A").IntegerValue = poemSegmentTypes[2];
        GetLocalVar("Poem2B").IntegerValue = poemSegmentTypes[3];
        GetLocalVar("Poem3A").IntegerValue = poemSegmentTypes[4];
        // 1 only when no entry maps to code 4, i.e. every entry has one of the four known keys.
        GetLocalVar("AllPoemOptionsSet").IntegerValue = poemSegmentTypes.All(x => x != 4) ? 1 : 0;
    }
    
    public void Perform()
    {
        // Overwritten on each call, so CancelPerformance reaches only the latest instance.
        poemRead = Instantiate(PoemReadPrefab).GetComponent<PoemRead>();
        
        // GetSelectedText indexes by the stored selection, so each entry needs a selection before
        // this runs.
        var currentPoemParts = PoemOptions.Select(x => x.GetSelectedText()).ToList();
        var currentEndSeparators = PoemOptions.Select(x => x.EndSeparator).ToList();
        
        poemRead.Perform(currentPoemParts, currentEndSeparators);
    }
    
    public void CancelPerformance()
    {
        if (poemRead != null) poemRead.Cancel();
    }
}
