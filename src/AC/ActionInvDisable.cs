/*
 * Turns the inventory off by setting the global booleans IsInvDisabled and IsInvInvisible,
 * uploading each one. When fading out is requested, it also hides the InGame menu's inventory
 * button. Run animates the hide, while Skip snaps straight to the hidden state.
 */
using UnityEngine;

namespace AC
{
	/** Disables the inventory */
	[System.Serializable]
	public class ActionInvDisable : Action
	{
		public bool bFadeOutBag;
		public bool bFadeBagInstant;

		public ActionInvDisable ()
		{
			this.isDisplayed = true;
		}
		
		
		public override ActionCategory category { get { return ActionCategory.Inventory; }}
		public override string title { get { return "Disable"; }}
		public override string description { get { return "Disables the inventory."; }}


		/// <summary>
		/// _bSkip is true only when called from Skip; it cancels any running show or hide and sets
		/// the button invisible with zero alpha.
		/// </summary>
		private void DisableInv (bool _bSkip)
		{
			GVar var = GlobalVariables.GetVariable ("IsInvDisabled");
			GlobalVariables.SetBooleanValue (var.id, true, true);
			var.Upload ();
			
			var = GlobalVariables.GetVariable ("IsInvInvisible");
			// IsInvInvisible mirrors bFadeOutBag, so disabling without fading leaves the bag
			// marked visible.
			GlobalVariables.SetBooleanValue (var.id, bFadeOutBag, true);
			var.Upload ();

			if (bFadeOutBag)
			{
				MenuButton button = PlayerMenus.GetElementWithName ("InGame", "InvButton") as MenuButton;

				if (_bSkip)
				{
					button.CancelShowHide ();
					button.IsVisible = false;
					button.uiButton.GetComponent <CanvasGroup>().alpha = 0f;
				}
				else
				{
					// The hide takes 0 seconds when bFadeBagInstant is set, otherwise 0.2 seconds.
					button.Hide (bFadeBagInstant ? 0f : 0.2f);
				}
			}
		}


		public override float Run ()
		{
			DisableInv (false);
			return 0f;
		}
		

		public override void Skip ()
		{
			DisableInv (true);
		}
		
	}

}
