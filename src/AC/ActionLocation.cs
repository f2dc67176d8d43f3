/*
 * Sets a fast-travel entry in LocationHandler.lLocations to enabled, disabled or greyed out. When
 * enabling, it can show a typewriter popup with translatable text. Run applies the state and may
 * animate; Skip applies it silently.
 */
using UnityEngine;

namespace AC
{
	/** Changes the status of a fast travel location */
	[System.Serializable]
	public class ActionLocation : Action, ITranslatable
	{
		#region Variables

		/// <summary>
		/// Index into LocationHandler.lLocations.
		/// </summary>
		public int iLocation;
		
		public eLocState NewState;
		
	    public bool bPopup;

		// Animation
		private TextTypewriterAnimation animation;

        public int TransID = -1;
		private string newLocationText = "New location added";

		#endregion
		
		
		#region Constructors
		
		public ActionLocation ()
		{
			this.isDisplayed = true;
		}

		#endregion
		
		
		#region PublicFunctions
		
		public override ActionCategory category { get { return ActionCategory.Scene; }}
		public override string title { get { return "Fast Travel/Change Status"; }}
		public override string description { get { return "Changes the status of a fast travel location."; }}

		
		/// <summary>
		/// Writes both flags for the chosen state: Enabled is unlocked and not greyed, Disabled is
		/// neither, and GreyedOut is unlocked and greyed. Only Enabled returns true, which is what
		/// lets Run show the popup.
		/// </summary>
		private bool SetNewLocState ()
		{	
			switch (NewState)
			{
			case eLocState.Enabled:
				LocationHandler.lLocations[iLocation].bUnlocked = true;
				LocationHandler.lLocations[iLocation].bGreyedOut = false;
				return true;
			case eLocState.Disabled:
				LocationHandler.lLocations[iLocation].bUnlocked = false;
				LocationHandler.lLocations[iLocation].bGreyedOut = false;
                break;
            case eLocState.GreyedOut:
				LocationHandler.lLocations[iLocation].bUnlocked = true;
				LocationHandler.lLocations[iLocation].bGreyedOut = true;
				break;
			}
			
			return false;
		}
		
		
		public override void Skip ()
		{
			SetNewLocState ();
		}
		
		
		public override float Run()
		{
			// The state change always happens; the popup additionally needs bPopup.
			if (SetNewLocState () && bPopup)
            {
                StartAnimation();
            }

            return 0f;
		}

		#endregion


		#region PrivateFunctions

		/// <summary>
		/// Builds a new animation on each call in ActionDisplayBottom's colour: a 1-second
		/// typewriter pass, 0.75 seconds on screen and a 1-second fade. Run returns 0 without
		/// waiting for it.
		/// </summary>
		void StartAnimation()
		{
			animation = new TextTypewriterAnimation ();
			animation.OriginalText = newLocationText;
			animation.LineID = TransID;
			animation.Color = ActionDisplayBottom.DisplayColor;
			animation.TypewriterAnimDuration = 1.0f;
			animation.DisplayTime = 0.75f;
			animation.FadeTime = 1.0f;

			animation.Show ();

		}
			
		public enum eLocState
		{
			Enabled,
			Disabled,
			GreyedOut,
		}

		#endregion


		#region ITranslatable

		/// <summary>
		/// The popup text and TransID form the single translatable pair, so index is ignored.
		/// </summary>
		public string GetTranslatableString (int index)
		{
			return newLocationText;
		}


		public int GetTranslationID (int index)
		{
			return TransID;
		}

		#endregion

	}
	
}
