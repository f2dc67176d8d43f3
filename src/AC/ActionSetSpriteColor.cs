/*
 * Tints an object with a color. AssignValues resolves the target object. Run colors the first
 * SpriteRenderer found under it or, when there is none, the first UI Image.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace AC
{

	[System.Serializable]
	public class ActionSetSpriteColor : Action
	{

		public GameObject tintObj;
		/// <summary>
		/// Defaults to opaque white, which the constructor sets again.
		/// </summary>
		public Color tintColor = new Color (1f, 1f, 1f, 1f);

		public int constantID;

		protected GameObject runtimeObj;
		

		public ActionSetSpriteColor ()
		{
			this.isDisplayed = true;
			tintColor = new Color (1f, 1f, 1f, 1f);
		}


		public override ActionCategory category
		{ 
			get { return ActionCategory.Object; }
		}


		public override string title
		{
			get { return "Tint"; }
		}
		
		
		public override string description
		{
			get { return "Tints a sprite renderer with a certain color."; }
		}
		
		
		public override float Run ()
		{
			if (runtimeObj)
			{
				SpriteRenderer spriteRenderer = runtimeObj.GetComponentInChildren <SpriteRenderer>();
				if (spriteRenderer)
				{
					// A FollowTintMap on the renderer's object is disabled before the color is set
					// and stays disabled afterwards.
					FollowTintMap followTintMap = spriteRenderer.GetComponent <FollowTintMap>();
					if (followTintMap)
					{
						followTintMap.enabled = false;
					}

					spriteRenderer.color = tintColor;
				}
				else
				{
					// The Image is only used when no SpriteRenderer exists under the object.
					Image _image = runtimeObj.GetComponentInChildren <Image>();
					if (_image)
					{
						_image.color = tintColor;
					}
				}
			}
			
			return 0f;
		}


		public override void AssignValues (List<ActionParameter> parameters)
		{
			// A parameter ID of -1 means the object comes from constantID or tintObj.
			runtimeObj = AssignGameObject (parameters, -1, constantID, tintObj);
			base.AssignValues (parameters);
		}
		
	}

}
