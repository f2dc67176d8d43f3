/*
 * Adventure Creator action that reads a character's sprite direction suffix and stores it in an
 * action parameter. AssignValues resolves the parameter by its ID and the character's runtime
 * object before Run executes, and Run then writes the suffix once.
 */
using System.Collections.Generic;
using AC;
using UnityEngine;

public class ActionGetDirection : Action
{
	
	public int directionParameterID;
	private ActionParameter directionParameter;
	public ConstantComponent<Char> character = new ConstantComponent<Char>();
	
	
	public ActionGetDirection ()
	{
		this.isDisplayed = true;
	}
	
	public override ActionCategory category { get { return ActionCategory.Character; }}
	public override string title { get { return ("Get direction"); }}
	public override string description { get { return ("Retrieves the current character direction and writes it to a parameter."); }}
	
	
	public override void AssignValues (List<ActionParameter> parameters)
	{
		directionParameter = GetParameterWithID (parameters, directionParameterID);
		character.LoadRuntime (parameters, forceLoad: true);
		
		base.AssignValues (parameters);
	}
	
	
	public override float Run ()
	{
		// Does nothing when either the parameter or the character can't be resolved. Returning 0
		// ends the action in the same frame.
		if (directionParameter != null && character.HasConnection)
		{
			directionParameter.SetValue (character.RuntimeObject.GetSpriteDirectionSuffix ());
		}
		return 0f;
	}

}
