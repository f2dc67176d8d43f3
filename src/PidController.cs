/*
 * A PID controller: the output drives ProcessVariable towards SetPoint from the error, its
 * integral over time and its rate of change, clamped between the minimum and maximum output.
 */
public class PidController
{
	private readonly float proportionalGain;
	private readonly float integralGain;
	private readonly float derivativeGain;
	private readonly float outputMax;
	private readonly float outputMin;

	private float integralTerm;
	private float lastProcessVariable;
	private bool hasLastProcessVariable;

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

		integralTerm = Clamp(integralTerm + integralGain * error * timeSinceLastUpdate);

		// The derivative of the measurement rather than of the error, so a changed SetPoint gives no kick.
		float derivative = hasLastProcessVariable && timeSinceLastUpdate > 0f ? (ProcessVariable - lastProcessVariable) / timeSinceLastUpdate : 0f;
		lastProcessVariable = ProcessVariable;
		hasLastProcessVariable = true;

		return Clamp(proportionalGain * error + integralTerm - derivativeGain * derivative);
	}

	private float Clamp(float value)
	{
		return value > outputMax ? outputMax : (value < outputMin ? outputMin : value);
	}
}
