using UnityEngine;
using AC;
using System.Collections.Generic;

public class AltarSetup : MonoBehaviour
{
    // This is just a container for the correct "solutions"

    public Transform SlotsParent;
    public Transform PartsParent;
    public Sprite Background;
    public Sprite ReturnArea;

    public int GetNumberOfSlots()
    {
        return SlotsParent.childCount;
    }

    public List<Transform> GetSlots()
    {
        return SlotsParent.GetChildren();
    }
}
