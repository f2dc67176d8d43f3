/*
 * Base for components that swap one value per weather. Each WeatherChanged call picks the Rainy,
 * Cloudy or Night field and passes it to the subclass's SetWeather. Subclasses fill Default, which
 * stands in for an empty field. Sunny sets nothing, so the current value stays.
 */
using UnityEngine;

public abstract class WeatherFields<T> : WeatherCheck where T : class {

    protected T Default;
    public T Rainy;
    public T Cloudy;
    public T Night;


    protected abstract void SetWeather(T weather);

    protected override void WeatherChanged(Weather weather)
    {
        void TrySetWeather(T weatherField)
        {
            // Unity's == also reports unassigned or destroyed objects as null, which the plain
            // null check misses.
            SetWeather(weatherField != null && !(weatherField is Object unityObject && unityObject == null) ? weatherField : Default);
        }

        switch (weather) {
            case Weather.Sunny:
                break;
            case Weather.Rainy:
                TrySetWeather(Rainy);
                break;
            case Weather.Cloudy:
                TrySetWeather(Cloudy);
                break;
            case Weather.Night:
                TrySetWeather(Night);
                break;
        }
    }

}
