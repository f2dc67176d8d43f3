/*
 * Runs the in-game notebook menu, which lists clue, contact and task notes on a fixed set of paged
 * buttons and lets the player present a clue to a character or hotspot. Note collections, page and
 * dialog-character state are static, while UI references live on the single component found on the
 * "GameEngine" object and are bound lazily by Initialize. Adding, replacing or removing a note
 * only queues the collection change in OnEditComplete and may start the write-note action list or
 * a popup; the change is applied when EditCompleted is called, which then refreshes the labels.
 * Show and Hide switch the menu, portraits, player movement and click listening, and Update,
 * game-state and save-load events hide, reopen or restore it.
 */
using UnityEngine;
using UnityEngine.UI;
using AC;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using Char = AC.Char;
using Button = AC.Button;
using Action = System.Action;

public class Notebook : MonoBehaviour, ITranslatable
{
	/// <summary>
	/// Looked up by GetTranslationID with the index used by GetTranslatableString.
	/// </summary>
	public TranslationIDs translationIDs;
	//For notes in the notebook
	public enum eNotebookState { eStateIdle, eStateShowAfterCutscene, eStateAdding, eStateRemoving, eStateRowShift, eStateReplacing, eStateNone };
    /// <summary>
    /// Static, so it is shared across instances; eStateShowAfterCutscene makes OnGameStateChanged
    /// reopen the menu on return to Normal play and lets UICancel in Update close it.
    /// </summary>
    private static eNotebookState m_State = eNotebookState.eStateIdle;
	public enum NotebookParticipant
	{
		/// <summary>
		/// The active participant is the Player or NPC wearing the Telvora Character component
		/// </summary>
		TelvoraCharacter,
		/// <summary>
		/// The active participant is an NPC NOT wearing the Telvora Character component
		/// </summary>
		Character
	}

	/// <summary>
	/// The collections are readonly and never rebuilt; Init resets their contents instead.
	/// </summary>
	public static readonly Clues Clues = new Clues();
	public static readonly PhoneNumbers PhoneNumbers = new PhoneNumbers();
	public static readonly Tasks Tasks = new Tasks();
	public static readonly GreyedOutNotes GreyedOutClues = new GreyedOutNotes();
    /// <summary>
    /// Cached by GetInstance; stays null until a "GameEngine" object carrying this component is
    /// found.
    /// </summary>
    private static Notebook NotebookInstance;
    /// <summary>
    /// Null means no page is open. OnSaveLoaded treats a null page as "keep the notebook hidden".
    /// </summary>
    private static eNoteType? currentPage;
	/// <summary>
	/// Only assigned by the CurrentPage setter, so setting the page to null leaves it pointing at
	/// the previous collection.
	/// </summary>
	private static INotes currentNotes;

    /// <summary>
    /// Filled by Initialize from elements named btnNote1, btnNote2, … until a name is missing; its
    /// count is the number of notes per page.
    /// </summary>
    private List<MenuButton> m_lMenuButtons = new List<MenuButton>();
    /// <summary>
    /// OnlyShowActivePage blocks tab switching and turns contact clicks into calls. Show forces it
    /// on for any non-player character. OnlyShowInquiry routes Hide to HideInquiryOnly.
    /// </summary>
    public static bool OnlyShowActivePage, OnlyShowInquiry;
	public static NotebookParticipant Participant;

    private Menu m_NotebookUI;
    private MenuButton m_CloseButton, m_BoundaryCloseButton, m_LeftButton, m_RightButton, m_HotspotInquiryButton;
    private MenuPanel notebookBackground;
    /// <summary>
    /// The character the notebook is open for, which is the player when Show gets no character.
    /// Static, so it outlives the menu and is cleared by Hide, OnDisable and Init.
    /// </summary>
    private static Char m_DialogChar;
    /// <summary>
    /// Written through the DialogCharacterID setter and read by OnSaveLoaded to find the character
    /// to reopen for.
    /// </summary>
    private static int characterIDToLoad = -1;
    [HideInInspector] public Portraits m_Portraits;
    private Menu m_PortraitUI;
    
	/// <summary>
	/// Contact clicks use CallContactActionList only when OnlyShowActivePage is set, otherwise
	/// ExamineContactActionList.
	/// </summary>
	public CallAL CallContactActionList, ExamineContactActionList, ExamineTaskActionList;
	public ActionListAsset WriteNoteActionList, NotePopupActionList;
	public ActionListAsset EndNoteActionList, CancelPopupActionList;
	
	/// <summary>
	/// The button whose text is being written; its title goes to the TextButtonName variable.
	/// </summary>
	[HideInInspector] public MenuButton ChangedNote;

	private Variables notebookVariables;
	private NotebookSizing notebookSizing;
	private NotebookTabs notebookTabs;
	private HotspotInquiryMode hotspotInquiryMode;
	/// <summary>
	/// Character of the last note edit or conversation. ShowLast reopens for it, and GetNoteStates
	/// falls back to it when m_DialogChar is null.
	/// </summary>
	private Char lastChar = null;
	/// <summary>
	/// Supplies the noteInteractions that GetNoteInteraction searches.
	/// </summary>
	private Hotspot activeHotspot = null;
    /// <summary>
    /// Keeps OnMenuElementClick from being added to the event more than once.
    /// </summary>
    private bool isListeningToClicks = false;
    private bool isInInquiryMode = false;
	private bool isDragging = false;

    /// <summary>
    /// When true, Update (in Normal state) or OnDisable calls Add(0, 1, …) once on the runtime
    /// inventory, undoing the Remove(0, 1) done by Show for non-player characters. Hide and
    /// HideInquiryOnly set it.
    /// </summary>
    private bool bAddNotebook = false;

    public static string LoadedLeftPortraitName = null;
    public static string LoadedRightPortraitName = null;

	/// <summary>
	/// Returns null if no GameEngine object or no Notebook component is found. The cache stays null
	/// then, so the next call searches again.
	/// </summary>
	public static Notebook GetInstance ()
	{
		if (NotebookInstance == null)
		{
			GameObject _gameEngine = GameObject.Find ("GameEngine");
			
			if (_gameEngine)
			{
				NotebookInstance = _gameEngine.GetComponent <Notebook>();
			}
		}
		return NotebookInstance;
	}
	
    /// <summary>
    /// The setter also picks currentNotes. A page outside Clue, Contact and Task throws, and null
    /// only clears currentPage.
    /// </summary>
    public static eNoteType? CurrentPage
    {
        get => currentPage;
		set
		{
            currentPage = value;
            if (value.HasValue)
            {
                switch (value.Value)
                {
                    case eNoteType.Clue: currentNotes = Clues; break;
                    case eNoteType.Contact: currentNotes = PhoneNumbers; break;
                    case eNoteType.Task: currentNotes = Tasks; break;
                    default: throw new Exception("Unknown page " + value.Value.ToString());
                }
            }
        }
    }

    /// <summary>
    /// True only while talking to a character other than the player.
    /// </summary>
    public static bool IsInDialog
    {
        get
        {
            return (m_DialogChar != null && !m_DialogChar.IsPlayer);
        }
    }


    /// <summary>
    /// The getter reads the live dialog character's ConstantID, or -1 if there is none. The setter
    /// writes characterIDToLoad instead, so a value that was set does not read back until a load
    /// uses it.
    /// </summary>
    public static int DialogCharacterID
    {
        get
        {
            return m_DialogChar?.GetComponent<ConstantID>()?.constantID ?? -1;
        }
        set => characterIDToLoad = value;
    }


    //Hotspot inquiry
    public static bool IsInInquiryMode 
    {
        get
        {
            return GetInstance().isInInquiryMode;
        }
        set 
        {
            GetInstance().isInInquiryMode = value;
        }
    }

	public static bool IsDraggingNote => GetInstance().isDragging;
	
	//Note writing status
	public bool IsWritingNote => KickStarter.actionListAssetManager.activeLists.Any(x => x.IsFor(WriteNoteActionList));
	public bool IsNoteEditFinished => !IsWritingNote && !KickStarter.actionListAssetManager.activeLists.Any(x => x.IsFor(EndNoteActionList));
	public bool IsPopupRunning => KickStarter.actionListAssetManager.activeLists.Any(x => x.IsFor(NotePopupActionList));
	public static bool WaitingToOpenNotebook => m_State == eNotebookState.eStateShowAfterCutscene;

	/// <summary>
	/// Gates RefreshNoteLabels and the KeepOpenAfter and ChangingMoreNotes flags. It is false with
	/// no page, and the task page counts only when KRSettings.ShowTasks is on.
	/// </summary>
	private static bool CanShowEdit
    {
        get
        {
			if (CurrentPage.HasValue)
			{
				return CurrentPage != eNoteType.Task || KRSettings.ShowTasks;
			}
			return false;
        }
    }

	/// <summary>
	/// Assigning a new callback while one is still pending logs a warning and drops the old one, so
	/// that earlier edit's collection change is never applied.
	/// </summary>
	private Action OnEditComplete
	{
		get => _onEditComplete;
		set
		{
			if (_onEditComplete != null && value != null)
			{
				ACDebug.LogWarning("Notebook EditComplete was never called in last note edit. Ensure that all note changing usages call EditComplete when done!");
            }
			_onEditComplete = value;
		}
	}


	/// <summary>
	/// Counts the notes of whichever collection currentNotes points at; requires currentNotes to be
	/// set.
	/// </summary>
	private int NumNotes => currentNotes.AllCount;
	private int SubPage
	{
        get => currentNotes.SubPage;
		set => currentNotes.SubPage = value;
	}

	/// <summary>
	/// Absolute index of the first note on the current page, e.g. 5 buttons on sub-page 2 start at
	/// note 10.
	/// </summary>
	private int NotesStartIndexOnPage => SubPage * m_lMenuButtons.Count;

	/// <summary>
	/// Runs at SubsystemRegistration to reset the static state before each play session, because
	/// static fields keep their values when the domain is not reloaded.
	/// </summary>
	[UnityEngine.RuntimeInitializeOnLoadMethodAttribute (UnityEngine.RuntimeInitializeLoadType.SubsystemRegistration)]
	static void Init ()
	{
		Clues.Init();
		PhoneNumbers.Init();
		Tasks.Init();

        CurrentPage = null;
		OnlyShowInquiry = false;
		GreyedOutClues.Clear();
		m_DialogChar = null;
        characterIDToLoad = -1;
        m_State = eNotebookState.eStateIdle;

        LoadedLeftPortraitName = null;
        LoadedRightPortraitName = null;
    }
	
	
	public Char GetDialogChar ()
	{
		return m_DialogChar;
	}

	
	/// <summary>
	/// Only sets the flag; the menu is reopened later by OnGameStateChanged.
	/// </summary>
	public void ShowAfterCutscene()
	{
		m_State = eNotebookState.eStateShowAfterCutscene;
	}
	
	
	/// <summary>
	/// Used after a note click so the notebook comes back once the resulting cutscene returns play
	/// to Normal.
	/// </summary>
	public void HideUntilCutsceneFinished()
	{
		m_NotebookUI.TurnOff(true);
		ShowAfterCutscene();
	}

    /// <summary>
    /// Logs and returns true when the note is already in the collection; callers then skip the
    /// edit.
    /// </summary>
    private bool NoteAlreadyAdded<T>(string action, T note, Notes<T> notes) where T : Enum
    {
        if (notes.IsNoteAvailable(note)) 
        {
            Debug.Log(string.Format("{0} {1} {2} but it's already found in notebook?", action, note.GetType().Name, note));
            return true;
        }
		return false;
    }

	private bool NoteHasBeenRemoved<T>(string action, T note, Notes<T> notes) where T : Enum
	{
		if (notes.HasNoteBeenRemoved(note))
		{
			Debug.Log(string.Format("{0} {1} {2} but it has previously been removed.", action, note.GetType().Name, note));
			return true;
		}
		return false;
	}


	
	/// <summary>
	/// Logs and returns true when the note is not in the collection; replace and remove paths then
	/// stop.
	/// </summary>
	private bool NoteIsMissing<T>(string action, T note, Notes<T> notes) where T : Enum
    {
        if (!notes.IsNoteAvailable(note))
		{
			Debug.Log(string.Format("ERROR: {0} {1} {2} but the note hasn't been added to the notebook.", action, note.GetType().Name, note));
			return true;
		}
		return false;
    }

	/// <summary>
	/// Labels are refreshed first. The Add is deferred to EditCompleted, and the row index is
	/// AllCount, the slot after the last note, e.g. 7 existing notes with 5 buttons puts the new
	/// note on sub-page 1, button 2.
	/// </summary>
	private void MakeNoteAvailable<T>(T note, Notes<T> collection, NotePresentation presentation = null) where T : Enum
    {
        RefreshNoteLabels();
        OnEditComplete = () =>
        {
						collection.Add(note);
		};

        CallEditNoteActionList("Add", Utility.GetEnumText(note), collection.AllCount, collection, presentation);
    }

    /// <summary>
    /// Unlike phone numbers and tasks, clues are not checked against the removed list.
    /// </summary>
    public void MakeNoteAvailable(eClue clue, NotePresentation presentation = null)
    {
	    if (NoteAlreadyAdded("Adding", clue, Clues))
	    {
		    return;
	    }

	    MakeNoteAvailable(clue, Clues, presentation);
    }

	public void MakeNoteAvailable(ePhoneNumber number, NotePresentation presentation = null)
	{
		if (NoteAlreadyAdded("Adding", number, PhoneNumbers) || NoteHasBeenRemoved("Adding", number, PhoneNumbers))
		{
			return;
		}

		MakeNoteAvailable(number, PhoneNumbers, presentation);
	}

	/// <summary>
	/// Has no default, so a caller must pass a presentation, which may be null.
	/// </summary>
	public void MakeNoteAvailable(eTask task, NotePresentation presentation)
	{
		if (NoteAlreadyAdded("Adding", task, Tasks) || NoteHasBeenRemoved("Adding", task, Tasks))
		{
			return;
		}

		MakeNoteAvailable(task, Tasks, presentation);
    }

	/// <summary>
	/// Requires the old note to be present and the new one absent. The deferred swap keeps the old
	/// note's position and records it in Removed. The edited row is the old note's index, so the
	/// animation writes over that button.
	/// </summary>
	private void ReplaceNote<T>(T _Old, T _New, Notes<T> collection, NotePresentation presentation = null) where T : Enum
    {
		if (NoteAlreadyAdded("Replacing", _New, collection) || NoteIsMissing("Replacing", _Old, collection))
	    {
		    return;
	    }

		OnEditComplete = () =>
		{
			var indexOfNoteToReplace = collection.All.IndexOf(_Old);
			collection.All[indexOfNoteToReplace] = _New;
			collection.Removed.Add(_Old);
		};

        CallEditNoteActionList("Replace", Utility.GetEnumText(_New), collection.All.IndexOf(_Old), collection, presentation);
    }

    public void ReplaceNote(eClue _Old, eClue _New, NotePresentation presentation = null)
    {
        ReplaceNote(_Old, _New, Clues, presentation);
    }

	public void ReplaceNote(ePhoneNumber _Old, ePhoneNumber _New, NotePresentation presentation = null)
	{
        ReplaceNote(_Old, _New, PhoneNumbers, presentation);
    }

	public void ReplaceNote(eTask _Old, eTask _New, NotePresentation presentation = null)
	{
        ReplaceNote(_Old, _New, Tasks, presentation);
    }

    /// <summary>
    /// The deferred Remove runs at EditCompleted; the action list gets empty text for the row being
    /// cleared.
    /// </summary>
    private void RemoveNote<T>(T note, Notes<T> collection, NotePresentation presentation = null) where T : Enum
	{
		if (NoteIsMissing("Removing", note, collection))
		{
			return;
		}

		OnEditComplete = () =>
		{
			collection.Remove(note);
		};

        CallEditNoteActionList("Remove", "", collection.All.IndexOf(note), collection, presentation);
    }

	public void RemoveNote(eClue clue, NotePresentation presentation = null)
	{
        RemoveNote(clue, Clues, presentation);
    }

	public void RemoveNote(ePhoneNumber number, NotePresentation presentation = null)
    {
        RemoveNote(number, PhoneNumbers, presentation);
    }

    public void RemoveNote(eTask task, NotePresentation presentation)
    {
        RemoveNote(task, Tasks, presentation);
    }

    /// <summary>
    /// The debug paths change the collection at once, with no action list or pending callback, and
    /// refresh labels only if the menu has already been bound.
    /// </summary>
    private void DebugUnlockAllNotes<T>(Notes<T> collection) where T : Enum
    {
		collection.DebugUnlockAll();

		if (m_NotebookUI)
		{
            RefreshNoteLabels();
        }
	}

	public void DebugUnlockAllClues()
	{
		DebugUnlockAllNotes(Clues);
    }

	public void DebugUnlockAllPhoneNumbers()
	{
        DebugUnlockAllNotes(PhoneNumbers);
    }

	public void DebugUnlockAllTasks()
	{
        DebugUnlockAllNotes(Tasks);
    }

    /// <summary>
    /// Adds straight to All, with no duplicate check.
    /// </summary>
    private void DebugMakeNoteAvailable<T>(T note, Notes<T> collection) where T : Enum
    {
        collection.All.Add(note);
		if (m_NotebookUI)
		{
            RefreshNoteLabels();
        }
    }

    public void DebugMakeNoteAvailable(eClue clue)
    {
        DebugMakeNoteAvailable(clue, Clues);
    }

	public void DebugMakeNoteAvailable(ePhoneNumber number)
    {
        DebugMakeNoteAvailable(number, PhoneNumbers);
    }

	public void DebugMakeNoteAvailable(eTask task)
    {
        DebugMakeNoteAvailable(task, Tasks);
    }

    private void DebugRemoveNote<T>(T note, Notes<T> collection) where T : Enum
    {
        collection.Remove(note);
        if (m_NotebookUI)
		{
            RefreshNoteLabels();
        }
    }

    public void DebugRemoveNote(eClue clue)
    {
        DebugRemoveNote(clue, Clues);
    }

	public void DebugRemoveNote(ePhoneNumber number)
    {
        DebugRemoveNote(number, PhoneNumbers);
    }

	public void DebugRemoveNote(eTask task)
    {
        DebugRemoveNote(task, Tasks);
    }

    /// <summary>
    /// RefreshNoteLabels calls Initialize, so the menu is bound even if the notebook was never
    /// opened.
    /// </summary>
    private void RemoveAllNotes<T>(Notes<T> collection) where T : Enum
    {
        collection.Clear();
        RefreshNoteLabels();
    }

    public void RemoveAllClues()
    {
        RemoveAllNotes(Clues);
    }

	public void RemoveAllPhoneNumbers()
    {
        RemoveAllNotes(PhoneNumbers);
    }

	public void RemoveAllTasks()
    {
        RemoveAllNotes(Tasks);
    }

	public bool CheckIfGreyedOut(eClue clue, int constantID)
	{
        return GreyedOutClues.CheckIfGreyedOut(clue, constantID);
    }
	
	/// <summary>
	/// A constant ID of -1 means the current dialog character. Any exception from GreyedOutClues is
	/// caught and logged, and labels are then not refreshed.
	/// </summary>
	public void SetGreyedOut (eClue clue, int _ConstantID, bool _bGreyedState)
	{
		if (_ConstantID == -1)
		{
			_ConstantID = DialogCharacterID;
        }
		
		try
		{
			GreyedOutClues.SetGreyedOut(clue, _ConstantID, _bGreyedState);

            RefreshNoteLabels();
		}
		catch (Exception)
		{
			Debug.LogError("ERROR: No valid constant ID in Notebook::SetGreyedOut()! Unable to set greyed out state for note.");
		}
	}
	
	/// <summary>
	/// Reads the collection's All list directly.
	/// </summary>
	public bool IsNoteAvailable (eClue clue)
	{
		return Clues.All.Contains(clue);
	}
	
	public bool IsNoteAvailable (ePhoneNumber number)
	{
		return PhoneNumbers.All.Contains(number);
	}

	public bool IsNoteAvailable (eTask task)
	{
		return Tasks.All.Contains(task);
	}

	
    //--------------------------------------------------//
    // Static get methods
    //--------------------------------------------------//
    
	public static bool IsNotebookVisible ()
	{
		// True while the menu is bound and enabled, which includes its fade-out; IsNotebookClosing
		// picks that case out.
		Notebook notebook = GetInstance ();
		
		return (notebook.m_NotebookUI != null && notebook.m_NotebookUI.IsEnabled());
	}


	public static bool IsNotebookClosing ()
	{
		Menu menu = GetInstance ().m_NotebookUI;
		return (menu != null && menu.IsEnabled () && menu.IsFadingOut ());
	}
	
	
	/// <summary>
	/// Runs the item's inventory interaction on the Hotspot under the dialog character;
	/// CanInquireInv checks that the character, the item and that hotspot exist.
	/// </summary>
	public void InvInquiry (InvItem item)
	{
		m_DialogChar.GetComponentInChildren <Hotspot> ().RunInventoryInteraction (item.id);
	}
	
	
	public bool CanInquireInv (InvItem item)
	{
		if (m_DialogChar != null && item != null && m_DialogChar.GetComponentInChildren <Hotspot> () != null)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Drops the pending collection change without applying it and ends the write-note list.
	/// </summary>
	public void StopEdits()
	{
		OnEditComplete = null;
        KickStarter.actionListAssetManager.EndAssetList(WriteNoteActionList);
    }
	
	public void EditCompleted()
	{
		//If the method is the null there's nothing to call
		if (OnEditComplete == null)
		{
			return;
		}
		//Call and then Null so that this call can't happen twice or by anything after it in the current frame
		OnEditComplete();
		OnEditComplete = null;
		// After the change is applied, a visible notebook steps back from a page left empty and
		// redraws its labels.
		if (IsNotebookVisible())
		{
			EnsureNotOnEmptyPage();
            RefreshNoteLabels();
        }
    }

	/// <summary>
	/// Steps back one page at most. E.g. 5 buttons, sub-page 1, notes cut from 6 to 5: start 5
	/// &gt;= 5, so sub-page 0. Nothing changes when no notes are left.
	/// </summary>
	private void EnsureNotOnEmptyPage()
	{
		if (currentNotes != null && NotesStartIndexOnPage >= NumNotes && NumNotes > 0)
		{
			--SubPage;
		}
	}

	/// <summary>
	/// A null presentation becomes one with every flag false, so nothing is shown, and the change
	/// waits until some caller runs EditCompleted. With ShowAndWait off, a popup shows only if
	/// ShowPopup is set and Instant is not.
	/// </summary>
	private void CallEditNoteActionList(string action, string newText, int rowIndex, INotes collection, NotePresentation presentation)
    {
		if (presentation == null)
		{
			presentation = new NotePresentation();
        }

        Initialize();

		//Notebook shouldn't be shown but should the note popup?
		if (!presentation.ShowAndWait)
		{
			if (presentation.ShowPopup && !presentation.Instant)
			{
				ShowPopupEdit();
			}
			return; //Nothing else needs doing so end here
        }

		//Otherwise show the notebook
		ShowNotebookEdit(action, newText, rowIndex, collection, presentation);
    }

	private void ShowPopupEdit()
	{
		// Don't display the same popup if it's called twice.
		if (IsPopupRunning)
		{
			return;
		}
		// We'll show the note-specific popup
		NotePopupActionList.Interact();
	}

	/// <summary>
	/// Fills the Variables component read by the write-note action list, then runs that list, or
	/// skips it straight to its end when Instant is set.
	/// </summary>
	private void ShowNotebookEdit (string action, string newText, int rowIndex, INotes collection, NotePresentation presentation)
	{
		lastChar = presentation.ConversationCharacter != null ? presentation.ConversationCharacter : m_DialogChar;
        CurrentPage = collection.GetNoteType();
        var button = GetButton(rowIndex);
        ChangedNote = button;
		// A row past the last note is hidden, so its label is blanked and the new text is written
		// into an empty button.
		if (!button.IsVisible)
		{
			button.label = "";
		}
		notebookVariables.GetVariable("EditAction").TextValue = action;
        notebookVariables.GetVariable("NewText").TextValue = newText;

		// NewTextID is written only for non-empty text, so a Remove leaves the previous ID in
		// place.
		if (!string.IsNullOrEmpty(newText))
		{
            var currentLine = KickStarter.speechManager.GetLine(newText);
            var currentLineID = -1;
            if (currentLine != null)
			{
                currentLineID = currentLine.lineID;
            }
			notebookVariables.GetVariable("NewTextID").IntegerValue = currentLineID;
        }
        notebookVariables.GetVariable("NoteType").IntegerValue = (int)CurrentPage;
		// Staying open or chaining more edits needs a showable page or a known character.
		var canShowAfter = CanShowEdit || lastChar != null;
        notebookVariables.GetVariable("KeepOpenAfter").BooleanValue = canShowAfter && presentation.KeepOpen;
		notebookVariables.GetVariable("ChangingMoreNotes").BooleanValue = canShowAfter && presentation.ChangingMoreNotes;
		notebookVariables.GetVariable("TextButtonName").TextValue = ChangedNote.title;
		notebookVariables.GetVariable("SkipTextAnimation").BooleanValue = presentation.Instant;
        if (presentation.Instant)
        {
            AdvGame.SkipActionListAsset(WriteNoteActionList);
		} else {
            WriteNoteActionList.Interact();
        }
    }

    /// <summary>
    /// Moves to the page holding the row and returns its button. E.g. row 7 with 5 buttons: SubPage
    /// 1, base 5, button 2. For a new note at row 10 of 10, SubPage 2 shows no labels and button 0
    /// is hidden.
    /// </summary>
    private MenuButton GetButton(int rowIndex)
    {
        SubPage = rowIndex / m_lMenuButtons.Count;
        RefreshNoteLabels();
        int buttonRowIndex = m_lMenuButtons.Count * SubPage;
        return m_lMenuButtons[rowIndex - buttonRowIndex];
    }
	

	/// <summary>
	/// Binds the menu only once, guarded by m_NotebookUI. Every path that touches the UI calls it
	/// first, and it passes the menu and buttons on to the sizing, inquiry and tab helpers.
	/// </summary>
	private void Initialize ()
	{
		if (m_NotebookUI)
        {
			return;
        }

		if (WriteNoteActionList == null)
		{
			Debug.LogWarning ("Write note AL reference in Notebook is missing");
		}
		if (EndNoteActionList == null)
		{
			Debug.LogWarning ("End note AL reference in Notebook is missing");
		}
		
		m_NotebookUI = PlayerMenus.GetMenuWithName("Notebook");
		notebookVariables = m_NotebookUI.LoadedRuntimeCanvas.GetComponentInChildren<Variables> ();
		notebookSizing = m_NotebookUI.LoadedRuntimeCanvas.GetComponentInChildren<NotebookSizing> ();
		hotspotInquiryMode = m_NotebookUI.LoadedRuntimeCanvas.GetComponentInChildren<HotspotInquiryMode> ();
		notebookTabs = m_NotebookUI.LoadedRuntimeCanvas.GetComponentInChildren<NotebookTabs> ();

        while (true)
        {
            //Collecting buttons
            var button = m_NotebookUI.GetElementWithName("btnNote" + (m_lMenuButtons.Count + 1)) as MenuButton;
            if (!button) break;
            m_lMenuButtons.Add(button);
        }

		m_PortraitUI = PlayerMenus.GetMenuWithName ("Portraits");

		// Portraits are set up only if a menu named "Portraits" exists; otherwise m_Portraits
		// stays null.
		if (m_PortraitUI)
		{
			m_Portraits = m_PortraitUI.LoadedRuntimeCanvas.GetComponent <Portraits>();
			
			//Init portraits.
			m_Portraits.SetLeftPortrait(KickStarter.player.portraitIcon);
        }

        m_CloseButton = m_NotebookUI.GetElementWithName("btnNoteClose") as MenuButton;
        m_BoundaryCloseButton = m_NotebookUI.GetElementWithName("btnBoundaryClose") as MenuButton;
        m_LeftButton = m_NotebookUI.GetElementWithName("btnNoteLeft") as MenuButton;
        m_RightButton = m_NotebookUI.GetElementWithName("btnNoteRight") as MenuButton;
        m_HotspotInquiryButton = m_NotebookUI.GetElementWithName("HotspotInquiry") as MenuButton;
		notebookBackground = m_NotebookUI.GetElementWithName("NotebookBackground") as MenuPanel;
		
		notebookSizing.SetConnections(m_NotebookUI, m_LeftButton, m_RightButton, m_CloseButton);
		hotspotInquiryMode.SetConnections(m_Portraits, this, m_NotebookUI);
		notebookTabs.SetConnections(m_NotebookUI);
	}
	
	
	/// <summary>
	/// Clears expressions before taking portraits. The right portrait is set only when there is a
	/// dialog character, and it is enabled only for a non-player one.
	/// </summary>
	public void DisplayPortraits()
	{
		// Don't go in if either menu couldn't be found.
		if (!m_PortraitUI || !m_Portraits)
		{
			return;
		}

		if (m_DialogChar != null)
		{
			m_DialogChar.ClearExpression();
			m_Portraits.SetRightPortrait(m_DialogChar.GetPortrait());
		}

		KickStarter.player.ClearExpression();
		m_Portraits.SetLeftPortrait(KickStarter.player.GetPortrait());
		m_PortraitUI.TurnOn(true);
		m_Portraits.StopAllCoroutines();
		m_Portraits.LeftPortraitEnabled = true;
		if (m_DialogChar != null && !m_DialogChar.IsPlayer)
			m_Portraits.RightPortraitEnabled = true;
    }
        
	
	/// <summary>
	/// Builds labels for the current sub-page only. If the start index is past the note count,
	/// SubPage is pulled back: e.g. 5 per page, 3 notes, sub-page 2 gives min(2, 0) = 0. 12 notes
	/// on sub-page 2 gives 2 labels.
	/// </summary>
	private NoteLabels[] GetPageNotes()
	{
		int notesPerPage = m_lMenuButtons.Count;

		// Sometimes one or more notes in one page disappear leaving this page empty while it's not the last page yet. This is a simple fix to that.
		if (NotesStartIndexOnPage > NumNotes)
        {
			SubPage = Mathf.Min(NotesStartIndexOnPage/notesPerPage, NumNotes/ notesPerPage);
		}
		var labelCount = Mathf.Min(notesPerPage, NumNotes - NotesStartIndexOnPage);
        var pageNotes = new NoteLabels[labelCount];
        var noteStates = GetNoteStates();
        var noteEnums = currentNotes.GetAll();
        for (int buttonIndex = 0; buttonIndex < labelCount; buttonIndex++)
        {
            var enumIndex = buttonIndex + NotesStartIndexOnPage;
            var newItem = noteEnums[enumIndex];
            var noteID = Convert.ToInt32(newItem);
            // The greyed flag is read by note ID (the enum value); the empty states array from
            // GetNoteStates leaves every label ungreyed.
            var isGreyedOut = enumIndex < noteStates.Length && noteStates[noteID];
            pageNotes[buttonIndex % notesPerPage] = new NoteLabels(noteID, Utility.GetEnumText(newItem), isGreyedOut);
        }
        return pageNotes;
    }

    /// <summary>
    /// Does nothing unless the page can be shown. Buttons past the page's notes are hidden with
    /// noteID -1. Colors are rebuilt from normalColor on every call, greyedOutColor is used for
    /// greyed notes, and the disabled color copies the normal one.
    /// </summary>
    private void RefreshNoteLabels()
    {
        if (!CanShowEdit)
        {
			return;
        }
        Initialize();

        var pageNotes = GetPageNotes();		
		for (var buttonIndex = 0; buttonIndex < m_lMenuButtons.Count; buttonIndex++)
		{
			var button = m_lMenuButtons[buttonIndex];
            var noteButton = button.uiButton as NotebookButton;
            var colors = new ColorBlock()
            {
                highlightedColor = noteButton.colors.highlightedColor,
                pressedColor = noteButton.colors.pressedColor,
                selectedColor = noteButton.colors.selectedColor,
                normalColor = normalColor,
                colorMultiplier = 1
            };
			if (buttonIndex < pageNotes.Length)
			{
				button.IsVisible = true;
				button.label = pageNotes[buttonIndex].Text;
				if (pageNotes[buttonIndex].IsGreyedOut)
				{
					colors.normalColor = greyedOutColor;
                }
				// The line ID is looked up by the label text, or -1 if the speech manager has no
				// such line.
				var speechLine = KickStarter.speechManager.GetLine(button.label);
                button.lineID = speechLine != null ? speechLine.lineID : -1;
                noteButton.noteID = pageNotes[buttonIndex].NoteID;
			}
			else
			{
				button.IsVisible = false;
                noteButton.noteID = -1;
            }
            colors.disabledColor = colors.normalColor;
            noteButton.colors = colors;
        }
		
		// In inquiry mode the paging buttons keep their current visibility.
		if (!IsInInquiryMode)
		{
            UpdatePagingButtonVisibility();
		}

		notebookTabs.UpdateTabsVisibility(CurrentPage.Value, OnlyShowActivePage);

		notebookSizing.RefreshUISize();
	}

	/// <summary>
	/// E.g. 5 buttons and 12 notes: sub-page 1 shows Right because 10 &lt; 12, sub-page 2 hides it
	/// because 15 &gt;= 12. forceHide hides both.
	/// </summary>
	public void UpdatePagingButtonVisibility(bool forceHide = false)
	{
        m_LeftButton.IsVisible = !forceHide && SubPage > 0;
        m_RightButton.IsVisible = !forceHide && (SubPage + 1) * m_lMenuButtons.Count < NumNotes;
	}

	/// <summary>
	/// Gets an empty array if there's no clue page active or no char found. 
	/// </summary>
	/// <returns></returns>
	private bool[] GetNoteStates()
	{
		// Greying applies only to the clue page, for the dialog character or else lastChar, and
		// only if that character has a TelvoraChar without NoGreyedOutNotes.
		if (CurrentPage != eNoteType.Clue)
			return Array.Empty<bool>();
        TelvoraChar c = null;
		if (m_DialogChar != null)
        {
            c = m_DialogChar.GetComponent<TelvoraChar>();
        } 
		else if (lastChar != null)
		{
			c = lastChar.GetComponent<TelvoraChar>();
        }
		if (c == null || c.NoGreyedOutNotes)
			return Array.Empty<bool>();
		return GreyedOutClues.GetNoteStates(c, Array.Empty<bool>());
    }
	
	#region Public methods
	
	/// <summary>
	/// With no last character it opens the clue page for the player without a page restriction.
	/// </summary>
	public void ShowLast ()
	{
		if (lastChar == null)
		{
			Show(eNoteType.Clue, KickStarter.player);
		}
		else
		{
			Show(eNoteType.Clue, lastChar, OnlyShowActivePage);
		}
	}
	
	
	/// <summary>
	/// Sets activeHotspot only for a plain Char. If neither a TelvoraChar nor a Char is in the
	/// parents, Participant keeps its previous value. OnlyShowActivePage is left as it was.
	/// </summary>
	public void Show (Hotspot hotspot)
	{
		TelvoraChar _character = hotspot.GetComponentInParent <TelvoraChar> ();
		m_DialogChar = hotspot.GetComponentInParent <Char>();
		CurrentPage = eNoteType.Clue;

		if (_character != null)
		{
			Participant = NotebookParticipant.TelvoraCharacter;
		}
        else if (m_DialogChar != null)
        {
            this.activeHotspot = hotspot;
            Participant = NotebookParticipant.Character;
        }
 
        Show();
    }
	

	public void Show (eNoteType page, Char dialogChar, bool onlyShowActivePage = false)
	{
		// A null character counts as a TelvoraCharacter participant and is then replaced by the
		// player.
		Participant = dialogChar == null || dialogChar.GetComponent<TelvoraChar>() ? NotebookParticipant.TelvoraCharacter : NotebookParticipant.Character;
        m_DialogChar = dialogChar != null ? dialogChar : KickStarter.player;
		activeHotspot = m_DialogChar.GetComponentInChildren<Hotspot>();
		OnlyShowActivePage = onlyShowActivePage || m_DialogChar != KickStarter.player;
        CurrentPage = page;

		Show ();
	}
	
	
	private void Show()
	{
		// Takes the notebook out of the inventory while talking to someone else; Hide re-adds it
		// through bAddNotebook.
		if (m_DialogChar != null && m_DialogChar != KickStarter.player)
        {
			//Remove the notebook so it's not accessable in the inventory
            KickStarter.runtimeInventory.Remove (0, 1);
            bAddNotebook = false;
        }

		// Stop player moving if walk-to-talk is active
		if (KickStarter.player.IsMovingAlongPath ())
		{
			KickStarter.playerInteraction.StopMovingToHotspot ();
		}
		
		Initialize ();

		// The clue page resets to sub-page 0 only on a fresh open, so a running write or an
		// already open menu keeps its position.
		if (!IsWritingNote && !m_NotebookUI.IsOn() && m_DialogChar != KickStarter.player)
		{
			Clues.SubPage = 0;
        }
        
        RefreshNoteLabels();
		
		if (m_DialogChar != null && m_DialogChar != KickStarter.player)
		{
			var _tempIcon = new CursorIconBase();
			_tempIcon.Copy(m_DialogChar.portraitIcon);
			m_Portraits.SetRightPortrait(_tempIcon);

			if (!m_DialogChar.IsPlayer && !IsInInquiryMode)
			{
				DisplayPortraits();
			}

			TelvoraChar _character = m_DialogChar.GetComponent <TelvoraChar> ();
			
			// The inquiry button shows only for characters with a TelvoraChar that allows hotspot
			// inquiries.
			if (_character && !_character.NoHotspotInquiries)
			{
				m_HotspotInquiryButton.Show ();
			}
			else
			{
				m_HotspotInquiryButton.Hide ();
			}
		}
		else
		{
			m_HotspotInquiryButton.Hide ();
        }
        
        KickStarter.stateHandler.SetMovementSystem (false);
		hotspotInquiryMode.SetModeInstant ();
		m_NotebookUI.TurnOn ();

		notebookBackground.panel.enabled = true;

		SubscribeToInputEvents();

		ToggleInv.OnNotebookDialogStart ();
		notebookSizing.RefreshUISize ();
	}

	
	/// <summary>
	/// Opens only the inquiry view: the background panel is hidden, inquiry mode is toggled on
	/// instantly and both paging buttons are forced hidden. The page and labels are not refreshed.
	/// </summary>
	public void ShowInquiryOnly (Char _Char)
	{
		OnlyShowInquiry = true;
		Initialize ();

        m_DialogChar = _Char;
        m_HotspotInquiryButton.Show ();

		KickStarter.stateHandler.SetMovementSystem (false);
		m_NotebookUI.TurnOn ();

		notebookBackground.panel.enabled = false;

		SubscribeToInputEvents ();
		ToggleInquiryMode (true);

		UpdatePagingButtonVisibility(true);
	}
	
	
	/// <summary>
	/// Does nothing if the menu was never bound. Visibility is read before TurnOff, so turning
	/// portraits and subtitles off happens only when the menu was already hidden, e.g. while
	/// waiting for a cutscene to end.
	/// </summary>
	public void Hide (bool _bRunAL = true)
	{
		if (m_NotebookUI == null)
		{
			return;
		}
		if (OnlyShowInquiry)
		{
			HideInquiryOnly (_bRunAL);
			return;
		}

		activeHotspot = null;

		UnsubscribeFromInputEvents ();

		bool _turnPortraitsOff = !IsNotebookVisible ();

		m_NotebookUI.TurnOff (!_turnPortraitsOff);

        IsInInquiryMode = false;
		hotspotInquiryMode.SetModeInstant ();

		m_Portraits.HidePortraits (_turnPortraitsOff);
        
		if (_turnPortraitsOff)
		{
			PlayerMenus.GetMenuWithName ("Subtitles").ForceOff ();
		}

		KickStarter.stateHandler.SetMovementSystem (true);
		ToggleInv.OnNotebookDialogEnd ();

		// Must run before m_DialogChar is cleared, because RunNotebookEndAL reads it.
		RunNotebookEndAL(_bRunAL);

		m_DialogChar = null;
		lastChar = null;
		
		m_State = eNotebookState.eStateIdle;
		bAddNotebook = true;
	}
	
	
	/// <summary>
	/// Same teardown as Hide without touching portraits, subtitles or ToggleInv, and it also clears
	/// OnlyShowInquiry.
	/// </summary>
	public void HideInquiryOnly (bool _bRunAL = true)
	{
		UnsubscribeFromInputEvents ();

		m_NotebookUI.TurnOff ();

        IsInInquiryMode = false;
		hotspotInquiryMode.SetModeInstant ();

		KickStarter.stateHandler.SetMovementSystem (true);

		RunNotebookEndAL (_bRunAL);

		m_DialogChar = null;
		lastChar = null;
		
		m_State = eNotebookState.eStateIdle;
		bAddNotebook = true;
		OnlyShowInquiry = false;
	}

	
	/// <summary>
	/// Needs a dialog character with a TelvoraChar. If both the notebook-end list and the cutscene
	/// are set, both run.
	/// </summary>
	private static void RunNotebookEndAL (bool _bRunAL)
	{
		if (!m_DialogChar || !_bRunAL)
		{
			return;
        }

        TelvoraChar character = m_DialogChar.GetComponent<TelvoraChar>();
		if (!character)
        {
			return;
        }

		if (character.m_NotebookEnd)
		{
			character.m_NotebookEnd.Interact ();
		}
		if (character.m_NotebookEndCutscene)
		{
			character.m_NotebookEndCutscene.Interact ();
		}
	}
	
	#endregion

	
	#region Unity_Methods
	
	/// <summary>
	/// Acts only in Normal play. UICancel closes a visible or waiting notebook unless a controller
	/// has an inventory item selected. A pending re-add of the notebook item runs once.
	/// </summary>
	public void Update()
	{
		if (KickStarter.stateHandler.gameState == GameState.Normal)
		{
			if (KickStarter.playerInput.InputGetButtonDown("UICancel", false) && !KickStarter.runtimeInventory.HasControllerSelectedInventory && (IsNotebookVisible() || WaitingToOpenNotebook))
			{
				Hide();
			}
			
			if (bAddNotebook)
			{
				bAddNotebook = false;
                KickStarter.runtimeInventory.Add(0, 1, false, -1, true);
			}
		}
	}
	
	#endregion
	
	
	#region Private_Methods

	/// <summary>
	/// Handles clicks from this menu only. A note button's slot becomes an absolute note index,
	/// e.g. button 2 on sub-page 1 with 5 buttons is note 7; other buttons handle tabs, paging,
	/// closing and inquiry.
	/// </summary>
	private void OnMenuElementClick (Menu menu, MenuElement menuElement, int slot, int buttonPressed)
	{
		if (menu != m_NotebookUI)
        {
			return;
        }

		//Check if it's one of the buttons we're interested in
		MenuButton button = menuElement as MenuButton;
		if (button == null)
        {
			return;
        }

		int buttonRowIndex = m_lMenuButtons.IndexOf(button);
		
		//A note button
		if (buttonRowIndex != -1)
		{
            buttonRowIndex += NotesStartIndexOnPage;
            if (CurrentPage == eNoteType.Clue)
            {
                eClue clue = Clues.All[buttonRowIndex];

                switch (Participant)
                {
					case NotebookParticipant.TelvoraCharacter:
                        RunTelvoraCharacterInteraction(clue);
                        break;
                    case NotebookParticipant.Character:
                        HandleCharacterInteraction(clue);
                        break;
                }
            }
            else if (CurrentPage == eNoteType.Contact && CallContactActionList && OnlyShowActivePage)
            {
                CallContactActionList.SetParameter(0, PhoneNumbers.All[buttonRowIndex].ToString());
                CallContactActionList.Call("Calling phone number");
			}
			else if (CurrentPage == eNoteType.Contact)
			{
				ExamineContactActionList.SetParameter(0, PhoneNumbers.All[buttonRowIndex].ToString());
                ExamineContactActionList.Call("Examining phone number");
            }
			else if (CurrentPage == eNoteType.Task)
			{
				ExamineTaskActionList.SetParameter(0, Tasks.All[buttonRowIndex].ToString());
				ExamineTaskActionList.Call("Examining task");
            }

			// Every note click hides the menu, and OnGameStateChanged reopens it when play returns
			// to Normal.
			HideUntilCutsceneFinished ();
		}
		//Not a note button
		else
		{
			// Tabs cannot be changed while only the active page is shown.
			if (notebookTabs.IsTabButton(button) && !OnlyShowActivePage)
			{
				notebookTabs.ChangeTab(button);
			}
			else if (button == m_LeftButton)
			{
				NavigateLeft();
			}
			else if (button == m_RightButton)
			{
				NavigateRight();
			}
			else if (button == m_CloseButton || button == m_BoundaryCloseButton)
			{
				Hide();
			}
			else if (button == m_HotspotInquiryButton)
			{
				if (OnlyShowInquiry)
				{
					Hide();
                } else {
                    ToggleInquiryMode();
                }
			}
		}
    }

	public void ToggleInquiryMode (bool instant = false)
	{
		hotspotInquiryMode.ToggleMode ();
		if (instant)
		{
			hotspotInquiryMode.SetModeInstant ();
		}
	}


	public void SetPage(eNoteType page)
	{
		CurrentPage = page;
		RefreshNoteLabels();
    }

	/// <summary>
	/// Uses the player's TelvoraChar when there is no dialog character. The inquiry list, given the
	/// clue name as string parameter 0, takes priority over the cutscene, which gets the name only
	/// if parameter 0 is a string. The clue is then greyed for this character unless it opts out.
	/// </summary>
	private void RunTelvoraCharacterInteraction (eClue clue)
	{
        TelvoraChar character;
        if (m_DialogChar)
        {
            character = m_DialogChar.GetComponent<TelvoraChar>();
		} else {
            character = KickStarter.player.GetComponent<TelvoraChar> ();
        }

        if (character.m_NotebookInquiry)
		{
			character.m_NotebookInquiry.Interact (0, clue.ToString());
		}
		else if (character.m_NotebookInquiryCutscene)
        {
			ActionParameter parameter = character.m_NotebookInquiryCutscene.GetParameter (0);
			if (parameter != null && parameter.parameterType == ParameterType.String)
			{
				parameter.stringValue = clue.ToString ();
			}

			character.m_NotebookInquiryCutscene.Interact ();
        }

		if (!character.NoGreyedOutNotes)
		{
			SetGreyedOut (clue, DialogCharacterID, true);
		}
	}
	
	
	private void HandleCharacterInteraction(eClue clue)
	{
		// Runs as a coroutine on this component because a walk to a marker may have to be waited
		// for.
		StartCoroutine(HandleCharacterInteractionRoutine(clue));
	}

	/// <summary>
	/// Checks if a note interaction is available and performs it or, if not, checks the unhandled AL on the character
	/// </summary>
	private IEnumerator HandleCharacterInteractionRoutine(eClue clue)
	{
		// Searches activeHotspot, which Show set for this character.
		var buttonToHandleClicking = GetNoteInteraction(clue);
		if (buttonToHandleClicking != null)
		{
			yield return RunHotspotInteraction(buttonToHandleClicking); ;
		}
		else if (KickStarter.runtimeInventory.unhandledNoteOnCharacter != null)
        {
            AdvGame.RunActionListAsset(KickStarter.runtimeInventory.unhandledNoteOnCharacter);
        }
    }


	/// <summary>
	/// Checks if a note interaction is available and performs it or, if not, checks the unhandled AL on the hotspot
	/// </summary>
	public void HandleHotspotInteraction(Hotspot hotspot, eClue clue)
	{
		// activeHotspot must be set before the routine starts, because GetNoteInteraction reads
		// it.
		activeHotspot = hotspot;
		StartCoroutine(HandleHotspotInteractionRoutine(clue));
    }

	private IEnumerator HandleHotspotInteractionRoutine(eClue clue)
	{
        var buttonToHandleClicking = GetNoteInteraction(clue);
		if (buttonToHandleClicking != null)
		{
			//Do a hotspot interaction on the clicked button
			yield return RunHotspotInteraction(buttonToHandleClicking);
		}
		else if (KickStarter.runtimeInventory.unhandledNoteOnHotspot != null)
		{
			//Run the hotspot's unhandled note interaction
			AdvGame.RunActionListAsset(KickStarter.runtimeInventory.unhandledNoteOnHotspot);
        }
	}

	/// <summary>
	/// The cutscene covers only the walk to the marker; it ends before the interaction starts. The
	/// interaction list is used before the asset file.
	/// </summary>
	private IEnumerator RunHotspotInteraction(Button noteInteraction)
	{
		// Make sure cutscene is on for blocking-interactions
		if (noteInteraction.isBlocking)
		{
			KickStarter.stateHandler.StartCutscene();
		}

		// Use the setting of the note's interaction to know if the player needs to walk over
		if (noteInteraction.playerAction == PlayerAction.WalkToMarker)
			yield return PlayerInteraction.WalkToMarker(activeHotspot, noteInteraction, false, false);
        
		if (noteInteraction.isBlocking)
		{
			KickStarter.stateHandler.EndCutscene ();
		}

		// The interaction can either be for display of its own, or it can link to an actionlist-asset called "interaction".
		if (noteInteraction.interaction != null)
			noteInteraction.interaction.Interact();
		else if (noteInteraction.assetFile != null)
			noteInteraction.assetFile.Interact();
    }


	/// <summary>
	/// Matches the clue's enum name against each interaction's noteName and returns null if none
	/// matches.
	/// </summary>
	private Button GetNoteInteraction(eClue clue)
	{
		var noteName = Enum.GetName(clue.GetType(), clue);
		return activeHotspot.noteInteractions.FirstOrDefault(x => x.noteName == noteName);
    }

	// Reset hover image
	private void EndNavigate()
	{
        // Clears the menu's last selection and lets the menu system pick the first selectable
        // element again; the page-turn sound plays only when the scene has a default sound source.
        m_NotebookUI.ResetLastSelected();
        KickStarter.playerMenus.FindFirstSelectedElement();

		// Play the click sound from the scene settings if it's available
        if (KickStarter.sceneSettings.defaultSound != null)
		{
			KickStarter.sceneSettings.defaultSound.ChangeRelativeVolume(1.0f);
			KickStarter.sceneSettings.PlayDefaultSound(scrollClip, false);
		}
	}

	/// <summary>
	/// Does nothing on the first page. After the redraw it clears the hover state of the opposite
	/// paging button.
	/// </summary>
	private void NavigateLeft()
	{
		// No more notes on previous pages
		if (SubPage <= 0)
		{
			return;
		}
		
		// Go to previous chunk of notes
		--SubPage;
		
		RefreshNoteLabels();
        (m_RightButton.uiButton as CustomButton).OnPointerExit(null);

        EndNavigate();
    }

	/// <summary>
	/// Does nothing when the next page would start at or past the note count.
	/// </summary>
	private void NavigateRight()
	{
		// No more notes on following pages
		if ((SubPage + 1) * m_lMenuButtons.Count >= NumNotes)
		{
			return;
		}
		
		// Go to next chunk of notes
		++SubPage;
		
		RefreshNoteLabels();
        (m_LeftButton.uiButton as CustomButton).OnPointerExit(null);

        EndNavigate();
    }

	/// <summary>
	/// OnDisable removes each of these handlers again.
	/// </summary>
	private void OnEnable()
	{
        EventManager eventManager = KickStarter.eventManager;
        eventManager.OnFinishLoading += OnSaveLoaded;
		eventManager.OnChangeLanguage += OnLanguageChanged;
		eventManager.OnEnterGameState += OnGameStateChanged;
		eventManager.OnBeforeChangeScene += OnBeforeChangeScene;
        RewiredInputListener.InputMethodChanged += OnInputChanged;
    }

    /// <summary>
    /// Also drops click listening, clears the dialog character and page, and carries out a pending
    /// re-add of the notebook item.
    /// </summary>
    private void OnDisable()
	{
        RewiredInputListener.InputMethodChanged -= OnInputChanged;
        
		UnsubscribeFromInputEvents();

		if (KickStarter.eventManager)
        {
            var eventManager = KickStarter.eventManager;
			eventManager.OnFinishLoading -= OnSaveLoaded;
			eventManager.OnChangeLanguage -= OnLanguageChanged;
			eventManager.OnEnterGameState -= OnGameStateChanged;
			eventManager.OnBeforeChangeScene -= OnBeforeChangeScene;
		}

		m_DialogChar = null;
        CurrentPage = null;

        m_State = eNotebookState.eStateIdle;
		if (bAddNotebook)
		{
			bAddNotebook = false;
            KickStarter.runtimeInventory.Add(0, 1, false, -1, true);
        }
    }

	/// <summary>
	/// IsDraggingNote reports this flag; raycasts on every note button's Mask are off while
	/// dragging.
	/// </summary>
	public void DragStarted()
	{
		isDragging = true;
		SetButtonRaycastTarget(false);
    }

    public void DragEnded()
	{
		isDragging = false;
		SetButtonRaycastTarget(true);
    }

    private void SetButtonRaycastTarget(bool enableRaycastTarget)
    {
        foreach (var button in m_lMenuButtons)
        {
            (button.uiButton as NotebookButton).Mask.raycastTarget = enableRaycastTarget;
		}
    }

    /// <summary>
    /// Labels are redrawn only while the notebook is visible.
    /// </summary>
    private void OnInputChanged(InputMethod newMethod) {
        if (IsNotebookVisible()) RefreshNoteLabels();
    } 

	private void SubscribeToInputEvents()
	{
		if (!isListeningToClicks)
		{
			KickStarter.eventManager.OnMenuElementClick += OnMenuElementClick;
			isListeningToClicks = true;
        }
	}

	private void UnsubscribeFromInputEvents()
	{
		if (isListeningToClicks)
		{
			if (KickStarter.eventManager)
			{
				KickStarter.eventManager.OnMenuElementClick -= OnMenuElementClick;
			}
			isListeningToClicks = false;
		}
	}

	/// <summary>
	/// Only a return to Normal play matters. It reopens a notebook hidden by
	/// HideUntilCutsceneFinished and shows portraits for a non-player character outside inquiry
	/// mode.
	/// </summary>
	private void OnGameStateChanged(GameState gamestate)
	{
		if (gamestate != GameState.Normal)
		{
			return;
		}
		
		if (m_State == eNotebookState.eStateShowAfterCutscene)
		{
			m_NotebookUI.TurnOn ();
			m_State = eNotebookState.eStateIdle;
			
			RefreshNoteLabels ();
			
			if (m_DialogChar && !m_DialogChar.IsPlayer && !IsInInquiryMode)
			{
				DisplayPortraits ();
			}
		}
	}

	// Cancels any pop-up when switching to a new room
	private void OnBeforeChangeScene()
    {
        // Skipping runs the cancel list through to its end at once.
        AdvGame.SkipActionListAsset(CancelPopupActionList);
    }

	/// <summary>
	/// Resets the note popups. With no saved page and no inquiry, it binds and hides the notebook
	/// without its end lists and cancels the pending item re-add. Otherwise it reopens for the
	/// character saved in characterIDToLoad; if none is found, Show falls back to the player.
	/// </summary>
	private void OnSaveLoaded ()
	{
        PlayerMenus.GetElementWithName("InGame", "NoteTextFirstPopup").Hide(0f);
        PlayerMenus.GetElementWithName("InGame", "NotePopup").Show(0f);
        
		if (CurrentPage == null && !OnlyShowInquiry && !IsInInquiryMode)
		{
			Initialize ();
			Hide (false);
			bAddNotebook = false;
            return;
		}
        
        lastChar = null;

		Initialize ();
        Char character = ConstantID.GetComponent<Char>(characterIDToLoad);
		if (OnlyShowInquiry)
		{
            // Cleared first so that the toggle inside ShowInquiryOnly ends in inquiry mode.
            IsInInquiryMode = false;
            ShowInquiryOnly (character);
		}
		else
		{
            Show(CurrentPage.Value, character, OnlyShowActivePage);

			hotspotInquiryMode.SetModeInstant ();

			if (character != null && character != KickStarter.player && !IsInInquiryMode)
			{
				SetLoadedPortraits (character);
			}
		}
	}

	public void Reset()
	{
        CurrentPage = null;
        // Goes through the setter, so it resets characterIDToLoad and leaves m_DialogChar as it
        // is.
        DialogCharacterID = -1;
        activeHotspot = null;
		OnlyShowActivePage = false;
		OnlyShowInquiry = false;
	}

	private void OnLanguageChanged (int language)
	{
		Initialize ();
		notebookSizing.RefreshUISize ();
	}


	/// <summary>
	/// Uses the static portrait names. With no right name, only the player's portrait is shown.
	/// </summary>
	private void SetLoadedPortraits (Char _character)
	{
		string _leftPortraitName = LoadedLeftPortraitName;
		string _rightPortraitName = LoadedRightPortraitName;

		if (!string.IsNullOrEmpty (_rightPortraitName))
        {
            CursorIconBase _tempLeftIcon = KickStarter.player.GetPortraitIcon(_leftPortraitName);
            CursorIconBase _tempRightIcon = _character.GetPortraitIcon(_rightPortraitName);
			m_Portraits.ShowPortraits (_tempLeftIcon, _tempRightIcon);
		}
		else
        {
            CursorIconBase _tempIcon = KickStarter.player.GetPortraitIcon(_leftPortraitName);
			m_Portraits.ShowPortraits (_tempIcon, null);
		}
	}

	#endregion

	/// <summary>
	/// The index covers clues, then phone numbers, then tasks. E.g. TOTAL_NUM_CLUES + 2 gives
	/// ePhoneNumber value 2, and TOTAL_NUM_CLUES + TOTAL_NUM_NUMBERS gives task 0.
	/// </summary>
	public string GetTranslatableString(int index)
	{
		if (index >= (int)eClue.TOTAL_NUM_CLUES + (int)ePhoneNumber.TOTAL_NUM_NUMBERS)
		{
			return Utility.GetEnumText((eTask)(index - (int)eClue.TOTAL_NUM_CLUES - (int)ePhoneNumber.TOTAL_NUM_NUMBERS));
		} 
		else if (index >= (int)eClue.TOTAL_NUM_CLUES)
		{
			return Utility.GetEnumText((ePhoneNumber)(index - (int)eClue.TOTAL_NUM_CLUES));
		}
		else
		{
			return Utility.GetEnumText((eClue)index);
		}
    }


	public int GetTranslationID(int index)
	{
		return translationIDs.GetTranslation(in index);
	}

	#region Subclasses

	/// <summary>
	/// Label data for one note button: the note's enum value, its text and its greyed state.
	/// </summary>
	private struct NoteLabels
	{
		public int NoteID;
		public string Text;
		public bool IsGreyedOut;

		public NoteLabels(int noteID, string text, bool isGreyedOut)
		{
			NoteID = noteID;
			Text = text;
			IsGreyedOut = isGreyedOut;
		}
	}

	/// <summary>
	/// Every flag defaults to false, which shows nothing and leaves the queued change for a later
	/// EditCompleted call.
	/// </summary>
	public class NotePresentation
	{
		public bool ShowAndWait;
		public bool ShowPopup;
		public bool Instant;
		public bool KeepOpen;
		public bool ChangingMoreNotes;
		/// <summary> Both this and a lastChar can be null in case the player hasn't interacted with anything, and the note update is scripted or just plain first. </summary>
		public Char ConversationCharacter;
	}

	#endregion

	/// <summary>
	/// Normal and greyed colors used by RefreshNoteLabels; scrollClip is played by EndNavigate on
	/// page turns.
	/// </summary>
	public Color normalColor, greyedOutColor;
	public AudioClip scrollClip;

    /// <summary>
    /// Backing field for OnEditComplete; holds the queued collection change of the current edit.
    /// </summary>
    private Action _onEditComplete;
}
