// The start: does the engine's part of the first scene and runs the game's code until the Splash scene is loaded.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        Engine.Boot();
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);

        var loader = new GameObject("SplashLoader");
        loader.AddComponent<LoadSplashScreen>();

        bool loaded = Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Splash", 600);
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name + " after " + Time.frameCount + " frames, cursor visible: " + Cursor.visible);
        return loaded ? 0 : 1;
    }
}
