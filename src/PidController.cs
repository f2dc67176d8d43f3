/*
 * A PID controller: the output drives ProcessVariable towards SetPoint from the error, its
 * integral over time and its rate of change, clamped between the minimum and maximum output.
 */
using UnityEngine;

public class PidController
{
	private readonly float proportionalGain;
	private readonly float integralGain;
	private readonly float derivativeGain;
	private readonly float outputMax;
	private readonly float outputMin;

	private float integral;
	private float lastError;

	public float SetPoint { get; set; }
	public float ProcessVariable { get; set; }

	public PidController(float proportionalGain, float integralGain, float derivativeGain, float outputMax, float outputMin)
	{
		this.proportionalGain = proportionalGain;
		this.integralGain = integralGain;
		this.derivativeGain = derivativeGain;
		this.outputMax = outputMax;
		this.outputMin = outputMin;
	}

	public float ControlVariable(float timeSinceLastUpdate)
	{
		float error = SetPoint - ProcessVariable;
		integral += error * timeSinceLastUpdate;
		float derivative = timeSinceLastUpdate > 0f ? (error - lastError) / timeSinceLastUpdate : 0f;
		lastError = error;
		return Mathf.Clamp(proportionalGain * error + integralGain * integral + derivativeGain * derivative, outputMin, outputMax);
	}
}
