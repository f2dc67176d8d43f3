/*
 * Stores timed mouth-shape letters for each dialogue line ID and looks up the shape for a given
 * time into the line, caching the clips in a dictionary keyed by line ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ClipData
{
    public int LineID;
    public List<float> TimeStamps = new List<float>();
    public List<char> Shapes = new List<char>();

    public char GetShape(float time)
    {
        // TimeStamps[i] is where Shapes[i] starts: with stamps 0, 0.2, 0.5 and shapes A, B, C,
        // time 0.3 gives B and time 0.6 falls through to C.
        for (int i = 0; i < TimeStamps.Count - 1; ++i)
        {
            if (time < TimeStamps[i + 1])
            {
                return Shapes[i];
            }
        }

        return Shapes[Shapes.Count - 1];
    }
}

[CreateAssetMenu(fileName = "LipSyncData", menuName = "Telvora/LipSync/LipSync Data")]
public class LipSyncData : ScriptableObject
{
    public List<ClipData> Clips;

    private Dictionary<int, ClipData> clipCache;
    private static bool performCacheReset;

    [RuntimeInitializeOnLoadMethod]
    static void ResetCache()
    {
        // Runs when play starts, so a cache kept on the asset from an earlier session is rebuilt.
        performCacheReset = true;
    }

    private void InitializeCache()
    {
        clipCache = new Dictionary<int, ClipData>();

        foreach (var clipData in Clips)
        {
            // When LineIDs repeat, the last clip wins.
            clipCache[clipData.LineID] = clipData;
        }

        performCacheReset = false;
    }

    public char? GetShape(int lineID, float time)
    {
		if (clipCache == null || performCacheReset)
		{
            InitializeCache();
		}

        if (clipCache.ContainsKey(lineID))
        {
            return clipCache[lineID].GetShape(time);
        }

        return null;
    }
}
