namespace AC
{

	// List Actions

	/** Used to learn whether InvAction was used to add, remove, replace, or insert an inventory item. */
	public enum InvAction { Add, Remove, Replace, Insert };
	/** Used to determine whether a result stops, skips, or runs a cutscene */
	public enum PresentableResultAction { Stop, Skip, RunCutscene };
	/** Used to determine whether a result continues, stops, skips, or runs a cutscene */
	public enum ResultAction { Continue, Stop, Skip, RunCutscene };
	
	// Interaction Menus
	/** Used to determine if interaction icons show when user clicks on a Hotspot, or hovers the cursor over it */
	public enum SeeInteractions { ClickOnHotspot, CursorOverHotspot, ViaScriptOnly };
	/** Used to determine if the player both cycles the cursor and selects the Hotspot to interact with, or selects the interaction from a menu after selecting the Hotspot */
	public enum SelectInteractions { ClickingMenu, CyclingMenuAndClickingHotspot, CyclingCursorAndClickingHotspot };
	
	/** Used to determine if multiple inventory items can be combined in the inventory screen, or only a selected item is used with a hotspot */
	public enum InventoryInteractions { Multiple, Single };
	/** Used to determine what happens to the cursor when an inventiry item is selected */
	public enum InventoryHandling { ChangeCursor, ChangeHotspotLabel, ChangeCursorAndHotspotLabel };
	/** Used to determine whether the Hotspot icon is restored or reset upon reselecting a Hotspot */
	public enum WhenReselectHotspot { RestoreHotspotIcon, ResetIcon };
	/** Used to determine what happens when the right-mouse button is clicked while an inventory item is selected */
	public enum RightClickInventory { DeselectsItem, ExaminesItem, DoesNothing };
	/** Used to determine which kind of inventory event occurred */
	public enum InventoryEventType { Add, Remove, Select, Deselect };
	/** Used to determine what happens when a recipe creates an item */
	public enum OnCreateRecipe { JustMoveToInventory, SelectItem, RunActionList };
	/** Used to determine whether a selected inventory item is used or given */
	public enum SelectItemMode { Use, Give };

	/** Used to determine whether the Interaction icon is one of use, examine, or talk */
	public enum InteractionIcon { Use, Examine, Talk };
	/** Used to determine whether interactions are stored in the scene, an asset file, or a custom script */
	public enum InteractionSource { InScene, AssetFile, CustomScript };
	/** Used to indicate whether interactions are Use, Examine, Inventory, or Note */
	public enum InteractionType { Use, Examine, Inventory, Note };

	/** Used to determine whether the build is for Desktop or Mobile platforms */
	public enum PlatformType
	{
		/** PlatformType.Desktop - Windows, Mac and Linux */
		Desktop,
		/** PlatformType.TouchScreen - All iOS and Android variations */
		TouchScreen,
		/** PlatformType.WebPlayer */
		WebPlayer,
		/** PlatformType.Windows */
		Windows,
		/** PlatformType.Mac */
		Mac,
		/** PlatformType.Linux */
		Linux,
		/** PlatformType.iOS */
		iOS,
		/** PlatformType.Android */
		Android
	};

	// Cursors

	/** Used to determine a rotation method for spinning sprites */
	public enum RotateSprite3D { CameraFacingDirection, RelativePositionToCamera, FullCameraRotation };
	/** Used to determine how the Inventory item looks like it is operating when selected */
	public enum InventoryActiveEffect { None, Simple, Pulse };
	/** Used to determine the state of the mouse */
	public enum MouseState { Normal, SingleClick, RightClick, DoubleClick, HeldDown, LetGo };
	/** Used to determine whether a UI graphic is linked to an Image component, or a Button's target graphic */
	public enum LinkUIGraphic { ImageComponent, ButtonTargetGraphic };

	/** Used to determine LookUp cursor behaviour */
	public enum LookUseCursorAction
	{
		/** LookUseCursorAction.DisplayBothSideBySide - Displays the both "Look" and the current "Use" icon */
		DisplayBothSideBySide,
		/** LookUseCursorAction.DisplayUseIcon - Only displays the current "Use" icon */
		DisplayUseIcon,
		/** LookUseCursorAction.RightClickCyclesModes - Right-clicking the cursor cycles between "Look" and the current "Use" icon */
		RightClickCyclesModes
	};
	/** Used to determine how a selected inventory item is displayed */
	public enum SelectInventoryDisplay { NoChange, ShowSelectedGraphic, ShowHoverGraphic, HideFromMenu };
	/** Used to determine a how an InvItem’s information is obtained when player-selected */
	public enum InventoryPropertyType { SelectedItem, LastClickedItem, MouseOverItem };

	// MenuElements

	/** Used to determine whether Sliders are represented with an empty bar that fills up, or a moveable block on a stationary bar */
	public enum SliderDisplayType { FillBar, MoveableBlock };

	// Pages

	/** Used to determine whether a new Journal, an existing Journal, or the active Document is displayed */
	public enum JournalType { NewJournal, DisplayExistingJournal, DisplayActiveDocument };
	/** Used to determine which Journal page is set */
	public enum SetJournalPage { FirstPage, LastPage, SetHere };

	// Dialogue

	/** Used to determine what kind of subtitles SpeechBox's show */
	public enum SpeechMenuType { All, CharactersOnly, NarrationOnly, SpecificCharactersOnly, AllExceptSpecificCharacters };

	/** Used to determine how lip-syncing is performed */
	public enum LipSyncMode { Off, FromSpeechText, ReadPamelaFile, ReadSapiFile, ReadPapagayoFile, FaceFX, Salsa2D, RogoLipSync };
	/** Used to detrmine whether LipSync generates a portrait texture, or modifies an object's texture */
	public enum LipSyncOutput { Portrait, PortraitAndGameObject, GameObjectTexture};
	/** Used to determine how speech IDs are recycled */
	public enum SpeechIDRecycling { NeverRecycle, AlwaysRecycle, RecycleHighestOnly };
	/** Used to determine whether a language splits text, voice, or both */
	public enum SplitLanguageType { TextAndVoice, TextOnly, VoiceOnly };

	/** Used to determine whether a sprite is set, or flipped */
	public enum SpriteChangeType { SetSprite, FlipSprite };

	/** Used to determine which kind of target to use for Moving aspects of a GameObject and its Transform */
	public enum TransformType { Translate, Rotate, Scale, CopyMarker };
	/** Used to determine what a position is relative to */
	public enum PositionRelativeTo { Nothing, RelativeToActiveCamera, RelativeToPlayer, RelativeToGameObject, EnteredValue, VectorVariable };
	/** Used to determine how Triggers detect objects */
	public enum TriggerDetectionMethod { RigidbodyCollision, TransformPosition };
	/** Used to determine which objects (if any) are detected by a Trigger */
	public enum TriggerDetects { Player, AnyObjectWithComponent, AnyObject, SetObject, AnyObjectWithTag };
	/** Used to determine whether a Trigger reacts during gameplay, cutscenes, or both */
	public enum TriggerReacts { OnlyDuringGameplay, OnlyDuringCutscenes, DuringCutscenesAndGameplay };

	/** Used to determine how Moving a GameObject works */
	public enum MoveMethod
	{
		/** MoveMethod.Linear */
		Linear,
		/** MoveMethod.Smooth */
		Smooth,
		/** MoveMethod.Curved */
		Curved,
		/** MoveMethod.EaseIn - starts off slowly, but finishes quickly */
		EaseIn,
		/** MoveMethod.EaseOut - starts off quickly, but finishes slowly */
		EaseOut,
		/** MoveMethod.CustomCurve */
		CustomCurve
	};

	/** Used to determine whether GameObjects are visible, or invisible */
	public enum VisState
	{
		/** VisState.Visible */
		Visible, 
		/** VisState.Invisible */
		Invisible
	};

	/** Used to determine whether a property of a Menu or MenuElement is enabled, disabled, or does not change */
	public enum LockType { Enabled, Disabled, NoChange };
	/** Used to determine whether a lock is set, released, or does not change */
	public enum RenderLock { NoChange, Set, Release };
	/** Used to determine whether someone is playing, pausing or stopping a movie on a material */
	public enum MovieMaterialMethod
	{
		/** MovieMaterialMethod.PlayMovie. */
		PlayMovie,
		/** MovieMaterialMethod.PauseMovie. */
		PauseMovie,
		/** MovieMaterialMethod.StopMovie. */
		StopMovie
	};
	/** Used to determine how a movie clip is played */
	public enum MovieClipType { FullScreen, OnMaterial, VideoPlayer };
	/** Used to determine whether volume is controlled via AudioSources, or AudioMixerGroups. */
	public enum VolumeControl { AudioSources, AudioMixerGroups };
	/** Used to determine how speech tracks are played back. */
	public enum SpeechTrackPlaybackMode { Natural, ClipDuration };

	// Sound

	/** Used to determine which kind of sound is played */
	public enum SoundType { SFX, Music, Other, Speech, Master };
	/** Used to determine what is done to music */
	public enum MusicAction { Play, Stop, Crossfade, ResumeLastStopped, SetVolume };

	// Points of View

	/** Used to determine whether a CameraPerspective's forward direction is determined by the MainCamera, or Camera component */
	public enum MainCameraForwardDirection { MainCameraComponent, CameraComponent };
	/** Used to determine whether parallax reacts to the camera, or the cursor */
	public enum ParallaxReactsTo { Camera, Cursor };

	// Input buttons

	/** Used to determine whether a simulated input is a button, or an axis */
	public enum SimulateInputType { Button, Axis };

	// Characters

	/** Used to determine whether the distance between the player and NPCs determines the NPCs speaking priorities */
	public enum SpeechProximityLimit { NoLimit, LimitByDistanceToPlayer, LimitByDistanceToCamera };
	/** Used to determine how the player is moved */
	public enum MovementMethod { PointAndClick, Direct, FirstPerson, Drag, None, StraightToCursor };
	/** Used to determine in which space characters move and turn */
	public enum MovingTurning { WorldSpace, ScreenSpace, TopDown, Unity2D };
	/** Used to determine how a character's motion is controlled */
	public enum MotionControl { Automatic, JustTurning, Manual };
	/** Used to determine how a character turns */
	public enum TurningStyle { Linear, Script, RootMotion };
	/** Used to determine which kind of root motion is used */
	public enum RootMotionType { None, TwoD, ThreeD };
	/** Used to determine whether a character talks with standard animations, or a custom face */
	public enum TalkingAnimation { Standard, CustomFace };
	/** Used to determine which Mecanim parameter of a character is referred to */
	public enum MecanimCharParameter { MoveSpeedFloat, TalkBool, TurnFloat };
	/** Used to determine the type of a Mecanim parameter */
	public enum MecanimParameterType { Float, Int, Bool, Trigger };
	/** Used to determine whether a path is walked, or run along */
	public enum PathSpeed { Walk, Run };
	/** Used to determine whether the player is free to walk or run, or is locked to one */
	public enum PlayerMoveLock { Free, AlwaysWalk, AlwaysRun, NoChange };
	/** Used to determine what the player does before an interaction */
	public enum PlayerAction { DoNothing, TurnToFace, WalkTo, WalkToMarker };
	/** Used to determine in which direction the NavMesh is searched from the cursor */
	public enum NavMeshSearchDirection { StraightDownFromCursor, RadiallyOutwardsFromCursor };

	// Game saving

	/** Used to determine which save slot is saved to, or loaded from */
	public enum SelectSaveType 
	{
		/** SelectSaveType.Autosave - means you'll always save/load to the autoSave file. */
		Autosave,
		/** SelectSaveType.SetSlotIndex - means you'll always save/load to a fixed slotIndex number. */
		SetSlotIndex,
		/** SelectSaveType.SlotIndexFromVariable - means the slotIndex is determined by the global variable value. */
		SlotIndexFromVariable
	};
	/** Used to determine how many save files are compared */
	public enum SaveCheck
	{
		/** SaveCheck.NumberOfSaveGames - the display number of save games is compared */
		NumberOfSaveGames,
		/** SaveCheck.NumberOfProfiles - the total number of save profiles is compared */
		NumberOfProfiles,
		/** SaveCheck.IsSavingPossible - whether or not saving is possible is compared */
		IsSavingPossible,
		/** SaveCheck.IsSlotEmpty - whether or not a save slot is empty */
		IsSlotEmpty,
		/** SaveCheck.DoesProfileExist - whether or not a save profile exists is compared */
		DoesProfileExist,
		/** SaveCheck.DoesProfileNameExist - whether or not a save profile with a specified name exists is compared */
		DoesProfileNameExist
	};
	/** Used to determine how times should be displayed */
	public enum SaveTimeDisplay { DateOnly, TimeAndDate, None, CustomFormat };
	/** Used to determine how saved games are displayed */
	public enum SaveDisplayType { LabelOnly, ScreenshotOnly, LabelAndScreenshot };
	/** Used to determine how savegames are handled */
	public enum SaveHandling { LoadGame, ContinueFromLastSave, OverwriteExistingSave, SaveNewGame };
	/** Used to determine what is done to a save profile */
	public enum ManageProfileType { CreateProfile, DeleteProfile, RenameProfile, SwitchActiveProfile };
	/** Used to determine what is done to a save file */
	public enum ManageSaveType { DeleteSave, RenameSave };

	// Level Management

	/** Used to detemrine whether a game is loading, and if so how */
	public enum LoadingGame { No, InSameScene, InNewScene, JustSwitchingPlayer };
	/** Used to detemrine whether an old player is removed from the sceen, or replaced with their associated NPC (if set) */
	public enum OldPlayer { RemoveFromScene, ReplaceWithNPC, ReplaceWithAssociatedNPC };
	/** Used to determine where a new player appears */
	public enum NewPlayerPosition { ReplaceCurrentPlayer, ReplaceNPC, AppearAtMarker, AppearInOtherScene, ReplaceAssociatedNPC };
	/** Used to determine which scene setting is referred to */
	public enum SceneSetting { DefaultNavMesh, DefaultPlayerStart, SortingMap, OnStartCutscene, OnLoadCutscene, TintMap };
	/** Used to determine whether a SortingMap affects the sorting layer, or the order in layer */
	public enum SortingMapType { SortingLayer, OrderInLayer };
	/** Used to determine how a SortingMap scales characters */
	public enum SortingMapScaleType { Linear, AnimationCurve };

	// Variables

	/** Used to determine where a variable is stored */
	public enum VariableLocation { Global, Local, Component };
	/** Used to determine what a variable is linked to */
	public enum VarLink { None, PlaymakerVariable, OptionsData, CustomScript };
	/** Used to determine by which property variables are filtered */
	public enum VarFilter { Label, Description, Type };
	/** Used to determine how a variable's value is set */
	public enum SetVarMethod { SetValue, IncreaseByValue, SetAsRandom, Formula };
	/** Used to determine how an Integer or Boolean variable's value is set */
	public enum SetVarMethodIntBool { EnteredHere, SetAsMecanimParameter };
	/** Used to determine how a String variable's value is set */
	public enum SetVarMethodString { EnteredHere, SetAsMenuElementText, ConcatenateHere };
	/** Used to determine how a String value is compared */
	public enum StringCondition { EqualTo, NotEqualTo, Contains };
	/** Used to determine how a Vector3 value is compared */
	public enum VectorCondition { EqualTo, MagnitudeGreaterThan };

	/** Used to determine the type of an ActionList parameter */
	public enum ParameterType { GameObject, InventoryItem, GlobalVariable, LocalVariable, String, Float, Integer, Boolean, UnityObject, Vector3, Document, ComponentVariable, VariableReference };
	/** Used to determine how an ActionList parameter's value is set */
	public enum SetParamMethod { EnteredHere = 0, IncreasedHere = 4, CopiedFromGlobalVariable = 1, Random = 2, CopiedFromParameter = 3 };

	// Objectives

	/** Used to determine which status is displayed for Objectives */
	public enum ObjectiveDisplayType
	{
		/** ObjectiveDisplayType.All - all Objectives are displayed */
		All,
		/** ObjectiveDisplayType.ActiveOnly - only active Objectives are displayed */
		ActiveOnly,
		/** ObjectiveDisplayType.CompleteOnly - only complete Objectives are displayed */
		CompleteOnly,
		/** ObjectiveDisplayType.FailedOnly - only failed Objectives are displayed */
		FailedOnly
	};
	/** Used to determine a state of an Objective */
	public enum ObjectiveStateType
	{
		/** ObjectiveStateType.Active */
		Active = 1,
		/** ObjectiveStateType.Complete */
		Complete = 2, 
		/** ObjectiveStateType.Fail */
		Fail = 3
	};

	// Other

	/** Used to determine the type of QTE event is played */
	public enum QTEType { SingleKeypress, HoldKey, ButtonMash, SingleAxis };
	/** Used to deteremine whether there is noQTE event, or the event has succeeded/failed */
	public enum QTEState
	{
		/** QTEState.None - there is no active QTE event */
		None,
		/** QTEState.Win - the QTE event finished successfully */
		Win,
		/** QTEState.Lose - the QTE event did not finish successfully */
		Lose
	};

	/** Used to determine whether co-ordinates are in screen space, or world space */
	public enum ScreenWorld { ScreenSpace, WorldSpace };

	/** Used to determine whether rotation is free, locked, or limited */
	public enum RotationLock { Free, Locked, Limited };

	/** Used to determine which axes the player may move along */
	public enum LimitDirectMovement
	{
		/** LimitDirectMovement.NoLimit - Free movement */
		NoLimit,
		/** LimitDirectMovement.FourDirections - Movement limited to four (north, east, south and west) directions  */
		FourDirections,
		/** LimitDirectMovement.EightDirections - Movement limited to eight (north, east, south, west, north-east, north-west, south-east and south-west) directions */
		EightDirections
	};

	/** Used to detemrine when debug logs are shown */
	public enum ShowDebugLogs
	{
		/** ShowDebugLogs.Always - always shows debug logs */
		Always,
		/** ShowDebugLogs.OnlyWarningsOrErrors - only shows warnings and errors in the debug log. */
		OnlyWarningsOrErrors,
		/** ShowDebugLogs.Never - never shows debug logs */
		Never
	};

	/** Used to determine whether The TintMap changes its tint, or intensity */
	public enum TintMapMethod
	{
		/** TintMapMethod.ChangeTintMap - changes the tint */
		ChangeTintMap,
		/** TintMapMethod.ChangeIntensity - changes its intensity */
		ChangeIntensity
	};
	/** Used to determine which Menu transitions are used when opening and closing a Menu */
	public enum MenuTransition
	{
		/** MenuTransition.Fade */
		Fade,
		/** MenuTransition.Pan - a panning transition */
		Pan,
		/** MenuTransition.FadeAndPan - both a fade and panning transition */
		FadeAndPan,
		/** MenuTransition.Zoom - a zooming transition */
		Zoom,
		/** MenuTransition.None - no transition */
		None
	};
	/** Used to determine the direction of a panning transition */
	public enum PanDirection { Up, Down, Left, Right };
	/** Used to determine how a panning transition moves */
	public enum PanMovement { Linear, Smooth, CustomCurve };

	/** Used to determine which kind of speech a Menu is limited to */
	public enum SpeechMenuLimit { All, BlockingOnly, BackgroundOnly };

	/** Used to determine what is done to an item in a side menu */
	public enum SideMenuAction { Insert, Delete, MoveUp, MoveDown, MoveToTop, MoveToBottom };
}
