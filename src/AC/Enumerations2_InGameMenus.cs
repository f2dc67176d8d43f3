namespace AC
{

	/** Used to determine whether a menu should animate when appearing and disappearing. */
	public enum UITransition { None, CanvasGroupFade, CustomAnimation, Custom };

	// Interactive controls

	/** Used to determine the type of a variable */
	public enum VariableType
	{
		/** VariableType.Boolean */
		Boolean,
		/** VariableType.Integer */
		Integer,
		/** VariableType.String */
		String,
		/** VariableType.Float */
		Float,
		/** VariableType.PopUp */
		PopUp,
		/** VariableType.Vector3 */
		Vector3,
		/** VariableType.InventoryItem */
		InventoryItem
	};

	/** Used to determine whether player-switching is allowed */
	public enum PlayerSwitching { Allow, DoNotAllow };

	/** Used to determine which pointer state a UI element reacts to */
	public enum UIPointerState { PointerClick, PointerDown, PointerEnter };

	// Menus
	/** Used to determine what kind of Menu is being made */
	public enum MenuSource
	{
		/** MenuSource.AdventureCreator - AC-format Menu prefabs */
		AdventureCreator,
		/** MenuSource.UnityUiPrefab - UI-format Menu prefabs */
		UnityUiPrefab,
		/** MenuSource.UnityUiInScene - In-scene, Unity UI-compatible Menu GameObjects */
		UnityUiInScene
	};

	/** Used to determine whether a Menu is laid out horizontally, or vertically */
	public enum MenuOrientation { Horizontal, Vertical };

	/** Used to determine which set of default Menus is created */
	public enum WizardMenu { Blank, DefaultAC, DefaultUnityUI };

	// Elements
	/** Used to determine which effects are applied to text */
	public enum TextEffects
	{
		/** TextEffects.None */
		None,
		/** TextEffects.Outline */
		Outline,
		/** TextEffects.Shadow */
		Shadow,
		/** TextEffects.OutlineAndShadow */
		OutlineAndShadow
	};

	/** Used to determine how MenuElements change position when a menu is shown */
	public enum UIPositionType
	{
		/** UIPositionType.Manual - I'll update the position manually using scripting. */
		Manual,
		/** UIPositionType.FollowCursor - Update position constantly to follow mouse cursor. */
		FollowCursor,
		/** UIPositionType.AppearAtCursorAndFreeze - Update position once from mouse cursor position when activated. */
		AppearAtCursorAndFreeze,
		/** UIPositionType.OnHotspot - Update position constantly to follow an on-screen Hotspot. */
		OnHotspot,
		/** UIPositionType.AboveSpeakingCharacter - Check for the active Speaker each frame, and move to above their head. */
		AboveSpeakingCharacter,
		/** UIPositionType.AbovePlayer - Update position constantly to follow an on-screen player. */
		AbovePlayer
	};

	/** Used to determine whether MenuElements are hidden by disabling their objects, or instead clearing their contents */
	public enum UIHideStyle
	{
		/** UIHideStyle.DisableObject - Elements are hidden by disabling their objects */
		DisableObject,
		/** UIHideStyle.ClearContent - Elements are hidden by clearing their contents */
		ClearContent
	};

	/** Used to determine how to hide a selectable MenuElement */
	public enum UISelectableHideStyle
	{
		/** UISelectableHideStyle.DisableObject - elements are hidden by disabling their objects */
		DisableObject,
		/** UISelectableHideStyle.DisableInteractability - elements are hidden by disabling interaction */
		DisableInteractability
	};
}
