/*
 * Changes a character's footstep sound set and reverb preset. AssignValues resolves the character
 * from its constant ID or m_Char. Run then writes the ground type's sounds and the preset into
 * components found under that character.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AC
{

	[System.Serializable]
	public class ActionSetFootstep : Action
	{
		
		public GroundType groundType;
		public AudioReverbPreset reverbPreset;

		public int constantID;
		public Char m_Char;
		/// <summary>
		/// Resolved in AssignValues; when it is null, Run does nothing and returns 0.
		/// </summary>
		public Char m_RuntimeChar;

		public ActionSetFootstep ()
		{
			this.isDisplayed = true;
		}


		public override ActionCategory category
		{ 
			get { return ActionCategory.Sound; }
		}


		public override string title
		{
			get { return "Change footsteps"; }
		}
		
		
		public override string description
		{
			get { return "Changes the footstep category for the character."; }
		}


		public override float Run ()
		{
			if (m_RuntimeChar != null)
			{
				// Each component is looked up on its own, so a character with only one of them
				// still gets that one changed.
				AudioReverbFilter audioReverbFilter = m_RuntimeChar.GetComponentInChildren<AudioReverbFilter> ();
				if (audioReverbFilter)
				{
					audioReverbFilter.reverbPreset = reverbPreset;
				}

				FootstepSounds footstepSoundsScript = m_RuntimeChar.GetComponentInChildren<FootstepSounds> ();
				if (footstepSoundsScript)
				{
					// Footsteps.GetSoundsForType supplies the sound list for the chosen ground
					// type.
					footstepSoundsScript.footstepSounds = Footsteps.GetSoundsForType (groundType);
				}
			}
			// The action always finishes at once.
			return 0f;
		}
		
		
		public override void AssignValues (List<ActionParameter> parameters)
		{
			m_RuntimeChar = AssignComponent <Char> (parameters, -1, constantID, m_Char, true);
			
			base.AssignValues (parameters);
		}
		
	}

}
