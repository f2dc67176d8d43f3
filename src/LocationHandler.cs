/*
 * Holds the static table of every travel location, built by the static constructor and rebuilt by
 * ResetLocations, and serves location names and translation IDs by table index. Other code
 * identifies a location by its index here, so the order of entries matters: saved indices and
 * button info arrays follow it. Instance is found lazily on the "GameEngine" object.
 */
using UnityEngine;
using UnityEngine.UI;
using AC;

/// <summary>
/// Contains a list of all implemented locations in the game
/// </summary>
public class LocationHandler : MonoBehaviour, IMenuDynamicText, ITranslatable {

    /// <summary>
    /// Shared across scenes, and its entries are mutable, as DebugUnlockAll shows.
    /// </summary>
    public static LocationInfo[] lLocations;
	public TranslationIDs translationIDs;

    public static void ResetLocations() {
        // Each reset creates new objects, so references to old entries no longer match through
        // IndexOf. Only the first entry starts unlocked.
        lLocations = new LocationInfo[] {
            new LocationInfo("Rain Investigations", "RainOffice", true, TimeOfDay.AnyTime),
            new LocationInfo("City Library", "Library", false, TimeOfDay.DayTime),
            new LocationInfo("The Gazette",  "Gazette", false, TimeOfDay.DayTime),
            new LocationInfo("Downtown",  "SeedyStreet", false, TimeOfDay.AnyTime),
            new LocationInfo("Constance Hill (Jane Doe)",  "ConstanceHill", false, TimeOfDay.DayTime),
            new LocationInfo("Bear Creek (Debra)",  "CabinExterior", false, TimeOfDay.DayTime),
            new LocationInfo("King of Kings (Deacon)",  "Church", false, TimeOfDay.DayTime),
            new LocationInfo("Verdant Street (Eric)",  "VerdantLobby", false, TimeOfDay.DayTime),
            new LocationInfo("Meadow's Trailer",  "TrailerPark", false, TimeOfDay.AnyTime),
            new LocationInfo("Club of Hearts",  "ClubOfHearts", false, TimeOfDay.NightTime),
            new LocationInfo("Longhorn PI",  "LonghornPI", false, TimeOfDay.AnyTime),
            new LocationInfo("Engstrom Psychiatric Facility",  "EngstromLobby", false, TimeOfDay.DayTime),
            new LocationInfo("KCU (Andrea Hall)",  "DormRoom", false, TimeOfDay.DayTime),
            new LocationInfo("Onyx Row",  "FaithsApartment", false, TimeOfDay.AnyTime),
            new LocationInfo("City Park",  "Park", false, TimeOfDay.DayTime),
            new LocationInfo("Tabby's Garden",  "TabbysGarden", false, TimeOfDay.DayTime),
            new LocationInfo("Ranger Station",  "RangerStation", false, TimeOfDay.DayTime),
            new LocationInfo("Crash Site",  "CrashSite", false, TimeOfDay.DayTime),
            new LocationInfo("Cooper's Cabin",  "CoopersCabinExterior", false, TimeOfDay.DayTime)
        };
    }

    /// <summary>
    /// Leaves every location unlocked, not greyed and available at any time.
    /// </summary>
    public static void DebugUnlockAll() {
        Debug.Log("Unlocking all locations!");
        foreach (var loc in lLocations) {
            loc.bGreyedOut = false;
            loc.bUnlocked = true;
            loc.WhenAvailable = TimeOfDay.AnyTime;
        }
    }

    static LocationHandler() {
        ResetLocations();
    }

    public string GetTranslatableString(int index)
    {
        // The index is a position in the table, the same one used for translationIDs.
        return lLocations[index].Name;
    }

    public int GetTranslationID(int index)
    {
        return translationIDs.GetTranslation(index);
    }

    private static LocationHandler instance;
    public static LocationHandler Instance {
        get {
            // Caches the component once it is found. If no "GameEngine" object exists it returns
            // null, and later calls search again.
            if (instance == null) {
                GameObject gameEngine = GameObject.Find("GameEngine");
                if (gameEngine) {
                    instance = gameEngine.GetComponent<LocationHandler>();
                }
            }
            return instance;
        }
    }
}
