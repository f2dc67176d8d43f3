using UnityEngine;
using UnityEngine.UI;
using AC;

public class InputSfx : MonoBehaviour
{
	// If there is a nicer way to check if the user
	// is holding erase, default to 'false' as that is the most common.
	public static bool SimulateHoldErase = false;

	InputField inputField;
	Text text;
	int currentLength;
	bool holdErasing;
	bool skipNextUpdate;

	public Sound Sound;
	public KeyboardInputSounds KeyboardSounds;

	private void Start()
	{
		inputField = GetComponent<InputField>();
		text = GetComponent<Text>();
		if (inputField == null && text == null)
		{
			Debug.LogError("Needs an inputfield or text to simulate input sounds for.");
		}
		currentLength = GetTextLength();
	}

	void Update()
	{
		// Pressed Erase key down, but release was skipped (e.g. accessibility setting skips repeated erasing after .5 seconds)
		if (holdErasing && !SimulateHoldErase && KickStarter.playerInput.InputGetButtonDown("KeyboardErase"))
		{
			holdErasing = false;
		}

		var nextLength = GetTextLength();
		if (skipNextUpdate || Input.GetKey(KeyCode.Escape))
		{
			currentLength = nextLength;
			skipNextUpdate = false;
		}

		if(currentLength == nextLength)
		{
			return;
		}
		
		if(nextLength > currentLength)
		{
			// letter increased, play letter sound
			Sound.Play(KeyboardSounds.GetRandomPress());
		}
		else
		{
			// letter decreased, play erase audio, only once if held down
			if (!holdErasing)
			{
				holdErasing = true;
				Sound.Play(KeyboardSounds.Erase);
			}
		}

		currentLength = nextLength;
	}

	int GetTextLength()
	{
		if (inputField != null)
		{
			return inputField.text.Length;
		}
		if (text != null)
		{
			return text.text.Length;
		}
		return 0;
	}

	void OnEnable()
	{
		KickStarter.eventManager.OnFinishLoading += FinishedLoading;
		currentLength = GetTextLength();
	}

	void OnDisable()
	{
		if (KickStarter.eventManager)
		{
			KickStarter.eventManager.OnFinishLoading -= FinishedLoading;
		}
	}

	void FinishedLoading()
	{
		skipNextUpdate = true;
	}
}
