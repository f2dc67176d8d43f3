/*
 * Runs the altar arrangement puzzle on the AC menu named OtherworldAltar. LoadPart shows the slot
 * and piece buttons of one 1-based part, and slotPieces records which piece sits in each slot,
 * with null for an empty slot. While the component is enabled, menu clicks drive a
 * select-then-place interaction. The solution is the menu order of the part's piece buttons.
 * SaveData writes each slot's piece ConstantID, and LoadData only holds that data until the next
 * LoadPart.
 */
using UnityEngine;
using UnityEngine.UI;
using AC;
using System.Collections.Generic;
using System.Linq;

public class AltarPieceManager : Remember
{
    public AltarSetup[] Setups;

    /// <summary>
    /// Stored in the AC local variable AltarPart instead of a field. It is 1-based, because
    /// LoadPart indexes Setups with part - 1.
    /// </summary>
    private int CurrentPart
    {
        get { return LocalVariables.GetIntegerValue("AltarPart"); }
        set { LocalVariables.SetIntegerValue("AltarPart", value); }
    }

    private AltarSetup currentSetup;

    public Image Background;
    public Image ReturnArea;

    public CallAL RepeatAL;
    public CallAL SlotClickedAL;
    public CallAL MovedAL;

    private List<AltarPiece> slotPieces = new List<AltarPiece>();
    private List<AltarPiece> allPiecesInPart = new List<AltarPiece>();
    private List<Vector3> slotPiecePositions = new List<Vector3>();
    private AltarPiece currentlySelected;

    private AC.Menu altarMenu;
    private MenuElement inspectButton;
    private MenuElement returnArea;

    private PlacedAltarPiecesData saveData;
    
    /// <summary>
    /// The steps run in this order for a reason. The menu must be cached before slots and pieces
    /// are read from it, and currentSetup must be set before the slot list is sized. Saved
    /// placement comes last because it needs both the piece list and the slot positions.
    /// </summary>
    public void LoadPart(int part)
    {
        LoadMenu();
        this.CurrentPart = part;
        this.currentSetup = Setups[part - 1];
        ClearSlotPieces();
        SetSlotPositions();
        SetupPartPieces();
        SetBackground();
        LoadFromSavedData();
    }

    private void LoadMenu()
    {
        if (altarMenu)
        {
            return;
        }

        altarMenu = PlayerMenus.GetMenuWithName("OtherworldAltar");
        inspectButton = altarMenu.GetElementWithName("Inspect");
        returnArea = altarMenu.GetElementWithName("ReturnArea");
    }

    private void SetSlotPositions()
    {
        List<Transform> slots = this.currentSetup.GetSlots();
        slotPiecePositions = Enumerable.Repeat(Vector3.zero, slots.Count).ToList();
        MenuSlotCollection slotElement = altarMenu.GetElementWithName("Slots") as MenuSlotCollection;
        
        // UI slots beyond the setup's count are disabled. Each setup slot needs at least one
        // child: the piece target is the slot position plus the first child's offset. For example,
        // slot (100,40) with child (0,-10) gives (100,30), and the piece's SlotOffset is then
        // added to that.
        for (int i = 0; i < slotElement.uiSlots.Length; i++)
        {
            UISlot uiSlot = slotElement.uiSlots[i];
            if (i < slots.Count)
            {
                Transform slot = slots[i];
                uiSlot.ShowUIElement(UIHideStyle.DisableObject);
                uiSlot.uiButton.transform.localPosition = slot.localPosition;
                slotPiecePositions[i] = slot.localPosition + slot.GetChild(0).localPosition;
            } else
            {
                uiSlot.HideUIElement(UIHideStyle.DisableObject);
            }
        }
    }

    private void SetupPartPieces()
    {
        allPiecesInPart = Enumerable.Repeat((AltarPiece) null, this.currentSetup.GetNumberOfSlots()).ToList();
        int i = 0;
        foreach (MenuElement element in altarMenu.elements)
        {
            // Matching follows menu element order, and that order becomes the solution order. For
            // part 2, elements starting with Piece_P2 fill allPiecesInPart from index 0, and all
            // other Piece elements are hidden. There must be no more matching elements than slots.
            if (element.title.StartsWith("Piece"))
            {
                bool isPartOfThisPart = element.title.StartsWith($"Piece_P{CurrentPart}");
                if (isPartOfThisPart)
                {
                    allPiecesInPart[i] = ((MenuButton) element).uiButton.GetComponent<AltarPiece>();
                    i++;
                }
                element.IsVisible = isPartOfThisPart;
            }
        }
    }

    private void SetBackground()
    {
        Background.sprite = currentSetup.Background;
        ReturnArea.sprite = currentSetup.ReturnArea;
    }

    public bool ArePiecesInCorrectOrder()
    {
        // Slot i must hold the i-th piece of the part. If a part has fewer pieces than slots, the
        // trailing entries are null, so those slots count as correct only while empty.
        for (int i = 0; i < slotPieces.Count; i++)
        {
            if (slotPieces[i] != allPiecesInPart[i])
            {
                return false;
            }
        }
        return true;
    }

    protected override void OnEnable()
    {
        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnMenuElementClick += ClickEvent;
        }

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        if (KickStarter.eventManager)
        {
            KickStarter.eventManager.OnMenuElementClick -= ClickEvent;
        }
        
        base.OnDisable();
    }

    public void Reset()
    {
        foreach (AltarPiece piece in allPiecesInPart)
        {
            piece.MoveToStartPosition();
        }
        ClearSlotPieces();
    }

    private void ClearSlotPieces()
    {
        slotPieces = Enumerable.Repeat((AltarPiece)null, currentSetup.GetNumberOfSlots()).ToList();
    }

    private int CurrentlySelectedIndex
    {
        get
        {
            return slotPieces.IndexOf(currentlySelected);
        }
    }

    private void ResortPieces()
    {
        // Pieces are ordered from highest to lowest local y and get sibling indices in that order,
        // so lower pieces draw later and overlap higher ones. For example, y values 50, -20 and 10
        // become siblings 0, 2 and 1.
        List<AltarPiece> pieces = allPiecesInPart
            .OrderBy(x => x.transform.localPosition.y)
            .Reverse()
            .ToList();

        for (int i = 0; i < pieces.Count; i++)
        {
            pieces[i].transform.SetSiblingIndex(i);
        }
    }

    private bool pieceHasMoved;
    private void ClickEvent(AC.Menu _menu, MenuElement _element, int _slotIndex, int buttonpressed)
    {
        if (_menu != altarMenu)
        {
            return;
        }

        // Cleared on every click and set by MoveToSlot or ReturnPiece. This makes the resort run
        // at most once per click, after all of that click's moves.
        pieceHasMoved = false;

        if (_element.title.StartsWith("Piece"))
        {
            AltarPiece clickedPiece = ((MenuButton) _element).uiButton.GetComponent<AltarPiece>();

            // Clicking the selected piece again deselects it. With nothing selected, clicking a
            // piece selects it. Clicking a different piece while one is selected swaps or places
            // the two.
            if (HasSelected() && currentlySelected == clickedPiece)
            {
                DeselectPiece();
            } else if (!HasSelected())
            {
                SelectPiece(clickedPiece);
            } else
            {
                SwapWithSelected(clickedPiece);
            }
        }
        if (_element.title == "Slots")
        {
            if (HasSelected())
            {
                ClearSlot(currentlySelected);
                MoveToSlot(currentlySelected, _slotIndex);
                DeselectPiece(true);
            } else
            {
                SlotClickedAL.SetParameter(0, _slotIndex);
                SlotClickedAL.Call("Empty slot clicked");
            }
        }
        if (_element.title == "ReturnArea" && HasSelected() && IsInASlot(currentlySelected))
        {
            ReturnPiece(currentlySelected);
            DeselectPiece(true);
        }
        if (_element.title == "Inspect" && HasSelected())
        {
            currentlySelected.Inspect();
        }
        if (_element.title == "Repeat")
        {
            RepeatAL.Call();
        }
        
        if (pieceHasMoved)
        {
            ResortPieces();
        }
    }

    private void ClearSlot(AltarPiece piece)
    {
        int index = slotPieces.IndexOf(piece);
        if (index != -1)
        {
            slotPieces[index] = null;
        }
    }

    private bool IsInASlot(AltarPiece piece)
    {
        return slotPieces.Contains(piece);
    }

    private void SelectPiece(AltarPiece piece)
    {
        DeselectPiece();
        currentlySelected = piece;
        piece.Select();
        inspectButton.IsVisible = true;
        if (IsInASlot(piece))
        {
            returnArea.IsVisible = true;
        }
    }

    private bool HasSelected()
    {
        return currentlySelected != null;
    }

    private void DeselectPiece(bool instant=false)
    {
        if (currentlySelected == null)
        {
            return;
        }
        currentlySelected.Deselect(instant);
        currentlySelected = null;
        inspectButton.IsVisible = false;
        returnArea.IsVisible = false;
    }

    private void SwapWithSelected(AltarPiece clickedPiece)
    {
        int clickedPieceIndex = slotPieces.IndexOf(clickedPiece);
        // CurrentlySelectedIndex is recomputed with IndexOf on every read, so the old slot is
        // saved before ReturnPiece clears it. When neither piece is in a slot, nothing moves and
        // the selection is simply dropped.
        if (CurrentlySelectedIndex != -1 && clickedPieceIndex == -1)
        {
            // Selected is in slot, clicked is moving to slot
            int prevSlotIndex = CurrentlySelectedIndex;
            ReturnPiece(currentlySelected);
            MoveToSlot(clickedPiece, prevSlotIndex);

        } else if (CurrentlySelectedIndex == -1 && clickedPieceIndex != -1)
        {
            // Clicked is in slot, selected is moving to slot
            ReturnPiece(clickedPiece);
            MoveToSlot(currentlySelected, clickedPieceIndex);
        } else if (CurrentlySelectedIndex != -1 && clickedPieceIndex != -1)
        {
            // Both are in a slot
            MoveToSlot(clickedPiece, CurrentlySelectedIndex);
            MoveToSlot(currentlySelected, clickedPieceIndex);
        }

        DeselectPiece(true);
    }

    private void MoveToSlot(AltarPiece piece, int newSlotIndex, bool callAL = true)
    {
        if (callAL)
        {
            MovedAL?.Call();
        }
        slotPieces[newSlotIndex] = piece;
        piece.MoveToSlot(slotPiecePositions[newSlotIndex]);
        pieceHasMoved = true;
    }

    private void ReturnPiece(AltarPiece piece)
    {
        MovedAL?.Call();
        int index = slotPieces.IndexOf(piece);
        // The piece must already be in a slot, because a -1 index would make this write fail.
        // Callers check the slot index or IsInASlot first.
        slotPieces[index] = null;
        piece.MoveToStartPosition();
        pieceHasMoved = true;
    }

    [System.Serializable]
    public class PlacedAltarPiecesData : RememberData
    {
        public int[] SlotPieces;
    }

    public override string SaveData()
    {
        PlacedAltarPiecesData data = new PlacedAltarPiecesData();
        data.objectID = constantID;
        data.savePrevented = savePrevented;
        // Each slot is saved as its piece's ConstantID, or -1 when empty. For example, slots
        // holding A, nothing and B save as [idA, -1, idB].
        data.SlotPieces = slotPieces.Select(x => x?.GetComponent<ConstantID>().constantID ?? -1).ToArray();
        return Serializer.SaveScriptData<PlacedAltarPiecesData>(data);
    }

    public override void LoadData(string stringData, bool restoringSaveFile)
    {
        PlacedAltarPiecesData data = Serializer.LoadScriptData<PlacedAltarPiecesData>(stringData);
        if (data == null) { return; }
        SavePrevented = data.savePrevented;
        if (savePrevented) { return; }

        // Placement waits for the next LoadPart, because only then are the part's pieces and slot
        // positions known.
        saveData = data;
    }

    private void LoadFromSavedData()
    {
        if (saveData == null) { return; }

        for (int i = 0; i < saveData.SlotPieces.Length; i++)
        {
            if (saveData.SlotPieces[i] != -1)
            {
                // Single needs exactly one piece of the current part with this ConstantID. That ID
                // is set in AltarPiece.Start, which must have run by now.
                AltarPiece piece = allPiecesInPart.Single(x => x.ConstantID == saveData.SlotPieces[i]);
                MoveToSlot(piece, i, false);
            }
        }
        ResortPieces();
        saveData = null;
    }
}
