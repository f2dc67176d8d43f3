/*
 * Plays a list of narration lines one after another inside the "Narration" menu, turning the menu
 * on first and off at the end. Run is polled repeatedly as a small state machine, with its
 * progress held in currentLine and speech. Reset must set currentLine to -1 before a run. The
 * ITranslatable members expose each line's text and line ID by index.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{
	/** Plays Speech */
	public class ActionNarration : Action, ITranslatable
	{
		public override ActionCategory category { get { return ActionCategory.Dialogue; }}
		public override string title { get { return "Kathy narration"; }}
		public override string description { get { return "Plays Kathy narration text, with black borders"; }}

		private bool initialWait;
		private int currentLine;
        private Speech speech;
		private readonly Color textColor;

		/// <summary>
		/// Kept from the last non-null AssignValues call and used for token replacement in
		/// StartSpeech.
		/// </summary>
		private List<ActionParameter> ownParameters;
		private Menu narrationMenu;

		[System.Serializable]
		public class NarrationLine
		{
			public string Text;
			public int LineID = -1;

			public NarrationLine () { }
		}

		public List<NarrationLine> Lines = new List<NarrationLine> ();

		public ActionNarration ()
		{
		}

		public override void AssignValues(List<ActionParameter> parameters)
		{
			if (parameters != null)
				ownParameters = parameters;

			// The menu's speech is cleared here so an earlier speech is not shown when the menu
			// next opens.
			narrationMenu = PlayerMenus.GetMenuWithName ("Narration");
			narrationMenu.SetSpeech (null);

			base.AssignValues(parameters);
		}
		
		public override float Run ()
		{
			// don't act if there are no speeches
			if (Lines.Count == 0)
				return 0;

			//handle starting
			if (!isRunning)
			{
				isRunning = true;
				narrationMenu.TurnOn ();
				initialWait = true;
			}

			if (narrationMenu.IsFading ())
			{
				// wait for everything to come on screen before speaking
				return defaultPauseTime;
			}

			// wait an extra second before each speech
			if (initialWait)
			{
				// initialWait is set only when the run starts, so this one-second pause happens
				// once, after the menu has faded in.
				initialWait = false;
				return 1f;
			}

			// check if we're in between speeches or finishing up
			if (speech == null || !speech.isAlive)
			{
				currentLine++;

				if (currentLine < Lines.Count)
				{
					StartSpeech (Lines [currentLine]);
				}
				else
				{
					if (!narrationMenu.IsOff())
					{
						// After turning the menu off, Run keeps returning the pause time until
						// IsOff is true.
						narrationMenu.SetSpeech (null);
						narrationMenu.TurnOff ();
					}
					else
					{
						// action complete
						isRunning = false;
						return 0;
					}
				}
			}
			
			return defaultPauseTime;
		}

		void StartSpeech (NarrationLine line)
		{
            string text = line.Text;
			int lineID = line.LineID;
            // Language 0 uses the text as written; any other language takes the translation for
            // this line ID.
            int language = Options.GetLanguage();
            if (language > 0)
            {
                text = KickStarter.runtimeLanguages.GetTranslation(text, lineID, language);
            }

            if (!string.IsNullOrEmpty (text))
            {
                text = AdvGame.ConvertTokens(text, language, null, ownParameters);
				GameObject playerOb = GameObject.Find (KickStarter.player.name);
				// No speech starts for empty text or when no object has the player's name. speech
				// then stays null or dead, so the next Run moves on to the following line.
				if (playerOb != null)
				{
					speech = KickStarter.dialog.StartDialog (null, text, lineID, new SpeechOptions());
				}
			}
		}

		public override void Skip()
		{
			// Closes the menu and stops all current speech instead of playing the remaining lines.
			narrationMenu.TurnOff (false);
			KickStarter.dialog.KillDialog (true, true, SpeechMenuLimit.All, SpeechMenuType.All, "");
		}

		public override void Reset (ActionList actionList)
		{
			currentLine = -1;
			base.Reset (actionList);
		}

		#region ITranslatable


		public string GetTranslatableString(int index)
		{
			return Lines[index].Text;
		}


		public int GetTranslationID(int index)
		{
			return Lines[index].LineID;
		}


		public int GetNumTranslatables()
		{
			return Lines.Count;
		}


		public bool CanTranslate (int index)
		{
			return true;
		}


		public bool HasExistingTranslation (int index)
		{
			return Lines[index].LineID != -1;
		}


		public void SetTranslationID (int index, int lineID)
		{
			Lines[index].LineID = lineID;
		}


		/// <summary>
		/// Marks each line as player speech for translation, without forcing a unique ID.
		/// </summary>
		public ITranslatable.Info GetTranslationInfo (int index)
		{
			return new ITranslatable.Info
			{
				ForceUniqueID = false,
				Owner = KickStarter.player.name,
				OwnerIsPlayer = true,
				Type = AC_TextType.Speech
			};
		}

		#endregion
	}

}
