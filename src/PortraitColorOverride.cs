/*
 * Picks a portrait tint by the weather global, through a static instance held while the component
 * is enabled.
 */
using AC;
using UnityEngine;

public class PortraitColorOverride : MonoBehaviour
{
    [SerializeField]
    public Color[] Colors = new Color[3];

    private const int WeatherVariableID = 1;

    private static PortraitColorOverride Instance { get; set; }

    private void OnEnable()
    {
        Instance = this;
    }

    private void OnDisable()
    {
        Instance = null;
    }

    private static int CurrentWeather => GlobalVariables.GetVariable(WeatherVariableID).IntegerValue;

    public static bool ExistsForScene()
    {
        if (Instance == null)
            return false;
        // A fully transparent black entry means no override, and the weather value indexes Colors
        // directly.
        return Instance.Colors[CurrentWeather] != new Color(0.0f, 0.0f, 0.0f, 0.0f);
    }

    public static Color GetColor()
    {
        var weather = CurrentWeather;

        var color = Instance.Colors[weather];
        // Alpha is forced to 1, so (0.5,0.5,0.8,0) is returned as (0.5,0.5,0.8,1).
        color.a = 1;
        return color;
    }
}
