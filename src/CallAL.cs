/*
 * Base for triggers that run either an ActionList asset or a scene ActionList. When both are set,
 * the asset wins in both SetParameter and Call. If neither is set, an exception is thrown before
 * anything runs.
 */
using UnityEngine;
using AC;

public class CallAL : MonoBehaviour
{
	
	public ActionListAsset ALToRun = null;
	public ActionList      SceneALToRun = null;
	
	public void SetParameter(int index, object value)
	{
		VerifyAnyALConnected();
		
		ActionParameter parameter;
		if (ALToRun != null)
		{
			parameter = ALToRun.GetParameter(index);
		}
		else
		{
			parameter = SceneALToRun.GetParameter(index);
		}
		parameter.SetValue(value);
	}
	
	
	public void Call(string callReason = "Call")
	{
		VerifyAnyALConnected();
		
		if (ALToRun != null)
		{
			// An asset that may not run as several instances is ended first, so calling it again
			// restarts it from the beginning.
			if (!ALToRun.canRunMultipleInstances)
			{
				// Kill if already running
				KickStarter.actionListAssetManager.EndAssetList(ALToRun, null, false);
			}
			
			AdvGame.RunActionListAsset(ALToRun);
		}
		else if (SceneALToRun != null)
		{
			SceneALToRun.Interact();
		}
	}
	
	private void VerifyAnyALConnected()
	{
		if (ALToRun == null && SceneALToRun == null)
		{
			throw new System.Exception("No AL or SceneAL set for CallAL " + gameObject.name);
		}
	}	
}
