/*
 * Base for components that react to the weather stored in global variable 1. It calls
 * WeatherChanged on enable once variables have loaded, and again after each save load and each
 * scene start.
 */
using PowerTools;
using UnityEngine;
using AC;

/// <summary>Abstract class used to check for weather change</summary>
/// <remarks>Base class for WeatherSprite, WeatherVisibility, WeatherAnimation</remarks>
public abstract class WeatherCheck : MonoBehaviour
{
    /// <summary>
    /// Subscriptions last until OnDestroy rather than OnDisable, so disabled components still
    /// receive weather updates.
    /// </summary>
    bool hasSubscribedToEvents = false;

    Weather CurrentWeather {get{
        return (Weather)GlobalVariables.GetVariable(1).IntegerValue;
    }}

    protected virtual void OnEnable() {
        if (!hasSubscribedToEvents) {
            KickStarter.eventManager.OnFinishLoading += OnFinishLoading;
            KickStarter.eventManager.OnStartScene += OnFinishLoading;
            hasSubscribedToEvents = true;
        }

        // Before variables have loaded the weather isn't read; the load event supplies it later.
        if (SaveSystem.HasLoadedVariables) {
            WeatherChanged(CurrentWeather);
        }
    }


    protected virtual void OnDestroy() {
        if (!KickStarter.eventManager)
            return;

        KickStarter.eventManager.OnFinishLoading -= OnFinishLoading;
        KickStarter.eventManager.OnStartScene -= OnFinishLoading;
    }

    protected abstract void WeatherChanged(Weather weather);

    void OnFinishLoading() {
        WeatherChanged(CurrentWeather);
    }
}
