/*
 * Manages the notebook's Clue, Contact and Task tab buttons. SetConnections builds one Tab per
 * note type from named elements of the notebook menu, and does this only once.
 * UpdateTabsVisibility hides the current page's tab and shows its active sprite. ChangeTab maps a
 * pressed button back to its page through Notebook. The Task tab's parent panel visibility follows
 * KRSettings.ShowTasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AC;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class NotebookTabs : MonoBehaviour
{
    /// <summary>
    /// Binds one note type to its menu button and keeps the button's original disabled sprite, so
    /// it can be restored once the tab is no longer current.
    /// </summary>
    class Tab
    {
        private readonly eNoteType noteType;
        private readonly MenuButton button;
        private readonly CustomButton uiButton;
        private readonly Sprite activeSprite;
        private readonly Sprite disabledSprite;
        private SpriteState state;

        private readonly MenuPanel parentPanel;
        private readonly Func<bool> shouldShowGetter;

        public Tab(eNoteType noteType, MenuButton menuButton, Sprite activeSprite, MenuPanel parentPanel = null, Func<bool> shouldShowGetter = null)
        {
            this.noteType = noteType;
            this.button = menuButton;
            this.uiButton = menuButton.uiButton as CustomButton;
            this.state = button.uiButton.spriteState;
            disabledSprite = state.disabledSprite;
            this.activeSprite = activeSprite;
            this.parentPanel = parentPanel;
            this.shouldShowGetter = shouldShowGetter;
        }

        public void UpdateVisibility(eNoteType currentType, bool onlyShowActivePage)
        {
            // Only tabs built with both a parent panel and a getter control a panel; here that is
            // the Task tab.
            if (shouldShowGetter != null && parentPanel != null)
            {
                parentPanel.IsVisible = shouldShowGetter.Invoke();
            }
            // All tabs are hidden when onlyShowActivePage is set.
            button.IsVisible = currentType != noteType && !onlyShowActivePage;
            // The current tab gets its active sprite as its disabled sprite, and the others get
            // their original one back.
            state.disabledSprite = currentType == noteType ? activeSprite : disabledSprite;
            uiButton.ForceUpdateState(state);
        }

        public bool IsTabButton(MenuButton buttonToCheck)
        {
            return button == buttonToCheck;
        }

        public void ChangeTab()
        {
            Notebook.GetInstance().SetPage(noteType);
        }
    }

    [FormerlySerializedAs("NotesTabOn")] public Sprite CluesTabOn;
    public Sprite ContactsTabOn;
    public Sprite TasksTabOn;

    private List<Tab> tabs;

    private MenuButton cluesTabButton;
    private MenuButton contactsTabButton;
    private MenuButton tasksTabButton;

    private SpriteState cluesState;
    private SpriteState contactsState;
    private SpriteState tasksState;
    
    private Sprite cluesDisabledSprite;
    private Sprite contactsDisabledSprite;
    private Sprite tasksDisabledSprite;

	public void SetConnections(AC.Menu notebookUI)
	{
		// Later calls are ignored, so the tabs stay bound to the first menu passed in.
		if (tabs != null) return;
        this.notebookUI = notebookUI;
        tabs = new List<Tab>
        {
            new Tab(eNoteType.Clue, GetTabButton("CluesTab"), CluesTabOn),
            new Tab(eNoteType.Contact, GetTabButton("ContactsTab"), ContactsTabOn),
            new Tab(eNoteType.Task, GetTabButton("TasksTab"), TasksTabOn, GetTabParent("TasksParent"), () => KRSettings.ShowTasks),
        };
    }

    private MenuPanel GetTabParent(string parentName) => notebookUI.GetElementWithName(parentName) as MenuPanel;
    private MenuButton GetTabButton(string buttonName) => notebookUI.GetElementWithName(buttonName) as MenuButton;

    public void UpdateTabsVisibility(eNoteType noteType, bool onlyShowActivePage)
    {
        foreach (var tab in tabs)
        {
            tab.UpdateVisibility(noteType, onlyShowActivePage);
        }
    }

    private AC.Menu notebookUI;

	public bool IsTabButton(MenuButton button) => GetTab(button) != null;

    /// <summary>
    /// Null for a button that belongs to no tab; SingleOrDefault throws if several tabs match.
    /// </summary>
    Tab GetTab(MenuButton button) => tabs.SingleOrDefault(x => x.IsTabButton(button));

    public void ChangeTab(MenuButton button)
    {
        GetTab(button)?.ChangeTab();
    }
}
