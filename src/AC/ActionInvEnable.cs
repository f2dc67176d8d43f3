/*
 * Clears both the IsInvDisabled and IsInvInvisible globals, uploading each. It then brings the
 * InGame inventory button back when the button is hidden or partly faded. Run animates the return,
 * while Skip applies it instantly.
 */
using UnityEngine;

namespace AC
{
	/** Enables the inventory */
	[System.Serializable]
	public class ActionInvEnable : Action
	{

		public ActionInvEnable ()
		{
			this.isDisplayed = true;
		}
		
		
		public override ActionCategory category { get { return ActionCategory.Inventory; }}
		public override string title { get { return "Enable"; }}
		public override string description { get { return "Enables the inventory."; }}


		private void EnableInv (bool _bSkip)
		{
			GVar var = GlobalVariables.GetVariable ("IsInvDisabled");
			GlobalVariables.SetBooleanValue (var.id, false, true);
			var.Upload ();
			
			var = GlobalVariables.GetVariable ("IsInvInvisible");
			GlobalVariables.SetBooleanValue (var.id, false, true);
			var.Upload ();

			MenuButton button = PlayerMenus.GetElementWithName ("InGame", "InvButton") as MenuButton;
			if (button != null && button.uiButton != null)
			{
				// Nothing is done to the button when it is already visible at full alpha.
				if (button.uiButton.GetComponent <CanvasGroup>().alpha != 1f || !button.IsVisible)
				{
					if (_bSkip)
					{
						button.CancelShowHide ();
						button.uiButton.GetComponent <CanvasGroup>().alpha = 1f;
						button.IsVisible = true;
					}
					else
					{
						// The show takes 0 seconds when alpha is already 1 and only the visibility
						// flag is off. It takes 0.2 seconds when the button is faded, e.g. alpha 0
						// after a disable.
						button.Show (button.uiButton.GetComponent <CanvasGroup>().alpha == 1f ? 0f : 0.2f);						
					}
				}
			}
			
			return;
		}


		public override float Run ()
		{
			EnableInv (false);
			return 0f;
		}
		

		public override void Skip ()
		{
			EnableInv (true);
		}
		
	}

}
