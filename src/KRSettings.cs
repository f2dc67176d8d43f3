/*
 * Read-only game options: two read global boolean variables that default to true, and two are
 * fixed at true.
 */
using AC;

public static class KRSettings
{
    public static bool AnimatedCursor => GlobalVariables.GetBooleanValue("AnimatedCursor", true);
    public static bool AnimatedFoliage => true;
    public static bool DynamicLights => true;
    public static bool ShowTasks => GlobalVariables.GetBooleanValue("ShowTasks", true);
}
