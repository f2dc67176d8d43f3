/*
 * A debug frame-rate limiter. When toggled on, it feeds FPSCounter's average into a PID controller
 * and turns the output into a count of forced canvas updates each frame, adding work to hold the
 * rate near targetFPS. Debug inputs raise or lower the target in steps of 3 and show or hide the
 * panel under TargetParent.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerformanceLimiter : MonoBehaviour
{
    public FPSCounter FPSCounter;
    public Color OnColor;
    public Color OffColor;
    public GameObject TargetParent;
    public Text State;
    public Text FPS;

    private bool isOn;
    private int loops = 0;
    /// <summary>
    /// The proportional, integral and derivative gains, passed to PidController in that order.
    /// </summary>
    private Vector3 PID = new Vector3(6f, 0.05f, 0f);
    private float TimeMult = 500f;
    private PidController pidController;

    private int targetFPS = 30;

    private void Start()
    {
        TargetParent.SetActive(false);
        SetPID();
        SetStateText();
    }

    private void SetPID()
    {
        pidController = new PidController(PID.x, PID.y, PID.z, 999999, -999999);
        pidController.SetPoint = targetFPS;
    }

    private void Update()
    {
        if (AC.KickStarter.playerInput.InputGetButtonDown("DebugEnableLimiter"))
            Toggle();

        if (!isOn)
            return;

        if (AC.KickStarter.playerInput.InputGetButtonDown("DebugFPSIncrease"))
            IncreaseTarget();

        if (AC.KickStarter.playerInput.InputGetButtonDown("DebugFPSDecrease"))
            DecreaseTarget();

        var fpsAvg = FPSCounter.GetAverage();
        pidController.ProcessVariable = fpsAvg;
        // The time step is scaled, so 0.0167 s times 500 is about 8.3. The output is negated and
        // truncated, and a result of zero or less runs no updates.
        loops = -(int)pidController.ControlVariable(Time.unscaledDeltaTime * TimeMult);
        for (int i = 0; i < loops; i++)
        {
            Canvas.ForceUpdateCanvases();
        }
    }

    public void IncreaseTarget()
    {
        targetFPS += 3;
        pidController.SetPoint = targetFPS;
        UpdateTargetFPSText();
    }

    public void DecreaseTarget()
    {
        targetFPS -= 3;
        pidController.SetPoint = targetFPS;
        UpdateTargetFPSText();
    }

    private void UpdateTargetFPSText()
    {
        FPS.text = targetFPS.ToString();
        FPSCounter.SetSupportLineFPS(targetFPS);
    }


    void Toggle()
    {
        isOn = !isOn;
        // Toggling clears the loop count, and turning off also removes FPSCounter's target line.
        loops = 0;
        SetStateText();
        TargetParent.SetActive(isOn);

        if (isOn)
        {
            UpdateTargetFPSText();
        }
        else
        {
            FPSCounter.ResetSupportLineFPS();
        }
    }

    private void SetStateText()
    {
        State.text = "Limiter is " + (isOn ? "ON" : "OFF") + " (F8)";
        State.color = isOn ? OnColor : OffColor;
    }
}
