/*
 * Runs the action list on each frame the named button goes down through Adventure Creator's input.
 */
using AC;
using UnityEngine;

public class CallALOnButtonPress : CallAL {


    public string ButtonName;

    private void Update()
    {
        if (KickStarter.playerInput.InputGetButtonDown(ButtonName))
        {
            Call("Button " + ButtonName + " pressed");
        }
    }
}
