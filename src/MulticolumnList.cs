using Fury;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds instances to Columns in order, filling each up to MaxElementsInColumn. The count is rebuilt
/// from existing children on enable.
/// </summary>
public class MulticolumnList : MonoBehaviour
{
	public int MaxElementsInColumn = 5;
	public List<GameObject> Columns = new List<GameObject>();

	private int countAdded;
	public int NumberOfAdded => countAdded;


	public void OnEnable()
	{
		countAdded = 0;
		foreach(var column in Columns)
		{
			countAdded += column.transform.childCount;
		}
	}

	public GameObject Add(GameObject prefab)
	{
		// Integer division picks the column; with 5 per column and 7 added, the next goes to
		// column 1, the second.
		var column = countAdded / MaxElementsInColumn;
		if (column >= Columns.Count)
		{
			// The count is not raised when this throws.
			throw new Exception($"Not enough columns in MulticolumnList to add element. Currently {countAdded} elements in columns.");
		}
		countAdded += 1;
		return Instantiate(prefab, Columns[column].transform);
	}
}
