// The start: does the engine's part of the first scene and runs the game's code until the Splash scene is loaded.
using System;
using AC;
using DrariRel;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        Engine.Boot();
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);

        // AC's engine object with its managers, and the game's save handler.
        GameObject acEngine = KickStarter.CreateGameEngine();
        SaveSystem.SaveFileHandler = new SaveFileHandler_FurySdk();
        Console.WriteLine("AC: " + acEngine.name + ", game state " + KickStarter.stateHandler.gameState + ", saves through " + SaveSystem.SaveFileHandler.GetType().Name);

        // The scene's "GameEngine" object, where the game's code finds the Notebook.
        new GameObject("GameEngine").AddComponent<Notebook>();
        Engine.Frame();
        Console.WriteLine("Notebook found: " + (Notebook.GetInstance() != null) + ", state " + KickStarter.stateHandler.gameState);

        var loader = new GameObject("SplashLoader");
        loader.AddComponent<LoadSplashScreen>();

        bool loaded = Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Splash", 600);
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name + " after " + Time.frameCount + " frames, cursor visible: " + Cursor.visible
            + ", AC engine kept: " + (GameObject.Find(acEngine.name) != null));
        return loaded ? 0 : 1;
    }
}
