/*
 * Hides the cursor and replaces the current scene with the Splash scene when this object starts.
 */
using Rewired;
using Rewired.UI.ControlMapper;
using UnityEngine;
using AC;
using UnityEngine.SceneManagement;

public class LoadSplashScreen : MonoBehaviour
{
	//! Called on the first frame of the scene.
	public void Start()
	{
		UnityVersionHandler.SetCursorVisibility(false);
		SceneManager.LoadScene("Splash", LoadSceneMode.Single);
	}
}
