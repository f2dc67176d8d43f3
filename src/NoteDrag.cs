/*
 * Handles dragging a notebook entry onto a scene hotspot, with NotebookButton forwarding begin,
 * drag and end events here. Beginning a drag shows a floating copy of the note, slides the
 * notebook out, blocks menu clicks and locks the hotspot menu. Dropping on a hotspot passes the
 * note ID to Notebook as a clue and keeps the notebook hidden until the next cutscene ends;
 * dropping anywhere else slides it back. Leaving any game state mid-drag cancels the drag and
 * restores the same flags.
 */
using AC;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NoteDrag : MonoBehaviour
{
	public List<Image> ToDisableOnDrag = new List<Image>();

	public RectTransform DragNote;

	public Text HotspotText;

	public Text NoteText;

	public Image Separator;

	public AnimatedRectTransformMove NotebookSlider;

	public AudioSource TearSound;

	private CanvasFader noteFader;

	private NotebookButton noteBeingDragged;

	private AC.Menu hotspotMenu;

	private AC.Menu notebookMenu;

	private Vector2 cursorOffset;

	private bool waitingForCutsceneToFinish;

    /// <summary>
    /// Null when the dragged button's target graphic is not a Text.
    /// </summary>
    private string DraggedNoteText => (noteBeingDragged.targetGraphic as Text)?.text;

    public void OnEnable()
	{
		hotspotMenu = PlayerMenus.GetMenuWithName("Hotspot_MUSTBELAST");
		notebookMenu = PlayerMenus.GetMenuWithName("Notebook");
		noteFader = DragNote.GetComponent<CanvasFader>();
		// OnDrag subtracts this offset so the CursorPoint child, not the note's pivot, sits under
		// the cursor.
		cursorOffset = DragNote.Find("CursorPoint").GetComponent<RectTransform>().anchoredPosition;
		KickStarter.eventManager.OnExitGameState += OnStateChanged;
	}

	public void OnDisable()
	{
		KickStarter.eventManager.OnExitGameState -= OnStateChanged;
		// Once disabled, OnStateChanged can no longer bring the notebook back, so it is put back
		// at once here.
		if (waitingForCutsceneToFinish)
		{
			NotebookSlider.MoveInInstant();
			waitingForCutsceneToFinish = false;
		}
	}

	private void OnStateChanged(GameState oldState)
	{
		// The notebook returns only when a cutscene is exited and the Notebook menu is still
		// enabled.
		if (waitingForCutsceneToFinish && oldState == GameState.Cutscene && PlayerMenus.GetMenuWithName("Notebook").IsEnabled())
		{
			NotebookSlider.MoveIn(0f);
			waitingForCutsceneToFinish = false;
		}
		if (noteBeingDragged != null)
		{
			CancelDrag();
		}
	}

	public void BeginDrag(NotebookButton note)
	{
		noteBeingDragged = note;
		NoteText.text = DraggedNoteText;
		noteFader.FadeIn(0f);
		NotebookSlider.MoveOut(0f);
		TearSound.Play();
		ToDisableOnDrag.ForEach(delegate (Image x)
		{
			x.raycastTarget = false;
		});
		notebookMenu.ignoreMouseClicks = true;
		hotspotMenu.isLocked = true;
		Notebook.GetInstance().DragStarted();
	}

	public void EndDrag(NotebookButton note)
	{
		// Ignores end events with no active drag, such as non-left drags that BeginDrag never
		// started, or drags already cancelled.
		if (noteBeingDragged == null)
		{
			return;
		}
		noteBeingDragged = null;
		noteFader.FadeOut(0f);
		KickStarter.playerCursor.ResetCursorOverride();
		KickStarter.hotspotHighlights.HideAll(false);
		ToDisableOnDrag.ForEach(delegate (Image x)
		{
			x.raycastTarget = true;
		});
		notebookMenu.ignoreMouseClicks = false;
		hotspotMenu.isLocked = false;
		Notebook instance = Notebook.GetInstance();
		instance.DragEnded();
		Hotspot activeHotspot = KickStarter.playerInteraction.GetActiveHotspot();
		if (activeHotspot)
		{
			instance.HandleHotspotInteraction(activeHotspot, (eClue)note.noteID);
			waitingForCutsceneToFinish = true;
			Notebook.GetInstance().HideUntilCutsceneFinished();
		}
		else
		{
			NotebookSlider.MoveIn(0f);
		}
	}

	private void CancelDrag()
	{
		noteBeingDragged = null;
		noteFader.FadeOutInstant();
		NotebookSlider.MoveIn(0f);
		KickStarter.hotspotHighlights.HideAll(true);
		KickStarter.playerCursor.ResetCursorOverride();
		ToDisableOnDrag.ForEach(delegate(Image x)
		{
			x.raycastTarget = true;
		});
		notebookMenu.ignoreMouseClicks = false;
		hotspotMenu.isLocked = false;
		Notebook.GetInstance().DragEnded();
	}

	public void OnDrag(NotebookButton note)
	{
		if (noteBeingDragged == null)
		{
			return;
		}
		DragNote.anchoredPosition = Menu.ConvertScreenPosToUIPos(KickStarter.playerInput.GetInvertedMouse(), true) - cursorOffset;
		KickStarter.hotspotHighlights.ShowAll();
		Hotspot activeHotspot = KickStarter.playerInteraction.GetActiveHotspot();
		if (activeHotspot)
		{
			HotspotText.text = activeHotspot.GetName(Options.GetLanguage()) ?? "";
		}
		else
		{
			NoteText.text = DraggedNoteText;
		}
		// The hotspot converts to bool through Unity's object check, so the name and separator
		// show only while a hotspot is hovered.
		HotspotText.gameObject.SetActive(activeHotspot);
		Separator.gameObject.SetActive(activeHotspot);
	}
}
