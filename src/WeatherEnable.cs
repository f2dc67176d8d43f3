/*
 * Shows this object only for weathers listed in EnabledWeathers; with an empty list, every weather
 * change hides it.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeatherEnable : WeatherCheck
{
    public List<Weather> EnabledWeathers = new List<Weather>();

    protected override void WeatherChanged(Weather weather)
    {
        gameObject.SetActive(EnabledWeathers.Contains(weather));
    }
}
