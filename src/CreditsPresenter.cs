/*
 * Plays the credits one section at a time as a repeatedly run WaitableScript. Each Run starts a
 * section coroutine when none is active and sections remain. That coroutine builds the section's
 * title and name UI, fades and slides it in, holds it, fades it out upward, removes it and
 * advances sectionIndex. Each text is also registered as a MenuLabel in the "Credits" menu for
 * translation, and is removed again with its section. A click outside the paused state ends the
 * current section on the next Run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AC;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CreditsPresenter : WaitableScript, IMenuDynamicText, ITranslatable
{
    public GameObject CreditPrefab;
    public GameObject NamePrefab;
    public Transform ParentPanel;
    public ParsedCredits Credits;
    public int[] TranslationIDs = new int[0];
    
    private List<GameObject> uiCredits = new List<GameObject>();
    private List<MenuLabel> creditLabels = new List<MenuLabel>();
    private Menu creditsMenu;
    private Coroutine creditsRoutine;
    private CanvasGroup parentCanvasGroup;
    private int sectionIndex;
    private bool doCancelSection;
    private Sequence fadeSequence;
    private const float MoveDistance = 8f;
    
    private static bool HasClicked => KickStarter.playerInput.GetMouseState() == MouseState.SingleClick 
                                      || KickStarter.playerInput.GetMouseState() == MouseState.RightClick;

    public void Start()
    {
        // Asks for Run to be called repeatedly, which is how each later section gets started.
        RunRepeatedly = true;
        creditsMenu = PlayerMenus.GetMenuWithName("Credits");
        parentCanvasGroup = ParentPanel.GetComponent<CanvasGroup>();
        parentCanvasGroup.alpha = 0;
    }

    public void OnDisable()
    {
        // Disabling tears down the visible section, rewinds to the first section and drops any
        // pending click.
        CancelSection();
        sectionIndex = 0;
        doCancelSection = false;
    }

    public void Update()
    {
        if (!HasClicked || KickStarter.stateHandler.gameState == GameState.Paused) return;
        
        // Only flags the click; Run performs the cancel.
        doCancelSection = true;
    }

    public override void Run()
    {
        // After a section ends or is cancelled, the next Run starts the following section.
        if (creditsRoutine == null && !IsFinished())
        {
            creditsRoutine = StartCoroutine(ShowNextCreditsSection());
        }
        
        if (doCancelSection)
        {
            CancelSection();
            doCancelSection = false;
        }
    }

    private IEnumerator ShowNextCreditsSection()
    {
        GenerateSection();

        // Starts MoveDistance below its rest position so the fade-in also slides up into place.
        // The fade-out then rises by the same distance.
        ParentPanel.localPosition = new Vector3(0f, -1 * MoveDistance, 0f);
        parentCanvasGroup.alpha = 0;
        fadeSequence = DOTween.Sequence()
            .Append(parentCanvasGroup.DOFade(1, 1.5f))
            .Join(ParentPanel.DOLocalMove(new Vector3(0, 0), 1.5f));
        
        yield return fadeSequence.WaitForCompletion();
        
        fadeSequence = null;
        // Hold time for a fully visible section.
        yield return new WaitForSeconds(4f);
        
        fadeSequence = DOTween.Sequence()
            .Append(parentCanvasGroup.DOFade(0, 1.5f))
            .Join(ParentPanel.DOLocalMove(new Vector3(0, 1 * MoveDistance), 1.5f));
        
        yield return fadeSequence.WaitForCompletion();
        fadeSequence = null;
        RemoveSection();

        // Cleared before advancing so that Run can start the next section.
        creditsRoutine = null;
        sectionIndex++;
    }

    public void GenerateSection()
    {
        foreach (var credit in Credits.Sections[sectionIndex].credits)
        {
            var GOcredit = Instantiate(CreditPrefab, ParentPanel);
            Text uiCredit = GOcredit.GetComponentInChildren<Text>();
            
            AddLabel(uiCredit, credit.Title);
            uiCredits.Add(GOcredit);

            foreach (var name in credit.Names)
            {
                GameObject GOname = Instantiate(NamePrefab, GOcredit.transform);
                Text uiName = GOname.GetComponentInChildren<Text>();

                AddLabel(uiName, name);
            }
        }
    }

    public void RemoveSection()
    {
        foreach (var creditLabel in creditLabels)
        {
            creditsMenu.elements.Remove(creditLabel);
        }
        creditLabels.Clear();
        
        while (uiCredits.Count > 0)
        {
            Destroy(uiCredits[0]);
            uiCredits.RemoveAt(0);
        }
    }

    private void CancelSection()
    {
        // Stops the tween and the coroutine, then removes the section's UI and advances, so a
        // cancelled section counts as shown.
        fadeSequence?.Kill();
        
        if (creditsRoutine != null)
        {
            StopCoroutine(creditsRoutine);
        }
        creditsRoutine = null;
        RemoveSection();
        sectionIndex++;
    }
    
    private void AddLabel(Text uiText, string label)
    {
        var menuLabel = CreateMenuLabel(uiText, label);
        creditLabels.Add(menuLabel);
        creditsMenu.elements.Add(menuLabel);
    }
    
    private MenuLabel CreateMenuLabel(Text uiText, string label)
    {
        uiText.text = label;
        var menuLabel = ScriptableObject.CreateInstance<MenuLabel>();
        menuLabel.Declare();

        menuLabel.label = label;
        // The translation ID comes from the label's position in the parsed translatable strings. A
        // label that is not found gives index -1, and so ID -1.
        menuLabel.lineID = GetTranslationID(Credits.TranslatableStrings.IndexOf(label));
        menuLabel.uiText = uiText;
        menuLabel.defaultAlignment = TextAnchor.MiddleCenter;
        menuLabel.PreDisplay(0, Options.GetLanguage(), true);
        
        return menuLabel;
    }

    public override void Skip()
    {
        // Skip cancels only the current section; it does not jump to the end of the credits.
        if (creditsRoutine != null)
        {
            CancelSection();
        }
    }

    public override bool IsFinished()
    {
        // Finished once every section has been shown or cancelled.
        return sectionIndex >= Credits.SectionsCount;
    }

    public string GetTranslatableString(int index)
    {
        return Credits.TranslatableStrings[index];
    }

    public int GetTranslationID(int index)
    {
        // An index outside TranslationIDs logs a message and returns -1 instead of throwing.
        if (index < 0 || index >= TranslationIDs.Length)
        {
            Debug.Log($"Missing translation ID {index} for credits! Make sure you've gathered after updating credits.");
            return -1;
        }
        return TranslationIDs[index];
    }
}
