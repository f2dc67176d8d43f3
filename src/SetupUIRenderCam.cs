/*
 * Picks the canvas's world camera. It uses the scroll camera when PlaceOnScrollCam is set and the
 * active scene is allowed, and otherwise, or when no scroll camera is found, the render camera.
 * The choice is redone on enable, on each scene load, on each input method change and when
 * MoveToCamera flips the flag.
 */
using AC;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Canvas))]
internal class SetupUIRenderCam : MonoBehaviour
{
    public bool PlaceOnScrollCam = false;
    public string[] OnlyOnScrollCamInScenes = new string[0];

    Canvas canvas;

    private void SetupCam()
    {
        // Awake runs before OnEnable assigns the canvas, so the Awake call returns here the first
        // time.
        if (canvas == null) return;

        if (PlaceOnScrollCam && IsScrollCamAttachmentAllowed())
        {
            canvas.worldCamera = Cameras.GetCamScroll();
            // A null or destroyed camera converts to false and falls through to the render camera.
            if (canvas.worldCamera) return;
        }

        canvas.worldCamera = Cameras.GetCamRender();
    }

    private bool IsScrollCamAttachmentAllowed()
    {
        // An empty list allows every scene.
        if (OnlyOnScrollCamInScenes.Length == 0)
            return true;
        
        var currentSceneName = SceneManager.GetActiveScene().name;
        foreach (var sceneName in OnlyOnScrollCamInScenes)
            if (sceneName == currentSceneName)
                return true;

        return false;
    }
    
    #region CallToAction

    public void MoveToCamera(bool onScrollCam)
    {
        if (PlaceOnScrollCam == onScrollCam)
            return;
        PlaceOnScrollCam = onScrollCam;
        SetupCam();
    }

    #endregion

    #region UnityEvents
    private void Awake()
    {
        SetupCam();
    }

    private void OnEnable()
    {
        canvas = GetComponent<Canvas>();
        SetupCam();
        
        SceneManager.sceneLoaded += OnSceneLoaded;
        RewiredInputListener.InputMethodChanged += OnInputChanged;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SetupCam();
    }
    
    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        RewiredInputListener.InputMethodChanged -= OnInputChanged;
    }

    private void OnInputChanged(InputMethod newMethod)
    {
        SetupCam();
    }
    #endregion
}
