/*
 * Runs a tool-handing puzzle: Awake builds a fixed list of batches, clicks on the Toolbox menu
 * toggle tools in and out of a selection, and a HandIn click compares that selection with the
 * current batch. Progress lives in the CurrentToolBatch integer variable on this object's
 * Variables component. It advances on success and falls back to the latest checkpoint batch on a
 * wrong tool. Each hand-in passes a result name and the checked batch index to DeliverAL.
 * RequestTools passes the one-based current batch to ToolRequestAL.
 */
using AC;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Toolbox : MonoBehaviour
{
	/// <summary>
	/// One puzzle step: the tools handed in together, and whether a failed later batch rolls
	/// progress back to this one.
	/// </summary>
	public class ToolboxBatch
	{
		public bool bCheckpoint;
		public List<eTool> lTools = new List<eTool>();
		public ToolboxBatch(bool _bCheckpoint=false){ bCheckpoint = _bCheckpoint; }
		public int Count { get{ return this.lTools.Count; } }
	}

	private enum eDeliverResult
	{
		Success,
		Failure,
		TooManyTools,
		TooManyToolsSingle
	}

	private List<ToolboxBatch> lBatches = new List<ToolboxBatch>();
	/// <summary>
	/// Tools currently toggled on; SelectTool keeps it free of duplicates.
	/// </summary>
	private List<eTool> lSelection = new List<eTool>();
	private readonly string CompVarID = "CurrentToolBatch";
    
	public ActionList ToolRequestAL;
    public ActionList DeliverAL;
    public Sound[] SFX;

    public void OnFinishLoading()
    {
		this.ClearToolSelection();
    }

	public void OnEnable()
	{
		AC.KickStarter.eventManager.OnMenuElementClick += ClickEvent;
		AC.KickStarter.eventManager.OnFinishLoading += OnFinishLoading;
	}

	public void Awake()
	{
		SetupToolRequests();
	}

	public void OnDisable()
	{
		if(KickStarter.eventManager)
		{
			AC.KickStarter.eventManager.OnMenuElementClick -= ClickEvent;
			AC.KickStarter.eventManager.OnFinishLoading -= OnFinishLoading;
		}
	}

	private void SetupToolRequests()
	{
		// ResetTools leaves one checkpoint batch and each AddFixed appends to the newest batch,
		// giving seven batches with checkpoints at indices 0, 2 and 4.
		this.ResetTools();
		this.AddFixed(eTool.Wrench11);
		this.AddNewBatch();
		this.AddFixed(eTool.PliersCut);
		this.AddFixed(eTool.Multimeter);
		this.AddNewBatch(true);
		this.AddFixed(eTool.PliersGeneric);
		this.AddFixed(eTool.ScrewCrossBig);
		this.AddNewBatch();
		this.AddFixed(eTool.HexKeys);
		this.AddFixed(eTool.Wrench8);
		this.AddFixed(eTool.ScrewFlatBig);
		this.AddNewBatch(true);
		this.AddFixed(eTool.Wrench12);
		this.AddFixed(eTool.ScrewFlatSmall);
		this.AddFixed(eTool.Mallet);
		this.AddNewBatch();
		this.AddFixed(eTool.AdjWrench);
		this.AddFixed(eTool.Rag);
		this.AddNewBatch();
		this.AddFixed(eTool.ScrewCrossSmall);
		this.AddFixed(eTool.Wrench10);
	}

	private void ClearToolSelection()
	{
		this.lSelection.Clear();
		// Highlights are recognised by their exact yellow, so only images coloured by ClickEvent
		// are reset to transparent white.
		foreach(Image img in GetComponentsInChildren<Image>())
		{
			if(img.color == new Color(1f, 1f, 0f, 1f))
			{
				img.color = new Color(1f, 1f, 1f, 0f);
			}
		}
	}
	
	/// <summary>
	/// Returns the progress value, or 0 with an error log when the component or variable is absent.
	/// </summary>
	private int GetCurrentBatch()
	{
		Variables vars = gameObject.GetComponent<Variables>();
		if(vars != null)
		{
			GVar compVar = vars.GetVariable(CompVarID);
			if(compVar != null)
			{
				return compVar.IntegerValue;
			}
		}
		Debug.LogError("Error: No batch variable found?");
		return 0;
	}


	
	protected void ClickEvent (Menu _menu, MenuElement _element, int _slot, int buttonpressed)
	{
		// Hides a handed-in tool's button. If that button held the event-system selection, a new
		// first element is selected so navigation does not stay on a hidden object.
		void HideMenuElement(string _Element)
		{
			var el = PlayerMenus.GetElementWithName("Toolbox", _Element);
			var uisel = el.GetSelectable();
			bool wasSelected = uisel != null && KickStarter.playerMenus.IsEventSystemSelectingObject(uisel.gameObject);
			el.Hide();
			_menu.ResetVisibleElements();
			_menu.Recalculate();
			//if it was selected then we need to force reset the event handler
			if(wasSelected)
			{
				KickStarter.playerMenus.FindFirstSelectedElement();
			}
		}
		
		if(_menu.title == "Toolbox")
		{
			if(_element.title == "HandIn" && this.DeliverAL != null)
			{
				GVar compVar = gameObject.GetComponent<Variables>().GetVariable(CompVarID);

				// orig stays unchanged so the result is reported against the batch that was
				// checked, even after iBatch advances.
				int orig = (compVar != null) ? compVar.IntegerValue : 0;
				int iBatch = orig;
				eToolResult result = eToolResult.Success;

				//First: check if the batch is correct
				if(lBatches[iBatch].Count != lSelection.Count)
				{
					// A count mismatch changes neither progress nor selection: an empty selection
					// reports NoSelected, any other size WrongNumber.
					if(lSelection.Count == 0)
					{
						result = eToolResult.NoSelected;
					}
					else
					{
						result = eToolResult.WrongNumber;
					}
				}
				else
				{
					//Need to actually clean up these tool icons
					for(int i=0; i<lSelection.Count; i++)
					{
						// Buttons are named by the enum description. Every selected tool's button
						// is hidden before the contents are checked, whether it is right or wrong.
						string name = Utility.GetEnumDesc(lSelection[i]);
						HideMenuElement(name);

						// The i-th selected tool plays its pickup sound through the i-th Sound, so
						// tools past the end of the SFX array stay silent.
						if(i < this.SFX.Length && this.SFX[i] != null)
						{
							RectTransform trans = AC.PlayerMenus.GetElementWithName("Toolbox", name).GetRectTransform();
							ToolboxTool tooltrans = trans != null ? trans.gameObject.GetComponent<ToolboxTool>() : null;
							if(tooltrans != null)
							{
								SFX[i].CurrentClip = tooltrans.pickupSound;
								SFX[i].Play();
							}
						}
					}

					//now we check if the multiset of selected tools is the same as the batch's
					for(int i=0; i<lSelection.Count; i++)
					{
						// The sizes match and the selection has no duplicates, so every selected
						// tool being in the batch means the two sets are equal; selection
						// {Multimeter, PliersCut} passes batch 1. Any stray tool rolls progress
						// back to a checkpoint.
						if(!lBatches[iBatch].lTools.Contains(lSelection[i]))
						{
							result = eToolResult.Failure;
							this.ResetToCheckpoint();
							this.ClearToolSelection();
							break;
						}
					}
				}

				if(result == eToolResult.Success)
				{
					// Moving from index 6 to 7 reports AllDone. Landing on a checkpoint batch
					// reports Checkpoint instead of Success.
					++iBatch;

					//Check if we've succeeded in all pages
					if(iBatch == lBatches.Count) {result = eToolResult.AllDone;}

					//Check if the next it in the new batch is a checkpoint though?
					else if(lBatches[iBatch].bCheckpoint) {result = eToolResult.Checkpoint;}

					//reset the selection
					this.ClearToolSelection();

					if(compVar != null)
					{
						//Book keep the progress in the AC variable
						compVar.SetValue(iBatch, SetVarMethod.SetValue);
					}
				}

				// Parameter 0 gets the result's enum description and parameter 1 the checked
				// batch, so the action list needs both, in this order.
				this.DeliverAL.parameters[0].stringValue = Utility.GetEnumDesc(result);
				this.DeliverAL.parameters[1].intValue = orig; //the batch that the result corresponds to
				this.DeliverAL.Interact();
			}
			else
			{
				ToolboxTool[] aTools = GetComponentsInChildren<ToolboxTool>();
				foreach(ToolboxTool el in aTools)
				{
					// The element title is matched against each tool's enum description. The
					// parent Image turns yellow when the tool joins the selection and transparent
					// when it leaves.
					if(Utility.GetEnumDesc(el.toolID) == _element.title)
					{
						Image image = el.GetComponentInParent<Image>();
						if(image == null) {break;}

						image.color = this.SelectTool(el.toolID) ? new Color(1f, 1f, 0f, 1f) : new Color(1f, 1f, 1f, 0f);
						break;
					}
				}
			}
		}
	}

	public bool SelectTool(eTool _Tool)
	{
		// Returns true when the tool was added and false when it was removed, which ClickEvent
		// mirrors in the highlight.
		if(lSelection.Contains(_Tool))
		{
			lSelection.Remove(_Tool);
			return false;
		}
		else
		{
			lSelection.Add(_Tool);
			return true;
		}
	}

	private void AddNewBatch(bool _bCheckpoint=false)
	{
		this.lBatches.Add(new ToolboxBatch(_bCheckpoint));
	}

	private void ResetTools()
	{
		this.lBatches.Clear();
		this.AddNewBatch(true);
	}

	private void AddFixed(eTool _Tool, int _DescID=0)
	{
		// Appends to the last batch, so a batch must already exist, which ResetTools ensures.
		lBatches[lBatches.Count - 1].lTools.Add(_Tool);
	}
	
	public void ResetToCheckpoint()
	{
		Variables vars = gameObject.GetComponent<Variables>();
		if(vars != null)
		{
			GVar compVar = vars.GetVariable(CompVarID);
			if(compVar != null)
			{
				int count = compVar.IntegerValue;
				// Searches backward from the current batch, inclusive; failing at batch 3 sets
				// progress to 2. Batch 0 is always a checkpoint, so the search stops there at the
				// latest.
				for(int i=count; i>=0; --i)
				{
					if(lBatches[i].bCheckpoint)
					{
						compVar.SetValue(i, SetVarMethod.SetValue);
						return;
					}
				}
			}
		}
		Debug.LogError("Error: No batch variable found?");
	}

	public void RequestTools()
	{
		if(this.lBatches.Count > 0)
		{
			// Sends a one-based number, so batch index 0 goes out as 1.
			this.ToolRequestAL.parameters[0].intValue = this.GetCurrentBatch() + 1;
			this.ToolRequestAL.Interact();
		}
		else
		{
			Debug.Log("ERROR: No toolbox batches?");
		}
	}
}
