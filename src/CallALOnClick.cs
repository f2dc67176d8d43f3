/*
 * Runs the action list when one Adventure Creator menu element is clicked. The element is found by
 * menu and element name at Start and compared by reference on each click.
 */
using UnityEngine;
using AC;

public class CallALOnClick : CallAL
{
	//The name of the menu to which this script will listen
	public string MenuName;
	//The name of the element to which this script will listen
	public string ElementName;
	
	//A stored reference to the specific MenuElement we are checking for.
	protected MenuElement element;
	
	/// <summary>
	/// This field is shared by every instance. When it equals this object's name, the next matching
	/// click is swallowed and the field is cleared to empty.
	/// </summary>
	public static string IgnoreOnceFor;
	//Find the corresponding element at the start
	public void Start()
	{
		// Until this runs, element is null and no click matches.
		element = PlayerMenus.GetElementWithName(MenuName, ElementName);
	}
	
	//Connect the event
	public void OnEnable()
	{
		KickStarter.eventManager.OnMenuElementClick += ClickEvent;
	}
	
	//Disconnect
	public void OnDisable()
	{
		if(KickStarter.eventManager)
		{
			KickStarter.eventManager.OnMenuElementClick -= ClickEvent;
		}
	}
	
	protected void ClickEvent(Menu _menu, MenuElement _element, int _slot, int buttonpressed)
	{
		if (element == _element)
		{
			//If this CallAL was clicked in our dialog menu on the dialog selection line, make sure we ignore the event
			//due to our events firing in the wrong order
			if(IgnoreOnceFor != name)
				Call("Click " + name);
			else
				IgnoreOnceFor = "";
		}
	}
	
	
}
