/*
 * On Start, activates one randomly chosen vehicle from each of the far and close sets and
 * deactivates the rest. The Hide methods later deactivate a whole set.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class RandomizeVehicles : MonoBehaviour
{
    public GameObject[] farVehicles;
    public GameObject[] closeVehicles;

    public void Start()
    {
        SetSingleVehicleActive(farVehicles);
        SetSingleVehicleActive(closeVehicles);
    }

    private void SetSingleVehicleActive(GameObject[] vehicles)
    {
        foreach (var vehicle in vehicles)
        {
            vehicle.gameObject.SetActive(false);
        }
        // The int overload of Random.Range excludes its maximum, so every index from 0 to Length-1
        // can be picked.
        vehicles[Random.Range(0, vehicles.Length)].SetActive(true);
    }

    public void HideFarVehicles()
    {
        foreach (var farVehicle in farVehicles)
        {
            farVehicle.gameObject.SetActive(false);
        }
    }

    public void HideCloseVehicles()
    {
        foreach (var closeVehicle in closeVehicles)
        {
            closeVehicle.gameObject.SetActive(false);
        }
    }
}
