/// <summary>
/// Notes list of ePhoneNumber values, reported as the Contact note type.
/// </summary>
public class PhoneNumbers : Notes<ePhoneNumber>
{
	public override eNoteType GetNoteType()
	{
		return eNoteType.Contact;
	}

	protected override string GetPrintableTypeName()
	{
		return "Phone Number";
	}
}
