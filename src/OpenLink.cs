/*
 * Opens the GOG store link in two cases: when the element named ACButtonName in the Demo menu is
 * clicked, or when ControllerButton is pressed outside a cutscene. OnEnable gives the attached
 * TranslatedImage the Images set and subscribes to AC menu clicks. OnDisable unsubscribes only if
 * the event manager still exists.
 */
using AC;
using DrariRel.FurySDK.Platform;
using UnityEngine;
using UnityEngine.Networking;

public class OpenLink : MonoBehaviour
{
    TranslatedImage imageComponent;

    public TranslationImages Images;

    public string LinkGOG;
    public string LinkSteam;

    public string ControllerButton;
    public string ACButtonName;

    private void OnMenuElementClick(Menu _menu, MenuElement _element, int _slot, int _buttonPressed)
    {
        // Both the menu title and the element title must match before a click opens the link.
        if (_menu.title == "Demo" && _element.title == ACButtonName)
        {
            PerformOpenLink();
        }
    }
    
    public void Update()
    {
        if (KickStarter.stateHandler.IsInCutscene())
            return;

        bool bPressedButton = KickStarter.playerInput.InputGetButtonDown(ControllerButton, false);
        if (bPressedButton)
        {
            PerformOpenLink();
        }
    }

    void PerformOpenLink()
    {
        string sLink = "";
        // When LinkGOG is empty, no URL is opened.
        if (false == string.IsNullOrEmpty(LinkGOG))
        {
            sLink = LinkGOG;
            SDK.OpenURL(sLink);
        }
    }

    private void OnEnable()
    {
        imageComponent = GetComponent<TranslatedImage>();
        imageComponent.Translations = Images;
        KickStarter.eventManager.OnMenuElementClick += OnMenuElementClick;
    }

    private void OnDisable()
    {
        // The check skips unsubscribing when the event manager no longer exists at disable time.
        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnMenuElementClick -= OnMenuElementClick;
        }
    }
}
