/*
 * Asset storing a line ID for each index, where -1 means no translation; every access first grows
 * the list to cover the index.
 */
using System.Collections.Generic;
using System.Linq;
using AC;
using UnityEngine;

[CreateAssetMenu(fileName = "TranslationIDs", menuName = "Telvora/Translation IDs")]
[System.Serializable]
public class TranslationIDs : ScriptableObject
{
	public List<int> translationIDs = new List<int>();

	public bool HasTranslation(in int index)
	{
		EnsureSize(in index);
		return translationIDs[index] != -1;
	}

	public int GetTranslation(in int index)
	{
		EnsureSize(in index);
		return translationIDs[index];
	}

	public void SetTranslation(in int index, in int lineID)
	{
		EnsureSize(in index);
		translationIDs[index] = lineID;
	}

	private void EnsureSize(in int index)
	{
		if (index >= translationIDs.Count)
		{
			// Pads with -1 up to and including index; for example, with 3 entries and index 5,
			// three -1 values are added, covering indices 0 to 5.
			translationIDs.AddRange(Enumerable.Range(0, index - translationIDs.Count + 1).Select(x => -1));
		}
	}
}
