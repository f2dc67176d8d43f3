/*
 * Shows up to six dialogue options through a Conversation and waits for the player's pick. It can
 * then have the speaker say the chosen line, and it branches to that option's ending. Run is
 * polled repeatedly and advances through stages kept in fields. The first call picks the
 * conversation and may set portraits. The next renames and enables the options and opens the menu.
 * After the pick it reads the choice, restores the game state and starts the speech, then waits
 * for it to end. Skip picks an option directly.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{
	
	[System.Serializable]
	public class ActionSimpleDialogue : ActionCheckMultiple, ITranslatable
	{
		public int constantID;
		public Char speaker;
		public float waitTimeOffset;
		protected bool stopAction = false;
		/// <summary>
		/// The number of options in use; AddLine raises it together with numSockets and endings, so
		/// the three stay in step.
		/// </summary>
		public int nLines;
		protected Char runtimeSpeaker;
		protected Speech speech = null;
		protected LocalVariables localVariables;
		/// <summary>
		/// Caps the text and ID arrays and the option loop in Run, which touches options[0] to
		/// options[5] of the conversation.
		/// </summary>
		private const int MAX_LINES = 6;
		public int parameterID = -1;
		public Conversation runtimeConversation;
		public int messageParameterID = -1;
		public bool bDontSayOptions;
		public bool bStarted;
		public string playerExpression;
        public Char speakee;
        protected Char runtimeSpeakee;
		public int speakeeConstantID;
		/// <summary>
		/// A zero-based option index, with -1 when nothing has been picked.
		/// </summary>
		public int pickedOption = -1;
		public Conversation convo;
        /// <summary>
        /// Saved before entering DialogOptions and restored once an option is picked.
        /// </summary>
        private GameState old_gamestate;
		public string[] lMessageTexts = new string[MAX_LINES];
		public int[] lLineIDs = new int[MAX_LINES];
        /// <summary>
        /// True if EndCutscene was pressed down on the first call, so a press carried over doesn't
        /// pick an option; it clears once the button is released.
        /// </summary>
        private bool bSkipDown;
		protected List<ActionParameter> ownParameters = new List<ActionParameter> ();
		/// <summary>
		/// One-based; Run and Skip subtract 1 before using it.
		/// </summary>
		public int iDefaultOption = 1;	// default option when told to skip
		
		public ActionSimpleDialogue ()
		{
			this.isDisplayed = true;
			// Starts at zero so that the two AddLine calls leave exactly two sockets and two
			// endings.
			numSockets = 0;

			//keep 2 open options on default
			AddLine ();
			AddLine ();
		}
		
		
		public override ActionCategory category
		{ 
			get { return ActionCategory.Dialogue; }
		}
		
		
		public override string title
		{
			get { return "Dialogue Options"; }
		}

		
		public override string description
		{
			get { return "Displays and branches a variable number of dialogue options."; }
		}
		
		
		/// <summary>
		/// Writes into slot nLines, so it must only be called while nLines is below MAX_LINES.
		/// </summary>
		private void AddLine ()
		{
			lMessageTexts[nLines] = "";
			lLineIDs[nLines] = -1;

			nLines++;
			numSockets = numSockets + 1;
			endings.Add (new ActionEnd ());
		}
		
		
		//starts speeches for specified line
		protected void StartSpeech (int _index)
		{
			string lineText = lMessageTexts[_index];
			int lineID = lLineIDs[_index];
			
			int languageNumber = Options.GetLanguage ();
			if (languageNumber > 0)
			{
				// Translation happens only for a language other than 0, looked up by the line's
				// ID.
				lineText = KickStarter.runtimeLanguages.GetTranslation (lineText, lLineIDs[_index], languageNumber);
			}

			// Empty text starts no speech, and speech stays null.
			if (!string.IsNullOrEmpty (lineText))
			{
				lineText = AdvGame.ConvertTokens (lineText, languageNumber, localVariables, ownParameters);
                // The speaking Char is found through a scene object with the same name as
                // runtimeSpeaker.
                Char runtimeCharacter = GameObject.Find(runtimeSpeaker.name).GetComponent<Char>();
                SpeechOptions speechOptions = new SpeechOptions();
                speechOptions.noAnimation = true;
                speech = KickStarter.dialog.StartDialog(runtimeCharacter, lineText, lineID, speechOptions);
			}
		}
		
		
		public override void AssignValues (List<ActionParameter> parameters)
		{
			if (parameters != null)
			{
				// A null list keeps the previous parameters for token conversion.
				ownParameters = parameters;
			}
			runtimeSpeaker = AssignComponent <Char> (parameters, parameterID, constantID, speaker, true);
            runtimeSpeakee = AssignComponent<Char>(parameters, -1, speakeeConstantID, speakee, true);
			
			base.AssignValues (parameters);
		}
		
		
		public override void AssignParentList (ActionList actionList)
		{
			if (actionList != null)
			{
				// Local variables come from the list's own object, otherwise from the scene's.
				localVariables = UnityVersionHandler.GetLocalVariablesOfGameObject (actionList.gameObject);
			}
			if (localVariables == null)
			{
				localVariables = KickStarter.localVariables;
			}

			base.AssignParentList (actionList);
		}
		
		
		public override float Run ()
		{
			// Setup happens only when not already running. If no conversation is found, isRunning
			// stays false and the call returns 0 below.
			if (!isRunning)
			{
                // Find default conversation
                if (convo == null)
                {
                    GameObject goDefaultConvo = GameObject.Find("DefaultConversation");
                    runtimeConversation = goDefaultConvo ? goDefaultConvo.GetComponent<Conversation>() : null;
                }
                else
                {
                    runtimeConversation = convo;
                }

				if (runtimeConversation)
				{
					bStarted = false;
					isRunning = true;
					pickedOption = -1;
                    // Records whether EndCutscene went down this frame, for the skip check while
                    // options are shown.
                    bSkipDown = KickStarter.playerInput.InputGetButtonDown("EndCutscene", false);


					// Portrait support
					if (runtimeSpeakee != null)
                    {
						Menu portraitMenu = PlayerMenus.GetMenuWithName ("Portraits");
						
						Portraits portraits = null;
						if (portraitMenu != null)
						{
							portraits = portraitMenu.LoadedRuntimeCanvas ? portraitMenu.LoadedRuntimeCanvas.gameObject.GetComponent<Portraits>() : null;
						}

						if (portraits != null)
						{
							if (runtimeSpeakee != null)
							{
								// An explicitly set convo uses portraitIcon; the default
								// conversation uses GetPortrait. The player expression is set
								// before the left portrait is read.
								portraits.SetRightPortrait (convo ? runtimeSpeakee.portraitIcon : runtimeSpeakee.GetPortrait ());
							}

							if (!string.IsNullOrEmpty (playerExpression))
							{
								runtimeSpeaker.SetExpression (runtimeSpeaker.GetExpressionID (playerExpression));
							}
							portraits.SetLeftPortrait (convo ? runtimeSpeaker.portraitIcon : runtimeSpeaker.GetPortrait ());

							portraits.ShowPortraits ();
						}
					}
					return 0.2f;
				}
			}
			
			if (runtimeConversation == null)
			{
				return 0f;
			}

			// While options are shown, holding EndCutscene runs the default option unless it was
			// already down at start. For example, iDefaultOption 1 runs index 0.
			if (runtimeConversation.IsActive())
			{
                if (KickStarter.playerInput.InputGetButton("EndCutscene"))
                {
                    if (!bSkipDown)
                    {
                        runtimeConversation.RunOption(iDefaultOption-1, true, false);
                    }
                }
                else
                {
                    bSkipDown = false;
                }
				return defaultPauseTime;
		    }
			else if (!bStarted)
			{
				// One-time setup once the conversation isn't active.
				bStarted = true;
				
				// Setup valid/invalid options
				if (nLines > 0)
				{
					// Conversation option IDs are one-based, so slot i is option i+1. Example:
					// nLines 2 renames and enables options 1 and 2 and disables 3 to 6.
					// hasBeenChosen is cleared on all six so the later scan sees only the new
					// pick.
					for (int i = 0; i < MAX_LINES; ++i)
					{
						runtimeConversation.options[i].hasBeenChosen = false;

						if (i < nLines)
						{
							//valid
							runtimeConversation.RenameOption (i + 1, lMessageTexts[i], lLineIDs[i]);
							runtimeConversation.SetOptionState (i + 1, true);
						}
						else
						{
							//invalid
							runtimeConversation.SetOptionState (i + 1, false);
						}
					}
				}

                if (KickStarter.stateHandler.gameState == GameState.DialogOptions)
                {
                    Debug.LogError("Already in DialogOption game state when starting new DialogOption? Make sure you're not explicitly trying to run a new conversation in a DialogOption when it also is set to Return To Conversation or Run Other Conversation");
                }

                //Save game state
                old_gamestate = KickStarter.stateHandler.gameState;

                //Start conversation
                runtimeConversation.Interact();

                //Show the conversation menu			
                PlayerMenus.GetMenuWithName("Conversation").TurnOn(true);

                //Set game state
                KickStarter.stateHandler.gameState = GameState.DialogOptions;

                return defaultPauseTime;
			}
			else if (speech == null)
			{
                // The saved state is restored only if the game is still in DialogOptions.
                if (KickStarter.stateHandler.gameState == GameState.DialogOptions)
                    {KickStarter.stateHandler.gameState = old_gamestate;}
				
                pickedOption = -1;
				// The last chosen button in the list wins, and its ID is made zero-based; with no
				// chosen button the value stays -1.
				foreach (ButtonDialog button in runtimeConversation.options)
                {
                    if (button.hasBeenChosen)
                    {
                        pickedOption = button.ID - 1;
                    }
                }

				if (bDontSayOptions)
				{
					// Ends without speaking the chosen text.
					isRunning = false;
				}
				else
				{
					StartSpeech (pickedOption);
				}

                //Hide the convo menu
                PlayerMenus.GetMenuWithName("Conversation").TurnOff(true);

				return defaultPauseTime;
			}
			else
			{
				// Polls until the started speech ends.
				if (speech.isAlive)
				{
					return defaultPauseTime;
				}
				else
				{
					isRunning = false;
					return 0f;
				}
			}	
		}
		
		
		public override void Skip ()
		{
			// Uses the conversation's last option unless there is none or options are still on
			// screen; then the default option is used instead.
			int currentOption = runtimeConversation ? runtimeConversation.lastOption : -1;
			if (currentOption == -1 || KickStarter.stateHandler.gameState == GameState.DialogOptions)
			{
				currentOption = iDefaultOption - 1;
			}
			pickedOption = currentOption;

			// End conversation
            if (runtimeConversation)
            {
                runtimeConversation.RunOption(currentOption, true, true);

                // Close menu manually
                Menu convoMenu = PlayerMenus.GetMenuWithName("Conversation");
                convoMenu.TurnOff(false);

                //PortraitMenu
                Menu portraitMenu = PlayerMenus.GetMenuWithName ("Portraits");

                Portraits portraits = portraitMenu && portraitMenu.LoadedRuntimeCanvas ? portraitMenu.LoadedRuntimeCanvas.GetComponent<Portraits>() : null;
                if (portraits)
                {
                    portraits.HidePortraits(true);
                }
            }

            // Any speech in progress is stopped.
            KickStarter.dialog.KillDialog (true, true);

            // The chosen line's ID, text and speaker name are added to the speech log.
            if (nLines > 0)
            {
                // Record in log
                SpeechLog log = new SpeechLog ();
                log.lineID = lLineIDs[currentOption];
                log.fullText = lMessageTexts[currentOption];
                log.speakerName = runtimeSpeaker ? runtimeSpeaker.name : "";
                KickStarter.runtimeVariables.AddToSpeechLog(log);
            }
		}


        public Char Speaker { get { return speaker; } }


        /// <summary>
        /// With options present, pickedOption selects the ending; with none, the stop ending is
        /// returned.
        /// </summary>
        public override ActionEnd End (List<Action> actions)
		{
			if (nLines > 0)
			{
				return ProcessResult (pickedOption, actions);
			}
			else
			{
				return GenerateStopActionEnd ();
			}
		}


		public override void Reset (ActionList actionList)
		{
			// The speech is cleared after the base reset so the next run starts without a finished
			// speech.
			base.Reset (actionList);
			speech = null;
		}


		/// <summary>
		/// The index selects an option's text.
		/// </summary>
		public string GetTranslatableString (int index)
		{
			return lMessageTexts [index];
		}


		public int GetTranslationID (int index)
		{
			// The index selects an option's line ID.
			return lLineIDs [index];
		}

	}
	
}
