/*
 * Picks the bike's SpriteAnim default clip from the current weather and from whether the global
 * day variable has reached DayAfterCrash. It relies on WeatherCheck's OnEnable and WeatherChanged
 * hooks, and it caches the SpriteAnim before the base OnEnable runs.
 */
using AC;
using PowerTools;
using UnityEngine;

public class BikeWeatherAnimation : WeatherCheck
{
    public AnimationClip RainyBeforeCrash;
    public AnimationClip CloudyBeforeCrash;
    public AnimationClip NightBeforeCrash;
    public AnimationClip RainyAfterCrash;
    public AnimationClip CloudyAfterCrash;
    public AnimationClip NightAfterCrash;

    public int DayAfterCrash = 5;

    private SpriteAnim spriteAnim;

    protected override void OnEnable()
    {
        if (spriteAnim == null)
        {
            spriteAnim = GetComponent<SpriteAnim>();
        }

        base.OnEnable();
    }

    /// <summary>
    /// Any weather other than Rainy, Cloudy or Night leaves the clip unchanged.
    /// </summary>
    protected override void WeatherChanged(Weather weather)
    {
        switch (weather)
        {
            case Weather.Rainy:
                SetWeather(RainyBeforeCrash, RainyAfterCrash);
                break;
            case Weather.Cloudy:
                SetWeather(CloudyBeforeCrash, CloudyAfterCrash);
                break;
            case Weather.Night:
                SetWeather(NightBeforeCrash, NightAfterCrash);
                break;
        }
    }

    private void SetWeather(AnimationClip beforeCrash, AnimationClip afterCrash)
    {
        // With DayAfterCrash 5, day 5 and later use the after-crash clip and day 4 uses the
        // before-crash clip.
        var clip = GlobalVariables.GetVariable("g_Day").IntegerValue >= DayAfterCrash ? afterCrash : beforeCrash;
        spriteAnim.DefaultAnim = clip;
        // Only a clip that is already playing and differs is restarted. Otherwise the new default
        // just waits until it is next played.
        if (spriteAnim.Playing && spriteAnim.CurrentClip != clip) spriteAnim.PlayDefaultClip();
    }
}
