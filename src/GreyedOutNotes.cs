/*
 * Tracks which clues are greyed out for each character, keyed by constant ID, as one bool array
 * indexed by clue value. An entry is created only when a clue is first set to greyed. Lookups for
 * an unknown ID report false, and loading save data replaces the whole list.
 */
using System;
using AC;
using System.Collections.Generic;
using UnityEngine;

public class GreyedOutNotes
{
	public List<SerializableTuple<int, bool[]>> GreyedOutClues = new List<SerializableTuple<int, bool[]>>();

    public void Clear()
    {
        GreyedOutClues.Clear();
    }

	public bool CheckIfGreyedOut(eClue clue, int _ConstantID)
	{
		foreach (SerializableTuple<int, bool[]> greyedOutClue in GreyedOutClues)
		{
			if (_ConstantID == greyedOutClue.Item1)
			{
				// Arrays created below hold 38 entries, so this indexing expects clue values 0 to
				// 37.
				return greyedOutClue.Item2[(int)clue];
			}
		}
		return false;
	}

	public void SetGreyedOut(eClue clue, int _ConstantID, bool _bGreyedState)
	{
		if (_ConstantID == -1)
		{
            throw new Exception("Invalid ConstantID");
        }
		bool found = false;
		foreach (SerializableTuple<int, bool[]> greyedOutClue in GreyedOutClues)
		{
			if (_ConstantID == greyedOutClue.Item1)
			{
				greyedOutClue.Item2[(int)clue] = _bGreyedState;
				found = true;
				break;
			}
		}
		// Clearing a state for an unknown ID adds nothing, since a missing entry already reads as
		// not greyed.
		if (!found && _bGreyedState)
		{
			GreyedOutClues.Add(new SerializableTuple<int, bool[]>(_ConstantID, new bool[38]));
			GreyedOutClues[GreyedOutClues.Count - 1].Item2[(int)clue] = true;
		}
	}

	public bool[] GetNoteStates(TelvoraChar currentCharacter, bool[] lNoteStates)
	{
		foreach (SerializableTuple<int, bool[]> greyedOutClue in GreyedOutClues)
		{
			if (currentCharacter.GetComponent<ConstantID>().constantID == greyedOutClue.Item1)
			{
				// The stored array itself is returned, so a caller writing to it changes the
				// greyed state; with no match the passed-in array comes back unchanged.
				lNoteStates = greyedOutClue.Item2;
				break;
			}
		}
		return lNoteStates;
	}

    public void LoadSaveData(SerializableTuple<int, bool[]>[] data)
    {
        Clear();
        if (data == null)
        {
            return;
        }
        // With null data the list is simply left empty after Clear.
        GreyedOutClues.AddRange(data);
    }

    public SerializableTuple<int, bool[]>[] GetSaveData()
    {
		return GreyedOutClues.ToArray();
    }
}
