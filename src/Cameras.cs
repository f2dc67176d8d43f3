using System;
using AC;
using UnityEngine;

/// <summary>
/// Finds the scene cameras by object name and caches each result. A cached camera is searched for
/// again once it compares equal to null, as a destroyed camera does in Unity.
/// </summary>
public static class Cameras
{
    static Camera CachedCamRender = null;
    static Camera CachedCamMain = null;
    static Camera CachedCamScroll = null;

    public static Camera GetCamRender()
    {
        if (CachedCamRender == null)
            CachedCamRender = GetCamera("CamRender");
        
        return CachedCamRender;
    }

    public static Camera GetCamScroll()
    {
        if (CachedCamScroll == null)
            CachedCamScroll = GetCamera("CamScroll");
        
        return CachedCamScroll;
    }

    public static Camera GetCamMain()
    {
        if (CachedCamMain == null)
            CachedCamMain = GetCamera("CamMain");
        
        return CachedCamMain;
    }

    private static Camera GetCamera(string name)
    {
        try
        {
            // A missing object makes GameObject.Find return null and this line throw. The
            // exception is caught and logged for every name except CamScroll, and the caller then
            // gets null.
            return GameObject.Find(name).GetComponent<Camera>();
        }
        catch (Exception)
        {
            if(name != "CamScroll")
                Debug.LogError("ERROR: Failed to find " + name + "! Make sure the default camera prefab is correctly set up in scene.");
        }
        
        return null;
    }
}
