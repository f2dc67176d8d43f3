/// <summary>
/// Contract for a setting that can restore its default value.
/// </summary>
public interface OptionsSetting
{
    void ResetToDefault();
}
