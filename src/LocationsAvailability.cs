using System.Collections.Generic;
using System.Linq;
using AC;
using UnityEngine;

/// <summary>
/// Contains information about the locations available to the player (separated into 3 groups)
/// </summary>
public class LocationsAvailability {
    /// <summary>
    /// Locations player previously unlocked on travel screen
    /// </summary>
    public List<LocationInfo> PreviouslyUnlocked { get; private set; }
    /// <summary>Locations player hasn't seen on the travel screen yet</summary>
    public List<LocationInfo> NewlyUnlocked { get; private set; }
    /// <summary>All locations unlocked by the player (including the ones yet to be shown on travel screen)</summary>
    public List<LocationInfo> AllUnlocked => PreviouslyUnlocked.Concat(NewlyUnlocked).ToList();

    public static LocationsAvailability GetLocations() {
        var oldLocations = LocalVariables.GetVariable(0).TextValue.Split(',', System.StringSplitOptions.RemoveEmptyEntries)
                .Select(x => LocationHandler.lLocations[int.Parse(x)])
                .Where(x => x.bUnlocked).ToList();

        var locations = LocationHandler.lLocations.Where(x => x.bUnlocked && !oldLocations.Contains(x));

        return new LocationsAvailability {
            PreviouslyUnlocked = oldLocations.ToList(),
            NewlyUnlocked = locations.ToList(),
        };
    }
}
