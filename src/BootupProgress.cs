/*
 * Tracks the seconds since StartBoot in the AC float variable BootTimeElapsed, capped at 30, while
 * the boolean IsLoadingDecryption marks the boot as running. EndBoot freezes the value where it
 * is, and Reset sets it to zero. Both variables are looked up in OnEnable, so the public methods
 * only work once the component has been enabled.
 */
using UnityEngine;
using AC;

public class BootupProgress : MonoBehaviour
{
    public Variables ComputerVariables;
    private float startTime;
    private GVar elapsedVariable, isRunningVariable;

    private void OnEnable() {
        elapsedVariable = ComputerVariables.GetVariable("BootTimeElapsed");
        isRunningVariable = ComputerVariables.GetVariable("IsLoadingDecryption");
    }

    public void StartBoot() {
        Reset();
        isRunningVariable.BooleanValue = true;
        startTime = Time.time;
    }
    public void EndBoot() {
        isRunningVariable.BooleanValue = false;
    }

    public void Reset() {
        elapsedVariable.FloatValue = 0;
    }

    public void Update() {
        if(!isRunningVariable.BooleanValue) {
            return;
        }
        elapsedVariable.FloatValue = GetSafeElapsedTime(Time.time - startTime);
    }

    // Because BIOSes take waaaaay too damn long to load
    public static float GetSafeElapsedTime(float elapsedTime) {
        // For example, 45 seconds after StartBoot this reports 30, while 12.5 seconds reports
        // 12.5.
        return Mathf.Min(30, elapsedTime);
    }
}
