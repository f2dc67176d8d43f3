/*
 * Serializable model of credits as sections, each holding credits made of a title and names. The
 * constructor flattens every title and name, in order, into TranslatableStrings, so changes made
 * to Sections later are not reflected in that list.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class ParsedCredits
{
    public List<Section> Sections;
    public List<string> TranslatableStrings;

    public int SectionsCount => Sections.Count;

    public ParsedCredits(List<Section> sections) {
        Sections = sections;
        TranslatableStrings = GetTranslatableStrings().ToList();
    }

    /// <summary>
    /// Each credit yields its title first and then its names; for example, a credit titled "Art"
    /// with names A and B gives Art, A, B.
    /// </summary>
    private IEnumerable<string> GetTranslatableStrings() {
        foreach(Section section in Sections) {
            foreach(Credit credit in section.credits) {
                yield return credit.Title;
                foreach(string name in credit.Names) {
                    yield return name;
                }
            }
        }
    }
}

[System.Serializable]
public class Section
{
    public List<Credit> credits = new List<Credit>();

    public bool HasCredits => credits.Count > 0;

    public void Add(Credit credit) {
        credits.Add(credit);
    }
}

[System.Serializable]
public class Credit
{
    public string Title;
    public List<string> Names = new List<string>();

    public bool HasNames => Names.Count > 0;

    public void Add(string name) {
        Names.Add(name);
    }
}
