/*
 * Names of the tutorials that Utility.TutorialTrigger is given.
 */
public static class Tutorial
{
	public const string TutorialHotspotInquiry = nameof(TutorialHotspotInquiry);
}
