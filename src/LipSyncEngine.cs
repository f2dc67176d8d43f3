/*
 * Scene singleton that forwards shape lookups to its data; the last instance to wake is the one
 * used, and one must exist.
 */
using UnityEngine;

public class LipSyncEngine : MonoBehaviour
{
    public LipSyncData LipSyncData;

    private static LipSyncEngine Instance { get; set; }

    public void Awake()
    {
        Instance = this;
    }

    public static char? GetShape(int playingLineID, float time)
    {
        return Instance.LipSyncData.GetShape(playingLineID, time);
    }
}
