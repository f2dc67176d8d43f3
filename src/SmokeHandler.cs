/*
 * While enabled, waits for a mouse click or the "InteractionA" button outside the paused state,
 * then runs SmokeEndAL and disables itself until StartSmoke enables it again.
 */
using UnityEngine;
using AC;

public class SmokeHandler : MonoBehaviour
{
    public ActionListAsset SmokeEndAL;
    Vector2 MousePos;

    public void StartSmoke(){
        this.enabled = true;
    }

    public void StopSmoke(){

    }

    void Update(){
        if (Input.GetMouseButtonDown(0) || KickStarter.playerInput.InputGetButtonDown("InteractionA"))
        {
            // Presses made while paused are ignored, and the component stays enabled.
            if (KickStarter.stateHandler.gameState != GameState.Paused) {
                MousePos = KickStarter.playerInput.GetMousePosition();
                SmokeEndAL.Interact();
                this.enabled = false;
            }
        }
    }
}
