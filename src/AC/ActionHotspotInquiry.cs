/*
 * Shows or hides only the inquiry part of the Notebook for a character, without opening the
 * notebook itself. AssignValues resolves DialogChar from parameters before Run. Run acts once and
 * finishes immediately, and does nothing when no Notebook instance exists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AC
{

	/** Opens the HotspotInquiry with a character, without the notebook */
	[System.Serializable]
	public class ActionHotspotInquiry : Action
	{
		public bool showInquiry = true;
		public ConstantObject<Char> DialogChar = new ConstantObject<Char >();

		public ActionHotspotInquiry ()
		{
			this.isDisplayed = true;
		}


		public override ActionCategory category { get { return ActionCategory.Hotspot; }}
		public override string title { get { return "Hotspot Inquiry"; }}
		public override string description { get { return "Opens the hotspot inquiry with a character, without the notebook."; }}

		private enum Mode {Show, Hide};


		public override void AssignValues (List<ActionParameter> parameters)
		{
			DialogChar.LoadRuntime (parameters, true);

			base.AssignValues (parameters);
		}


		public override float Run ()
		{
			Notebook notebook = Notebook.GetInstance ();
			if (notebook == null)
			{
				return 0f;
			}
			if (showInquiry)
			{
				// The character passed here is the one resolved in AssignValues, not the
				// serialized reference.
				notebook.ShowInquiryOnly (DialogChar.RuntimeObject);
			}
			else
			{
				notebook.HideInquiryOnly (true);
			}

			return 0f;
		}

	}

}
