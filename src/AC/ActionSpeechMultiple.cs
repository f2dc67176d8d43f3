using UnityEngine;
using System.Collections.Generic;

namespace AC
{
	[System.Serializable]
	public class ActionSpeechMultiple : Action, ITranslatable
	{
		/// <summary>
		/// Every per-line array is allocated at this size and indexed up to nLines, so nLines must
		/// stay within 1..32.
		/// </summary>
		private const int MAX_LINES = 32;

		/// <summary>
		/// A value of -1 means no parameter. Every line resolves its speaker from the same
		/// parameterID/constantID pair and its text from the same messageParameterID.
		/// </summary>
		public int constantID, parameterID =  -1, messageParameterID = -1;

		public int nLines = 1;
		public Char[] speaker = new Char[MAX_LINES];
		public string[] messageText = new string[MAX_LINES];
		public int[] lineID = new int[MAX_LINES];
		public float[] lWaitTimes = new float[MAX_LINES]; // Time to wait after each line.
		protected Char[] runtimeSpeaker = new Char[MAX_LINES];

		/// <summary>
		/// Index of the line being spoken. It reaches nLines once the last line has ended.
		/// </summary>
		private int currentLine = 0;
		public float waitTimeOffset = 0;
		/// <summary>
		/// Set after the last line when a final pause is still running, so the next poll ends the
		/// action.
		/// </summary>
		protected bool stopAction = false;
		protected Speech speech;
		/// <summary>
		/// Kept from AssignValues so Run, Skip and StartSpeech can re-resolve speakers and convert
		/// tokens without being passed the list again.
		/// </summary>
		protected List<ActionParameter> ownParameters = new List<ActionParameter>();
		protected LocalVariables localVariables;
		
		public bool bDelaysBetweenLines = false;
		/// <summary>
		/// Set by Run between lines so the following poll, after the pause, calls StartSpeech for
		/// currentLine.
		/// </summary>
		protected bool startAction = false;
		/// <summary>
		/// Passed to each speech as isBackground. When set, Run also copies bSkippable into the
		/// Speech Manager's gameplay-skipping flag, and Skip clears that flag.
		/// </summary>
		public bool bBackground = false;
		public bool bSkippable;

		public ActionSpeechMultiple()
		{
			this.isDisplayed = true;
		}


		public override ActionCategory category { get { return ActionCategory.Dialogue; }}
		public override string title { get { return "Play speech (multiple)"; }}
		public override string description { get { return "Makes multiple characters talk."; }}
		public override bool isUseable{ get { return false; }}


		public override void AssignValues (List<ActionParameter> parameters)
		{
			// A null list leaves the previously stored parameters in place.
			if (parameters != null)
				ownParameters = parameters;


			for (int i = 0; i < nLines; i++)
			{
				runtimeSpeaker[i] = AssignComponent<Char> (parameters, parameterID, constantID, speaker[i]);
				// This only applies when player switching is allowed and the speaker is a Player
				// whose ConstantID differs from the active player's, including when only one of
				// the two has a ConstantID.
				if (runtimeSpeaker[i] != null && runtimeSpeaker[i] is Player && KickStarter.settingsManager.playerSwitching == PlayerSwitching.Allow && KickStarter.player != null)
				{
					ConstantID runtimeConstantID = runtimeSpeaker[i].GetComponent <ConstantID>();
					ConstantID playerConstantID = KickStarter.player.GetComponent <ConstantID>();
					if ((runtimeConstantID == null && playerConstantID != null) || (runtimeConstantID != null && playerConstantID == null) || (runtimeConstantID != null && playerConstantID != null && runtimeConstantID.constantID != playerConstantID.constantID))
					{
						// Assigned player is a Player prefab: may be invalid if already used in scene
						Player player = runtimeSpeaker[i] as Player;
						foreach (PlayerPrefab playerPrefab in KickStarter.settingsManager.players)
						{
							// The matching prefab entry stops the search. The speaker is
							// re-resolved through the ConstantID of the player's associated NPC
							// prefab only when both that prefab and its ConstantID exist.
							if (playerPrefab != null && playerPrefab.playerOb == player)
							{
								if (player.associatedNPCPrefab != null)
								{
									ConstantID playerConstantIDPrefab = player.associatedNPCPrefab.GetComponent <ConstantID>();
									if (playerConstantIDPrefab != null)
									{
										runtimeSpeaker[i] = AssignComponent<Char> (parameters, parameterID, playerConstantIDPrefab.constantID, runtimeSpeaker[i]);
									}
								}
								break;
							}
						}
					}
				}
				
				messageText[i] = AssignString (parameters, messageParameterID, messageText[i]);
				lineID[i] = AssignLineID (parameters, messageParameterID, lineID[i]);
			}

			base.AssignValues (parameters);
		}


		public override void AssignParentList (ActionList actionList)
		{
			if (actionList != null)
			{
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
			if (bBackground && KickStarter.speechManager != null)
			{
				KickStarter.speechManager.allowGameplaySpeechSkipping = bSkippable;
			}

			if (KickStarter.speechManager == null)
			{
				Log ("No Speech Manager present");
				return 0f;
			}
			
			// Without a dialog or state handler the action ends immediately.
			if (KickStarter.dialog && KickStarter.stateHandler)
			{
				if (!isRunning)
				{
					// Assigned throughout Run() in case openning an asset file project file where component scene IDs have changed
					for (int i = 0; i < nLines; i++)
					{
						runtimeSpeaker[i] = AssignComponent<Char> (ownParameters, parameterID, constantID, speaker[i]);
					}

					stopAction = false;
					isRunning = true;
					currentLine = 0;
					StartSpeech (currentLine);
					return defaultPauseTime;
				}
				else
				{
					if (startAction)
					{
						startAction = false;
						StartSpeech (currentLine);
					}
					
					// A speech flagged continueFromSpeech ends the whole action, including any
					// lines not yet spoken. The flag is cleared so it does not end a later run
					// early.
					if (stopAction || (speech != null && speech.continueFromSpeech))
					{
						if (speech != null)
						{
							speech.continueFromSpeech = false;
						}

						isRunning = false;
						return 0f;
					}
					else if (speech == null || !speech.isAlive)
					{
						// A null speech counts as finished, so a line for which StartSpeech
						// started nothing is passed over.
						currentLine++;

						if (currentLine == nLines)
						{
							if (lWaitTimes[currentLine-1] <= 0f)
							{
								isRunning = false;
								return 0f;
							}
							else
							{
								stopAction = true;
								return lWaitTimes[currentLine-1];
							}
						}
						else
						{
							startAction = true;
							return lWaitTimes[currentLine-1];
						}
					}

					return defaultPauseTime;
				}
			}
			return 0f;
		}
		

		/// <summary>
		/// Kills the current dialogue. The last line's text is then used only for a leading
		/// expression tag on its speaker.
		/// </summary>
		public override void Skip ()
		{
			if (bBackground)
			{
				KickStarter.speechManager.allowGameplaySpeechSkipping = false;
			}

			KickStarter.dialog.KillDialog (true, true);

			if (nLines > 0)
			{
				// We're only interested in the speaker thumbnail, so we can cheat and just grab the last line
				int i = nLines - 1;

				Char _speaker = AssignComponent<Char> (ownParameters, parameterID, constantID, speaker[i]);
				string _messageText = messageText[i];
				
				if (_speaker != null)
				{
					// "[expression:" is 12 characters long, so the name runs from index 12 to the
					// first "]". For example, "[expression:Happy]Hi" gives "Happy".
					if (_messageText.StartsWith ("[expression:"))
					{
						int endIndex = _messageText.IndexOf ("]");
						string expressionName = _messageText.Substring (12, endIndex-12);
						int expressionID = _speaker.GetExpressionID (expressionName);
						_speaker.SetExpression (expressionID);
					}
					else
					{
						_speaker.ClearExpression ();
					}
				}
			}

			SpeechLog log;
			// Logs every line from the current one to the end, with an empty speaker name where no
			// runtime speaker was resolved.
			for (int i=currentLine; i<nLines; i++)
			{
				log = new SpeechLog ();
				log.lineID = lineID[i];
				log.fullText = messageText[i];
				log.speakerName = runtimeSpeaker[i] ? runtimeSpeaker[i].name : "";
				KickStarter.runtimeVariables.AddToSpeechLog (log);
			}
		}


		/**
		 * <summary>Gets the character that speaks the current line.</summary>
		 * <returns>The character speaking the current line.</returns>
		 */
		public Char Speaker
		{
			get
			{
				// Returns the configured speaker, not the runtime one resolved from parameters.
				return speaker[currentLine];
			}
		}


		public string GetTranslatableString (int index)
		{
			return messageText[index];
		}
		
		
		public int GetTranslationID (int index)
		{
			return lineID[index];
		}
		

		/// <summary>
		/// Language 0 keeps the original text. Other languages look up the translation by line ID.
		/// </summary>
		protected void StartSpeech (int _index)
		{
			string _messageText = messageText[_index];
			int _lineID = lineID [_index];

			// Pass through Speech Manager
			int languageNumber = Options.GetLanguage ();
			if (languageNumber > 0)
			{
				_messageText = KickStarter.runtimeLanguages.GetTranslation (_messageText, lineID[_index], languageNumber);
			}

			// For empty text, the speech field keeps its previous value. If that speech is dead or
			// null, the next poll moves straight on.
			if (!string.IsNullOrEmpty (_messageText))
			{
				// Swap out tokens
				_messageText = AdvGame.ConvertTokens (_messageText, languageNumber, localVariables, ownParameters);

				// The speaker is found again by GameObject name in the scene. An assigned speaker
				// with no object of that name starts no speech. No speaker at all starts speech
				// with a null character.
				GameObject _speakingCharacter = runtimeSpeaker[_index] ? GameObject.Find (runtimeSpeaker[_index].name) : null;
				if (_speakingCharacter != null || runtimeSpeaker[_index] == null)
				{
					Char _runtimeSpeaker = _speakingCharacter ? _speakingCharacter.GetComponent <Char>() : null;
					speech = KickStarter.dialog.StartDialog (_runtimeSpeaker, _messageText, _lineID, new SpeechOptions { isBackground = bBackground, preventSkipping = true });
				}
			}
		}

	}

}
