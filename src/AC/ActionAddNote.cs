/*
 * Makes a number, task or plain note available in the Notebook instance and, when bShow is set,
 * waits while the notebook plays the edit. AssignValues must run first, because it fetches the
 * notebook that Run and Skip use. Run is called again on each pass and moves through three stages:
 * an optional wait before, the edit, and an optional wait after. Skip drops the waits and adds the
 * note instantly. Reset returns to the first stage and clears the notebook reference, so the next
 * AssignValues fetches it again.
 */
using UnityEngine;

namespace AC
{
	[System.Serializable]
	public class ActionAddNote : Action
	{
		public bool bIsNumber;
		public bool bIsTask;
		public string Note;
		public string Number;
		public string Task;
		public bool bShow;
		public bool showPopup = false;
		public bool bKeepOpen;
		public bool bChangingMoreNotes;

		public WaitInAction WaitBefore = new WaitInAction(0f);
		public WaitInAction WaitAfter = new WaitInAction(0.5f);

		public Char conversationCharacter;
		public int conversationCharacterID;

		protected NoteEditState EditState;
		protected Notebook notebook;
		bool isInInquiryMode;

		
		public ActionAddNote ()
		{
			isDisplayed = true;
		}


		override public ActionCategory category { get { return ActionCategory.Dialogue; }}
		override public string title { get { return "Notebook/Add Note"; }}
		override public string description { get { return "Adds a notebook note."; }}

		virtual public eNoteType GetNoteType ()
		{
			return EnumNote.GetNoteType (bIsNumber, bIsTask);
		}

		/// <summary>
		/// The waits apply only when the note is shown and it is not a task hidden by
		/// KRSettings.ShowTasks being off.
		/// </summary>
		bool ShouldWait ()
		{
			return bShow && CanShowEdit ();
		}

		bool CanShowEdit ()
		{
			return (GetNoteType () != eNoteType.Task || KRSettings.ShowTasks);
		}

		override public void AssignValues (System.Collections.Generic.List<ActionParameter> parameters)
		{
			SetNotebook ();
			base.AssignValues (parameters);
		}

		
		override public float Run ()
		{
			// When PlayWait returns true, the WaitBefore time is returned as the delay before Run
			// is called again, and nothing else happens on this pass.
			if (ShouldWait () && PlayWait (WaitBefore))
			{
				return WaitBefore.Time;
			}
			// The note is added only on the first pass past the opening wait. Later passes find
			// EditState already set to Editing and skip this block.
			if (EditState == NoteEditState.WaitBefore)
			{
				RunNoteAction ();

				// The local flag records that this action switched inquiry mode on, so the closing
				// step toggles it back only in that case and only when bKeepOpen is set.
				if (Notebook.IsInInquiryMode)
				{
					notebook.ToggleInquiryMode (true);
					isInInquiryMode = true;
				}
				
				EditState = NoteEditState.Editing;	
			}
			
			if (EditState == NoteEditState.Editing)
			{
				// Returning -1 while the notebook reports the edit unfinished keeps the action
				// running, and the notebook is polled again on the next call.
				isRunning = !notebook.IsNoteEditFinished;
				// Once the notebook stops writing, EditCompleted is called on every poll until
				// IsNoteEditFinished turns true.
				if (!notebook.IsWritingNote)
				{
					notebook.EditCompleted ();
				}
				
				if (isRunning)
				{
					return -1f;
				}
				
				if (bKeepOpen && isInInquiryMode)
				{
					notebook.ToggleInquiryMode (false);
					isInInquiryMode = false;
				}
                EditState = NoteEditState.WaitAfter;
			}
			
			if (ShouldWait () && PlayWait (WaitAfter))
			{
				return WaitAfter.Time;
			}
			
			return 0f;
		}

		/// <summary>
		/// bIsNumber takes priority over bIsTask, so with both set the Number string is used. With
		/// neither set, the Note string is used.
		/// </summary>
		protected virtual void RunNoteAction (bool instant = false)
		{
			if (bIsNumber)
			{
				notebook.MakeNoteAvailable (EnumNote.NumberFromString (Number), PresentationData (instant));
			}
			else if (bIsTask)
			{
				notebook.MakeNoteAvailable (EnumNote.TaskFromString (Task), PresentationData (instant));
			}
			else
			{
				notebook.MakeNoteAvailable (EnumNote.NoteFromString (Note), PresentationData (instant));
			}
		}

		/// <summary>
		/// First the running edits stop, then the note is added with instant presentation, then the
		/// edit is marked complete, so no edit is left pending.
		/// </summary>
		public override void Skip ()
		{
			notebook.StopEdits ();
			RunNoteAction (instant: true);
			notebook.EditCompleted ();
		}

		/// <summary>
		/// A hidden task is always forced to be instant. Example: bShow false with showPopup true
		/// gives ShowPopup true and KeepOpen false. ChangingMoreNotes also needs bShow and
		/// bKeepOpen.
		/// </summary>
		protected Notebook.NotePresentation PresentationData (bool instant = false)
		{
			if(!CanShowEdit()){
				instant = true;
			}
			return new Notebook.NotePresentation () {
				ShowAndWait = bShow,
				ShowPopup = !bShow && showPopup,
				Instant = instant,
				KeepOpen = bShow && bKeepOpen,
				ChangingMoreNotes = bShow && bKeepOpen && bChangingMoreNotes,
				ConversationCharacter = conversationCharacter
			};
		}

		/// <summary>
		/// If no instance exists, an error is logged and notebook stays null.
		/// </summary>
		void SetNotebook ()
		{
			notebook = Notebook.GetInstance ();
			if (notebook == null)
				Debug.LogError ("Unable to retrieve notebook in ActionAddNote");
		}

		override public void Reset (ActionList actionList)
		{
			EditState = NoteEditState.WaitBefore;
			WaitBefore.Reset ();
			WaitAfter.Reset ();
			notebook = null;
			base.Reset (actionList);
		}

		/// <summary>
		/// These are the stages of Run. Reset sets WaitBefore.
		/// </summary>
		protected enum NoteEditState
		{
			WaitBefore,
			Editing,
			WaitAfter,
		}
	}
}
