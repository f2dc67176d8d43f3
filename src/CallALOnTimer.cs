/*
 * After TimeUntilCall seconds of enabled time, ends any open conversation, runs the action list
 * and deactivates itself. It therefore fires once per enable, and each enable restarts the count.
 */
using UnityEngine;

public class CallALOnTimer : CallAL
{

	/// <summary>
	/// Time in seconds until the Call method is invoked.
	/// </summary>
	public float TimeUntilCall;
	/// <summary>
	/// Checks whether to stop during cutscenes.
	/// </summary>
	public bool StopDuringCutscenes;
	/// <summary>
	/// Our current timer.
	/// </summary>
	private float CurrentTimer;

	/// <summary>
	/// When enabled we reset the timer.
	/// </summary>
	public void OnEnable()
	{
		CurrentTimer = 0;
	}

	/// <summary>
	/// Every frame update we add to our timer
	/// </summary>
	public void Update()
	{
		//Add to our timer.
		CurrentTimer += Time.deltaTime;
		//Check whether to call Call.
		if(CurrentTimer >= TimeUntilCall)
		{
			// While a cutscene holds the timer, it keeps its overdue value, so it fires on the
			// first frame after the cutscene ends.
			if(StopDuringCutscenes && AC.GameState.Cutscene == AC.KickStarter.stateHandler.gameState)
			{
				
			}
			else 
			{
				CurrentTimer = 0;
				KillDialogue();
				Call ("Timer triggered");
				gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Resets the timer.
	/// </summary>
	public void ResetTimer()
	{
		OnEnable();
	}

	public void KillDialogue()
	{
		// Only a scene object named DefaultConversation is considered.
		var cons = GameObject.Find("DefaultConversation");

		AC.Conversation conv = cons ? cons.GetComponent<AC.Conversation> () : null;
		
		if(conv != null)
		{
			var lastOption = conv ? conv.lastOption : -1;
			// With no recorded option, or with options on screen, the last option is used: four
			// options give index 3.
			if(lastOption == -1 || AC.KickStarter.stateHandler.gameState == AC.GameState.DialogOptions)
			{
				// Skip to last option
				lastOption = conv.options.Count - 1;
			}	

			conv.RunOption(lastOption, true, true);
			AC.PlayerMenus.GetMenuWithName("Conversation").TurnOff(true, 0f);
		}
	}

}
