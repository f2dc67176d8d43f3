/*
 * Either replaces the sprite on a SpriteRenderer or sets its flip axes, depending on changeType.
 * AssignValues resolves the object from a parameter or constant ID, then takes the SpriteRenderer
 * on that object itself. It also resolves the sprite, with sprite as the fallback. Run applies the
 * change and finishes at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{

	[System.Serializable]
	public class ActionSetSprite : Action
	{

		public int constantID;

		public GameObject spriteRendererOb;
		public SpriteRenderer spriteRenderer;
		public SpriteChangeType changeType;

		public Sprite sprite;
		/// <summary>
		/// The sprite chosen in AssignValues; Run applies this one rather than sprite.
		/// </summary>
		private Sprite runtimeSprite;
		public int spriteParameterID;

		public bool flipX;
		public bool flipY;

		public int parameterID = -1;
		

		public ActionSetSprite ()
		{
			this.isDisplayed = true;
		}


		public override ActionCategory category
		{ 
			get { return ActionCategory.Object; }
		}


		public override string title
		{
			get { return "Set sprite"; }
		}
		
		
		public override string description
		{
			get { return "Set sprite for an object with a SpriteRenderer."; }
		}


		public override void AssignValues (List<ActionParameter> parameters)
		{
			spriteRendererOb = AssignGameObject (parameters, parameterID, constantID, spriteRendererOb);
			// If no object resolves, spriteRenderer keeps whatever value it already had.
			if (spriteRendererOb)
			{
				spriteRenderer = spriteRendererOb.GetComponent <SpriteRenderer>();
			}

			runtimeSprite = AssignObject <Sprite> (parameters, spriteParameterID, sprite);
			
			base.AssignValues (parameters);
		}
		
		
		public override float Run ()
		{
			if (spriteRenderer == null) return 0f;

			// FlipSprite sets both axes together, so a false flipY also un-flips the vertical
			// axis; other change types do nothing.
			switch (changeType)
			{
				case SpriteChangeType.SetSprite:
					spriteRenderer.sprite = runtimeSprite;
					break;

				case SpriteChangeType.FlipSprite:
					spriteRenderer.flipX = flipX;
					spriteRenderer.flipY = flipY;
					break;
			}

			return 0f;
		}
		
	}

}
