/// <summary>
/// Notes list of eClue values, reported as the Clue note type.
/// </summary>
public class Clues : Notes<eClue>
{
	public override eNoteType GetNoteType()
	{
		return eNoteType.Clue;
	}

	protected override string GetPrintableTypeName()
	{
		return "Clue";
	}
}
