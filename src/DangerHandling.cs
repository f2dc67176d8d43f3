/// <summary>
/// Reads the g_bDanger global flag and starts the danger interaction through Call.
/// </summary>
public class DangerHandling : CallAL
{
    public bool IsInDanger { get => AC.GlobalVariables.GetBooleanValue("g_bDanger", true); }

    public void RunDangerInteraction()
    {
        Call("Interacting during danger");
    }
}
