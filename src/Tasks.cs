/// <summary>
/// Notes list of eTask values, reported as the Task note type.
/// </summary>
public class Tasks : Notes<eTask>
{
	public override eNoteType GetNoteType()
	{
		return eNoteType.Task;
	}

	protected override string GetPrintableTypeName()
	{
		return "Task";
	}
}
